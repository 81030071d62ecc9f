using UnityEngine;

public class LineStageBoomEffect : MonoObjectPoolAble
{

	public ParticleSystem[] ps;
	public void PlayEffect(Vector3 pos)
	{
		transform.position = pos;
		foreach (var item in ps)
		{
			item.Play();
		}
	}
	// Update is called once per frame
	void Update()
	{
		// Only the first system decides when to recycle, so it should be the longest one.
		if (!ps[0].isPlaying)
		{
			Recycle();
		}
	}
}
