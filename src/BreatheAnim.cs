/*
 * Pulses a sprite. A sine of time sets a uniform scale between min and max, and the gradient is
 * sampled at zero in the positive half and at minus the wave in the negative half.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class BreatheAnim : MonoBehaviour {
    private SpriteRenderer sr;
    public float speed;
    public float minSize;
    public float maxSize;
    public Gradient colorCurve;

    void Start() {
        sr=GetComponent<SpriteRenderer>();
    }
	void Update () {
        var wave = Mathf.Sin(Time.time * speed);
        var scale=Mathf.Lerp(minSize,maxSize,wave*0.5f+0.5f);
        sr.color = colorCurve.Evaluate(wave>0?0:-wave);
		transform.localScale=new Vector3(scale,scale,1.0f);
	}
}
