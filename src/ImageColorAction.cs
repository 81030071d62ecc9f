using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Queue action that drives an Image's colour from a gradient sampled over normalised time (0 to
/// 1), after a delay. The image is activated when the action starts, which is what shows the
/// game over crowns.
/// </summary>
public class ImageColorAction
{
    Image image;
    Gradient gradient;
    float time;
    float timeCount;
    bool started;

    public ImageColorAction(Image image, Gradient gradient, float time, float delay)
    {
        this.image = image;
        this.gradient = gradient;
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
        if (!started)
        {
            started = true;
            image.gameObject.SetActive(true);
        }
        bool finished = timeCount >= time;
        image.color = gradient.Evaluate(finished ? 1f : timeCount / time);
        return finished;
    }
}
