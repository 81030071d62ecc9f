using UnityEngine;

/// <summary>
/// Queue action that drives a CanvasGroup's alpha from a curve sampled over normalised time (0 to
/// 1), after a delay.
/// </summary>
public class CanvasGroupAlphaAction
{
    CanvasGroup canvasGroup;
    AnimationCurve curve;
    float time;
    float timeCount;

    public CanvasGroupAlphaAction(CanvasGroup canvasGroup, AnimationCurve curve, float time, float delay)
    {
        this.canvasGroup = canvasGroup;
        this.curve = curve;
        this.time = time;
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
        canvasGroup.alpha = curve.Evaluate(finished ? 1f : timeCount / time);
        return finished;
    }
}
