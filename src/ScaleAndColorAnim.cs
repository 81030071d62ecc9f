/*
 * Pooled effect that drives its target's scale from a curve and its color from a gradient over
 * time seconds. It colors the TextMesh if one is assigned and the SpriteRenderer otherwise.
 */
using UnityEngine;

public class ScaleAndColorAnim : MonoObjectPoolAble {
    public AnimationCurve scaleCurve;

    public Gradient color;

    public TextMesh textMesh;
    public SpriteRenderer sr;
    public float scale=1;
    public Transform target;

    public float time;

    public bool autoRecyle;
    float timeCount;

    bool useTextMesh;


    private void Awake()
    {
        if(textMesh!=null)
        {
            useTextMesh = true;
        }
    }

    public void PlayAnim(Vector3 position,Quaternion rotation)
    {
        // Samples position 0 at once, so the first rendered frame already shows the start state.
        timeCount = 0f;
        float process = timeCount / time;
        float scaleV= scaleCurve.Evaluate(process) * scale;
        target.localScale = new Vector3(scaleV, scaleV,1f);

        if (useTextMesh)
        {
            textMesh.color = color.Evaluate(process);
        }
        else
        {
            sr.color = color.Evaluate(process);
        }

       
        transform.position = position;
        transform.rotation = rotation;       

    }

    private void Update()
    {

        timeCount += Time.deltaTime;
        // Wraps instead of clamping: with time 0.5 and timeCount 0.52 it becomes 0.02, so an
        // effect that is not recycled keeps looping.
        if (timeCount > time) {
            timeCount -= time;
            if (autoRecyle) {
                Recycle();
                return;
            }
        }

        float process = timeCount / time;
        float scaleV = scaleCurve.Evaluate(process) * scale;
        // Only x and y follow the curve; z stays 1.
        target.localScale = new Vector3(scaleV, scaleV, 1f);
        if (useTextMesh)
        {
            textMesh.color = color.Evaluate(process);
        }
        else
        {
            sr.color = color.Evaluate(process);
        }
    }
}
