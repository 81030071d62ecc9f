/*
 * Fades this Image's black colour using alpha from curve a over time seconds. It holds at the
 * halfway point until Facade reports the stage transition finished, then deactivates itself.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class StageTransitionAnim : MonoBehaviour
{
    public float time;
    public AnimationCurve a;
    float timeCount;

    Image image;

    Color color = Color.black;

    void Start()
    {
        image = GetComponent<Image>();
    }

    void Update()
    {
        timeCount += Time.deltaTime;
        // Clamping timeCount freezes the curve at 0.5 until StageTransitionFinish is true. With
        // time 2, alpha stays at a(0.5) after one second.
        if (timeCount / time > (1 / 2f) && (!Facade.Instance.StageTransitionFinish))
        {
            timeCount = time * (1 / 2f);
        }
        if (timeCount / time < 1)
        {
            color.a = a.Evaluate(timeCount / time);
        }
        else
        {
            // Resetting to zero makes the next activation start from the beginning of the curve.
            timeCount = 0;
            this.gameObject.SetActive(false);
        }
        image.color = color;
    }
}
