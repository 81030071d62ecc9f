using System;
using UnityEngine;

/// <summary>
/// Queue action that moves a transform from start to end over time, after an optional delay. The
/// target is activated when the move starts; a backward (move-away) tween hides it on arrival.
/// </summary>
public class MoveAction
{
    Transform target;
    float time;
    Vector3 start;
    Vector3 end;
    bool backward;
    Action onFinished;
    bool useLocalPosition;
    float timeCount;
    bool started;

    public MoveAction()
    {
    }

    public MoveAction(Transform target, float time, Vector3 start, Vector3 end, bool backward, Action onFinished, bool ignoreTimeScale, float delay)
    {
        Init(target, time, start, end, backward, onFinished, ignoreTimeScale, delay);
    }

    /// <summary>
    /// ignoreTimeScale changes nothing here: the queue hands in the frame time. useLocalPosition
    /// false moves the world position.
    /// </summary>
    public void Init(Transform target, float time, Vector3 start, Vector3 end, bool backward = false, Action onFinished = null, bool ignoreTimeScale = false, float delay = 0f, bool useLocalPosition = true)
    {
        this.target = target;
        this.time = time;
        this.start = start;
        this.end = end;
        this.backward = backward;
        this.onFinished = onFinished;
        this.useLocalPosition = useLocalPosition;
        timeCount = -delay;
        started = false;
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
            target.gameObject.SetActive(true);
        }
        if (timeCount >= time)
        {
            SetPosition(end);
            if (backward)
            {
                target.gameObject.SetActive(false);
            }
            if (onFinished != null)
            {
                onFinished();
            }
            return true;
        }
        SetPosition(Vector3.Lerp(start, end, timeCount / time));
        return false;
    }

    void SetPosition(Vector3 position)
    {
        if (useLocalPosition)
        {
            target.localPosition = position;
        }
        else
        {
            target.position = position;
        }
    }
}
