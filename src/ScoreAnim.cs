using UnityEngine;

public class ScoreAnim : MonoBehaviour
{
   
    public AnimationCurve scaleCurve;
    public float time;
    bool play;
    float timeCount;

    [ContextMenu("Play")]
    public void Play()
    {
        timeCount = 0;
        float s = scaleCurve.Evaluate(0);
        transform.localScale = new Vector3(s, s, s);
        play = true;
    }

    /// <summary>
    /// After time runs out the scale settles at exactly 1 rather than the curve's last value.
    /// </summary>
    private void Update()
    {
        if (play)
        {
            timeCount += Time.deltaTime;
            float s = 1f;
            if (timeCount > time)
            {
                play = false;
            }
            else
            {
                s = scaleCurve.Evaluate(timeCount / time);
            }
            transform.localScale = new Vector3(s, s, s);
        }
    }
}
