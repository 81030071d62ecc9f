/*
 * Plays a one-shot uniform scale pop from a curve over time seconds, then settles at scale 1.
 */
using UnityEngine;

public class ScoreAnim : MonoBehaviour
{
   
    public AnimationCurve scaleCurve;
    public float time;
    bool play;
    float timeCount;

    /// <summary>
    /// Can also be run from the component's context menu in the Inspector.
    /// </summary>
    [ContextMenu("Play")]
    public void Play()
    {
        timeCount = 0;
        float scale = scaleCurve.Evaluate(0);
        transform.localScale = new Vector3(scale, scale, scale);
        play = true;
    }

    private void Update()
    {
        if (play)
        {
            timeCount += Time.deltaTime;
            float scale = 1f;
            if (timeCount > time)
            {
                // On the frame it ends, scale is forced to 1 whatever the curve's last value.
                play = false;
            }
            else
            {
                scale = scaleCurve.Evaluate(timeCount / time);
            }
            transform.localScale = new Vector3(scale, scale, scale);
        }
    }
}
