/*
 * Checks the action queue's ordering and time rules. Each test builds actions that append their
 * name to a shared log and pushes them and nodes into the queue. It then runs frames or pushes
 * time, and compares the log or a flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The action queue's rules. The queue runs on Time.deltaTime (the stand-in's fixed 1/60 s frame).
/// </summary>
public class ActionQueueTests
{
    readonly List<string> log = new List<string>();
    readonly ActionQueue queue = new ActionQueue();

    public ActionQueueTests()
    {
        Player.Reset();
    }

    /// <summary>An action that logs its name each call and finishes on its calls-th call.</summary>
    Func<float, bool> Act(string name, int calls)
    {
        int count = 0;
        return dt =>
        {
            log.Add(name);
            // Returns true only on the calls-th call: with calls 2 it logs twice, returning false
            // and then true.
            return ++count == calls;
        };
    }

    /// <summary>Runs frames, with "|" logged after each.</summary>
    string Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            queue.Update();
            log.Add("|");
        }
        return string.Join(" ", log);
    }

    [Fact]
    public void ItemsRunInTurnAndAttachedNodesTogetherAfterTheirParent()
    {
        var parent = new ActionQueue.Node().PushAction(Act("p", 2)).PushAction(Act("q", 1));
        parent.Attacth2SelfNextNode(new ActionQueue.Node().PushAction(Act("x", 2)));
        parent.Attacth2SelfNextNodeReturnNext(new ActionQueue.Node().PushAction(Act("y", 1)))
            .Attacth2SelfNextNode(new ActionQueue.Node().PushAction(Act("z", 1)));
        queue.PushAction(Act("a", 1));
        queue.PushNode(parent);
        queue.PushAction(Act("next", 1));
        // In frame 2, p and q run together and q finishes; p finishes in frame 3. Attached nodes x
        // and y then start together, and z, attached to y, joins x once y is done.
        Assert.Equal("a | p q | p | x y | x z | next |", Frames(6));
    }

    [Fact]
    public void PushTimeFastForwardsUntilEmptyOrTimeUsed()
    {
        bool arrived = false;
        queue.PushAction(new DelayAction(2f).Update);
        queue.PushNode(new ActionQueue.Node().PushAction(new DelayAction(1f).Update))
            .Attacth2SelfNextNode(new ActionQueue.Node().PushAction(dt => arrived = true));
        queue.PushTime(1f);
        Assert.False(arrived);
        queue.PushTime(10000f);
        Assert.True(arrived);
        queue.PushAction(Act("later", 1));
        Assert.Equal("later |", Frames(1));
    }
}
