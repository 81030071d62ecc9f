using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The action queue's rules and the queued actions' timing. The queue runs on Time.deltaTime (the
/// stand-in's fixed 1/60 s frame); the actions are stepped with exact binary fractions.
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

    /// <summary>A straight-line curve from (0, from) to (1, to).</summary>
    static AnimationCurve Line(float from, float to)
    {
        var curve = new AnimationCurve();
        typeof(AnimationCurve).GetField("keys", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(curve, new[] { new Vector2(0f, from), new Vector2(1f, to) });
        return curve;
    }

    // ---- the queue ----

    [Fact]
    public void PushedItemsRunOneAfterAnother()
    {
        queue.PushAction(Act("a", 2));
        queue.PushNode(new ActionQueue.Node().PushAction(Act("b", 1)));
        Assert.Equal("a | a | b | |", Frames(4));
    }

    [Fact]
    public void ANodesActionsRunTogetherUntilAllFinish()
    {
        queue.PushNode(new ActionQueue.Node().PushAction(Act("a", 1)).PushAction(Act("b", 3)));
        queue.PushAction(Act("next", 1));
        Assert.Equal("a b | b | b | next |", Frames(4));
    }

    [Fact]
    public void AttachedNodesStartTogetherWhenTheirParentFinishes()
    {
        var parent = new ActionQueue.Node().PushAction(Act("p", 2));
        parent.Attacth2SelfNextNode(new ActionQueue.Node().PushAction(Act("x", 2)));
        parent.Attacth2SelfNextNodeReturnNext(new ActionQueue.Node().PushAction(Act("y", 1)))
            .Attacth2SelfNextNode(new ActionQueue.Node().PushAction(Act("z", 1)));
        queue.PushNode(parent);
        queue.PushAction(Act("next", 1));
        Assert.Equal("p | p | x y | x z | next |", Frames(5));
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

    // ---- the actions reach their end values exactly at their time ----

    [Fact]
    public void MoveActionWaitsShowsMovesThenHidesAndCallsBack()
    {
        var target = new GameObject("target");
        target.SetActive(false);
        bool finished = false;
        var move = new MoveAction();
        move.Init(target.transform, 0.5f, Vector3.zero, new Vector3(4f, 8f, 0f), backward: true, onFinished: () => finished = true, delay: 0.25f);

        Assert.False(move.Update(0.125f));
        Assert.False(target.activeSelf);
        Assert.False(move.Update(0.125f));
        Assert.True(target.activeSelf);
        Assert.Equal(Vector3.zero, target.transform.localPosition);
        Assert.False(move.Update(0.25f));
        Assert.Equal(new Vector3(2f, 4f, 0f), target.transform.localPosition);
        Assert.False(finished);
        Assert.True(move.Update(0.25f));
        Assert.Equal(new Vector3(4f, 8f, 0f), target.transform.localPosition);
        Assert.True(finished);
        Assert.False(target.activeSelf);
    }

    [Fact]
    public void ScaleActionFollowsItsCurves()
    {
        var target = new GameObject("target").transform;
        var scale = new ScaleAction();
        scale.Init(1f, Line(0f, 2f), Line(0f, 4f), null, target);

        Assert.False(scale.Update(0.5f));
        Assert.Equal(new Vector3(1f, 2f, 1f), target.localScale);
        Assert.True(scale.Update(0.5f));
        Assert.Equal(new Vector3(2f, 4f, 1f), target.localScale);
    }

    [Fact]
    public void ImageColorActionShowsTheImageAndFollowsItsGradient()
    {
        var image = new GameObject("image").AddComponent<Image>();
        image.gameObject.SetActive(false);
        var gradient = new Gradient();
        gradient.alphaKeys = new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(0f, 1f) };
        var action = new ImageColorAction(image, gradient, 1f, 0.5f);

        Assert.False(action.Update(0.25f));
        Assert.False(image.gameObject.activeSelf);
        Assert.False(action.Update(0.75f));
        Assert.True(image.gameObject.activeSelf);
        Assert.Equal(0.5f, image.color.a);
        Assert.True(action.Update(0.5f));
        Assert.Equal(0f, image.color.a);
    }

    [Fact]
    public void CanvasGroupAlphaActionFollowsItsCurve()
    {
        var group = new GameObject("group").AddComponent<CanvasGroup>();
        var action = new CanvasGroupAlphaAction(group, Line(0f, 1f), 1f, 0f);

        Assert.False(action.Update(0.5f));
        Assert.Equal(0.5f, group.alpha);
        Assert.True(action.Update(0.5f));
        Assert.Equal(1f, group.alpha);
    }

    [Fact]
    public void DelayActionFinishesAtItsTime()
    {
        var delay = new DelayAction(0.5f);

        Assert.False(delay.Update(0.25f));
        Assert.True(delay.Update(0.25f));
    }
}
