using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs timed actions frame by frame. Pushed nodes run one after another; a node's actions run
/// together until all return true, then the nodes attached to it start together. A pushed node
/// counts as finished once it and every node attached after it have finished.
/// </summary>
public class ActionQueue
{
    /// <summary>
    /// Step used by PushTime, one frame at 60 fps.
    /// </summary>
    const float pushTimeStep = 1f / 60f;

    List<Node> nodes = new List<Node>();

    /// <summary>
    /// A group of actions that run together, and the nodes that start when they have all finished.
    /// Each action gets the frame time and returns true when it has finished.
    /// </summary>
    public class Node
    {
        List<Func<float, bool>> actions = new List<Func<float, bool>>();
        List<Node> nextNodes = new List<Node>();

        public Node PushAction(Func<float, bool> action)
        {
            actions.Add(action);
            return this;
        }

        public void Attacth2SelfNextNode(Node node)
        {
            nextNodes.Add(node);
        }

        public Node Attacth2SelfNextNodeReturnNext(Node node)
        {
            nextNodes.Add(node);
            return node;
        }

        /// <summary>
        /// Runs one frame. Attached nodes start on the frame after the last action finishes (at once
        /// for a node without actions). Returns true when this node and its attached nodes are done.
        /// </summary>
        internal bool Run(float deltaTime)
        {
            if (actions.Count != 0)
            {
                int i = 0;
                while (i < actions.Count)
                {
                    if (actions[i](deltaTime))
                    {
                        actions.RemoveAt(i);
                    }
                    else
                    {
                        i++;
                    }
                }
                return actions.Count == 0 && nextNodes.Count == 0;
            }
            int j = 0;
            while (j < nextNodes.Count)
            {
                if (nextNodes[j].Run(deltaTime))
                {
                    nextNodes.RemoveAt(j);
                }
                else
                {
                    j++;
                }
            }
            return nextNodes.Count == 0;
        }
    }

    public Node PushAction(Func<float, bool> action)
    {
        return PushNode(new Node().PushAction(action));
    }

    public Node PushNode(Node node)
    {
        nodes.Add(node);
        return node;
    }

    /// <summary>
    /// Fast-forwards: runs the queue in frame-sized steps until it is empty or the time is used up.
    /// </summary>
    public void PushTime(float time)
    {
        while (time > 0f && nodes.Count != 0)
        {
            float step = Math.Min(time, pushTimeStep);
            Run(step);
            time -= step;
        }
    }

    /// <summary>
    /// Called once a frame by Facade.
    /// </summary>
    public void Update()
    {
        Run(Time.deltaTime);
    }

    /// <summary>
    /// Runs the first pushed node; the next one starts on the frame after it finishes.
    /// </summary>
    void Run(float deltaTime)
    {
        if (nodes.Count != 0 && nodes[0].Run(deltaTime))
        {
            nodes.RemoveAt(0);
        }
    }
}
