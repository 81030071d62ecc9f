/// <summary>
/// Queue action that finishes once the given seconds have passed; it holds the queue or a chain.
/// </summary>
public class DelayAction
{
    float seconds;
    float timeCount;

    public DelayAction(float seconds)
    {
        this.seconds = seconds;
    }

    public bool Update(float deltaTime)
    {
        timeCount += deltaTime;
        return timeCount >= seconds;
    }
}
