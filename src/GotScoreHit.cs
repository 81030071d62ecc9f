/*
 * Pooled floating text that shows a score or a string at a position and recycles itself once
 * lifeTime seconds have passed since it was last enabled.
 */
using UnityEngine;


public class GotScoreHit : MonoObjectPoolAble
{
	public TextMesh textMesh;
	public float startTime;
	public float lifeTime = 2;
	private void Awake()
	{
		textMesh = GetComponent<TextMesh>();
	}

	/// <summary>
	/// Only this overload sets rotation; the string overload keeps whatever rotation the pooled
	/// object had.
	/// </summary>
	public void Show(Vector3 position, int score, Quaternion rotation)
    {
		textMesh.text = "+" + score;
		transform.position = position;
		transform.rotation = rotation;
	}
	public GotScoreHit Show(Vector3 position, string str)
	{
		textMesh.text = str;
		transform.position = position;
		return this;
	}
	private void OnEnable()
	{
		// Restarts the lifetime each time the pooled object is reused.
		startTime = Time.time;
	}
	private void Update()
	{
		if (Time.time - startTime > lifeTime)
		{
			Recycle();
		}
	}

}
