using UnityEngine;

/// <summary>
/// Queue action that drives a transform's local scale from curves sampled over normalised time
/// (0 to 1), after an optional delay; a null zCurve keeps the z scale.
/// </summary>
public class ScaleAction
{
    float time;
    AnimationCurve xCurve;
    AnimationCurve yCurve;
    AnimationCurve zCurve;
    Transform target;
    float timeCount;

    public void Init(float time, AnimationCurve xCurve, AnimationCurve yCurve, AnimationCurve zCurve, Transform target, float delay = 0f)
    {
        this.time = time;
        this.xCurve = xCurve;
        this.yCurve = yCurve;
        this.zCurve = zCurve;
        this.target = target;
        timeCount = -delay;
    }

    public bool Update(float deltaTime)
    {
        timeCount += deltaTime;
        if (timeCount < 0f)
        {
            return false;
        }
        bool finished = timeCount >= time;
        float process = finished ? 1f : timeCount / time;
        float z = zCurve == null ? target.localScale.z : zCurve.Evaluate(process);
        target.localScale = new Vector3(xCurve.Evaluate(process), yCurve.Evaluate(process), z);
        return finished;
    }
}
