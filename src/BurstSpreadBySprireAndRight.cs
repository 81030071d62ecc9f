/*
 * Pooled burst effect. After Play, each frame for maxTime seconds it tints every sprite from the
 * gradient and pushes it from its start position along its own right axis, with x mirrored by
 * rightDir, then recycles itself.
 */
using UnityEngine;

public class BurstSpreadBySprireAndRight : MonoObjectPoolAble
{
    public float time;
    public float maxTime;
    public float distance;
    public SpriteRenderer[] srArray;
    public float rightDir;
    public AnimationCurve distanceCurve;
    public Gradient gradient;


    Vector3[] startPos;

    public void Awake()
    {
        // Start positions are captured once in Awake, so every replay starts from the same layout.
        startPos = new Vector3[srArray.Length];
        for(int i= 0;i!=startPos.Length;++i)
        {
            startPos[i] = srArray[i].transform.localPosition;
        }
    }

    public void Play(float rightDir)
    {
        this.rightDir = rightDir;
        time = 0;
    }

    void Update()
    {
        if (time < maxTime)
        {
            time += Time.deltaTime;
            float prog = time / maxTime;
            for (int i = 0; i != srArray.Length; ++i)
            {
                srArray[i].color = gradient.Evaluate(prog);
                Vector3 right = srArray[i].transform.right;
                right.x *= rightDir;
                // The offset is distance × distanceCurve(progress); for example, distance 2 with a
                // curve value of 0.5 gives 1 unit.
                srArray[i].transform.localPosition = startPos[i] + right * distance * distanceCurve.Evaluate(prog);
            }
            // Recycling happens on the frame that time passes maxTime, so progress can be slightly
            // above 1 on that last frame.
            if (time > maxTime)
            {
                Recycle();
            }
        }
    }

    public bool isPlaying
    {
        get
        {
            return time < maxTime;
        }
    }
}
