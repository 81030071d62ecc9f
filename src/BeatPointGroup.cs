/*
 * Groups child BeatPoint markers so they score as one unit. Each child reports its hits here by
 * index, and the group counts finished children until all of them are done. OnEnable and
 * FindBeatPoints rebuild the list from direct children that carry a BeatPoint, in sibling order.
 * ReLayout is an editor step that resizes and stacks those children. The stage controller sets
 * finishCount on revive and relies on the list order and finalPointID to move its expected index
 * past the whole group.
 */
using System.Collections.Generic;
using UnityEngine;

public class BeatPointGroup : MonoBehaviour,IBeatPointFinder {

    [SerializeField]
    int pointCount;

    /// <summary>
    /// The controller writes this on revive, setting it to the index of the first reset child so
    /// that earlier children count as done.
    /// </summary>
    public int finishCount;

    List<BeatPoint> points = new List<BeatPoint>();

	void OnEnable()
	{
        //根据孩子数量自生成 数量
        int childCount = transform.childCount;
        points.Clear();
        for(int i= 0;i!=childCount;++i)
        {
            BeatPoint bp = transform.GetChild(i).GetComponent<BeatPoint>();
            if(bp!=null)
            {
                points.Add(bp);
            }
        }
        pointCount = points.Count;
        for(int i= 0;i!=pointCount;++i)
        {
            // Index i is the key that HandleChildHitEvent later uses to find this child in points.
            points[i].Attach2Group(this, i);
        }
        finishCount = 0;
	}



    public void OnRevive()
    {
        finishCount = 0;
    }

	public int finalPointID
    {
        get{
            // This is -1 when there are no BeatPoint children, and GetFinalPoint then throws.
            return pointCount - 1;
        }
    }

    public BeatPoint GetFinalPoint()
    {
        return points[finalPointID];
    }

    [ContextMenu("ReLayout")]
    public void ReLayout(float h)
    {
        //根据孩子数量自生成 数量
        int childCount = transform.childCount;
        points.Clear();
        // With two children, span is the distance from bp0's bottom to bp1's top. Each point gets
        // half of it and moves inward by a quarter span, so the pair fills the same span.
        if(childCount == 2)
        {
            BeatPoint bp0 = transform.GetChild(0).GetComponent<BeatPoint>();
            BeatPoint bp1 = transform.GetChild(1).GetComponent<BeatPoint>();
            // Example: bp0 at y 0 and bp1 at y 4, each with an edge point at y 1, give span (4 +
            // 1) - (0 - 1) = 6. Each point gets height 3; bp0 moves to 0.5 and bp1 to 3.5, so
            // together they cover -1 to 5.
            float span = (bp1.transform.position.y + bp1.GetComponent<EdgeCollider2D>().points[0].y) - (bp0.transform.position.y - bp0.GetComponent<EdgeCollider2D>().points[0].y);

            // The outer renderer is kept 0.171875 taller than the inner child sprite, and
            // SyncCollider later sizes the collider from the inner one.
            bp0.GetComponent<SpriteRenderer>().size = new Vector2(0.375f, span/2 + 0.171875f);
            bp0.transform.GetChild(0).GetComponentInChildren<SpriteRenderer>().size = new Vector2(0.203125f, span / 2);
            bp0.transform.position = new Vector3(bp0.transform.position.x, bp0.transform.position.y - bp0.GetComponent<EdgeCollider2D>().points[0].y + span / 4);

            bp1.GetComponent<SpriteRenderer>().size = new Vector2(0.375f, span / 2 + 0.171875f);
            bp1.transform.GetChild(0).GetComponentInChildren<SpriteRenderer>().size = new Vector2(0.203125f, span / 2);
            bp1.transform.position = new Vector3(bp1.transform.position.x, bp1.transform.position.y + bp1.GetComponent<EdgeCollider2D>().points[0].y - span / 4);
            // SyncCollider runs after resizing so that the edge collider matches the new inner
            // sprite height.
            bp1.SyncCollider();
            bp0.SyncCollider();

            points.Add(bp0);
            points.Add(bp1);
            // HitDir -1 makes a hit on either point reverse the controller's direction and gives
            // them the combo colour.
            bp0.HitDir = -1;
            bp1.HitDir = -1;
        }
        else
        {
            for(int i= 0;i!=childCount;++i)
            {
                BeatPoint bp = transform.GetChild(i).GetComponent<BeatPoint>();
                if(bp!= null)
                {
                    bp.GetComponent<SpriteRenderer>().size = new Vector2(0.375f, h + 0.171875f);
                    bp.transform.GetChild(0).GetComponent<SpriteRenderer>().size = new Vector2(0.203125f, h);
                    bp.SyncCollider();
                    // Here each BeatPoint child gets height h and is stacked at local y equal to h
                    // times its position among the BeatPoint children, so three children sit at 0,
                    // h and 2h.
                    bp.transform.localPosition = new Vector3(0f, h * (points.Count), 0f);
                    points.Add(bp);
                    bp.HitDir = -1;
                }
            }
        }
        pointCount = points.Count;
    }
		
	public bool HandleChildHitEvent(BreakLineStageController blsc, float score, int groupID)
	{
        // A repeated hit on a child that is already finished returns false and changes nothing.
        if(points[groupID].finish)
        {
            return false;
        }
        points[groupID].finish = true;
        ++finishCount;
        // Only the hit that brings finishCount up to pointCount returns true.
        if(finishCount == pointCount)
        {
            // The controller's expected index moves to just after the group's last child in its
            // list, so the next marker after the group becomes the one expected.
            blsc.beatPointIndex = blsc.beatPointList.IndexOf(points[finalPointID]) + 1;
            // The group bonus is two points per finished child, for example 6 for a group of
            // three, shown at the child that completed the group.
            blsc.ScoreUp(finishCount * 2, new Vector3(points[groupID].transform.position.x, points[groupID].transform.position.y, 0f), Quaternion.identity, ScoreHintType.NORMAL);
            return true;
        }
        return false;
	}

    public bool IsFinish()
    {
        return finishCount == pointCount;
    }

    public BeatPoint[] FindBeatPoints()
    {
        int childCount = transform.childCount;
        // This refreshes points and pointCount as OnEnable does, but does not call Attach2Group,
        // and it returns a new array in sibling order.
        points.Clear();
        for (int i = 0; i != childCount; ++i)
        {
            BeatPoint bp = transform.GetChild(i).GetComponent<BeatPoint>();
            if (bp != null)
            {
                points.Add(bp);
            }
        }
        pointCount = points.Count;
        BeatPoint[] beatPoints = new BeatPoint[pointCount];
        for (int i = 0; i != pointCount; ++i)
        {
            beatPoints[i] = points[i];
        }
        return beatPoints;
    }
}
