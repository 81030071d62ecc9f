using System;
using UnityEngine;

/// <summary>
/// Real-clock (DateTime.Now) repeating timer. Play counts duration from start, which may lie in
/// the past; each frame onUpdate gets the time left. When an interval ends onFinish gets its finish
/// time and the next interval starts from it, so intervals already passed each fire in turn;
/// a duration of zero or less finishes once and stops.
/// </summary>
public class MonoTimer : MonoBehaviour
{
    public event Action<DateTime> onFinish;
    public Action<TimeSpan> onUpdate;

    bool playing;
    DateTime startTime;
    TimeSpan duration;

    public void Play(DateTime start, TimeSpan duration)
    {
        startTime = start;
        this.duration = duration;
        playing = true;
    }

    /// <summary>
    /// Starts only when the timer is not already running.
    /// </summary>
    public void StartOnDisbaled(DateTime start, TimeSpan duration)
    {
        if (!playing)
        {
            Play(start, duration);
        }
    }

    public void Stop()
    {
        playing = false;
    }

    private void Update()
    {
        // An onFinish handler may Stop or Play the timer, so the state is read again each pass.
        while (playing && DateTime.Now >= startTime + duration)
        {
            DateTime finishTime = startTime + duration;
            startTime = finishTime;
            if (duration <= TimeSpan.Zero)
            {
                playing = false;
            }
            if (onFinish != null)
            {
                onFinish(finishTime);
            }
        }
        if (playing && onUpdate != null)
        {
            onUpdate(startTime + duration - DateTime.Now);
        }
    }
}
