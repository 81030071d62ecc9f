/*
 * Drives the player on the line stage. The player rises, sprints across the centre line at
 * xOffset, and is checked against an ordered list of BeatPoint markers for hits and misses. Each
 * input is counted by HandleInput and used by UpdateStage, which flips l_r and starts a sprint.
 * MoveSprint raycasts on reaching xOffset, then either scores the expected marker or starts a
 * miss, and hands over to MoveTurn, which returns to MoveUp. beatPointIndex is shared with
 * BeatPoint and BeatPointGroup, which advance it on hits, and OnRevive recomputes it from the
 * position. A miss queues a blink on Facade's action queue and freezes movement until the blink
 * ends.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

[System.Serializable]
public class UnityEventVector3 : UnityEngine.Events.UnityEvent<Vector3>
{
    
}

[System.Serializable]
public class UnityEventFloat : UnityEngine.Events.UnityEvent<float>
{
    
}


public class BreakLineStageController : StageController
{
    public enum MoveType:int
    {
        Sprint = 0,
        Turn,
        Up,
    }

    /// <summary>
    /// This is cleared when a sprint starts and set again only when that sprint crosses xOffset and
    /// turns, so one sprint can accept only one input.
    /// </summary>
    public bool hitLine = true;//判断一次输入只合法点击到一个线条

    /// <summary>
    /// reviveDir, reviveMoveType and revivePathTimeCount are parallel arrays read at the same index
    /// as the base class's revivePosition.
    /// </summary>
    public int[] reviveDir;
    public MoveType[] reviveMoveType;
    public float[] revivePathTimeCount;

    /// <summary>
    /// The sign of l_r is the side of xOffset the player turns toward. Sprints move x by l_r times
    /// the speed, and the miss hint is placed on the -l_r side.
    /// </summary>
    public int l_r = 1;//-1 left;1 right;

    //论坦线段：常量
    public float xOffset;
    public float pathLenX = 1.38f;
    public float sprintAngle = 15f;
    public float pathRunTime = 0.5f;
    public float upSpeed = 5f;
    public float sprintSpeed = 10f;
    public bool invincible = false;
    public float cameraDistace;
    Transform cameraTransf;

    //输入统计
    public int inputCount = 0;
    public List<BeatPoint> beatPointList = new List<BeatPoint>();
    public int beatPointIndex = 0;
    public Transform beatPointsParent;

    public MoveType moveType = MoveType.Up;
    [Header(" NewMoveParam")]
    public AnimationCurve turnXPath;

    //内部参数
    RaycastHit2D[] tmpRaycastHit2D = new RaycastHit2D[2];

    //移动流程：记录当前move状态的中间值
    public float pathTimeCount = 0f; //采样turnXCurve的值
    /// <summary>
    /// Set in OnActive with y scaled to 1, so x is the sprint's horizontal distance per unit of
    /// vertical distance.
    /// </summary>
    Vector3 sprintDirection;

    //线条检测
    [SerializeField]
    LayerMask layerMask;

    public override Vector2 recordPosition
	{
        get
        {
            //去掉甩动动画引起的偏移
            Vector2 res = new Vector2();
            // breakTime is the time along the sprint slope between the current x and xOffset.
            // Applying it to y with upSpeed projects the position onto the centre line, so the
            // recorded x is always xOffset.
            float breakTime = (xOffset - position.x) / (sprintDirection.x * sprintSpeed * -l_r);
            res.x = xOffset;
            res.y = position.y + sprintDirection.y * upSpeed * breakTime;
            return res;
        }
	}

    Vector2 startPosition;
    int startlr;
    Vector2 dir;
    public override void Initialize()
    {
        dir = Vector2.up;
        base.Initialize();
        startPosition = position;
        startlr = l_r;
        transform.up = Vector3.up;
        waitMissHintAnim = false;
        beatPointList = new List<BeatPoint>();
        // Only direct children of beatPointsParent are read, in sibling order, and groups expand
        // into their own children. The resulting list order is the order in which markers must be
        // hit.
        int chiCount = beatPointsParent?beatPointsParent.childCount:0;
        for(int i= 0;i!= chiCount; ++i)
        {
            IBeatPointFinder bpFinder = beatPointsParent.GetChild(i).GetComponent<IBeatPointFinder>();
            if(bpFinder!=null)
            {
                // A missing parent gives an empty list, and UpdateStage then never reports a miss.
                BeatPoint[] beatpoints = bpFinder.FindBeatPoints();
                if(beatpoints!=null)
                {
                    beatPointList.AddRange(beatpoints);
                }
            }
        }
        beatPointIndex = 0;
    }

    private float cameraStartTranisionX;
    public override void OnStageColorChange(StageColorConfig.Data data)
    {
        base.OnStageColorChange(data);
        foreach(BeatPoint bp in beatPointList)
        {
            bp.UpdateColor(data);
        }
    }

    public void MoveUp(float deltaTime)
    {
        int hitCount = Physics2D.RaycastNonAlloc(transform.position, Vector2.up, tmpRaycastHit2D, deltaTime * upSpeed, layerMask);
        // The ray covers only this step's distance, and only the first stored hit is checked.
        // Reaching a StageTransition starts the transition and snaps the player to the hit point
        // instead of moving the full step.
        if (hitCount != 0 && tmpRaycastHit2D[0].transform.CompareTag("StageTransition"))
        {
            stageManager.StartTransition();
            position = tmpRaycastHit2D[0].point;
        }
        else
        {
            position.y += deltaTime * upSpeed;
        }
    }

    public void MoveTurn(float deltaTime)
    {
        pathTimeCount += deltaTime;
		if (pathTimeCount > pathRunTime) {
            // When the turn runs out mid-step, y advances only for the time left in the turn, x
            // snaps to the curve's end value, and the overflow goes to MoveUp. Example:
            // pathRunTime 0.5, count 0.48 and delta 0.04 give 0.02 s of turn and 0.02 s of rise.
            float overTime = deltaTime - (pathTimeCount - pathRunTime);
            position.y += upSpeed * overTime;
            position.x = turnXPath.Evaluate(1f) * l_r * pathLenX + xOffset;
            MoveUp(pathTimeCount - pathRunTime);
			moveType = MoveType.Up;
            pathTimeCount = 0;
        } else {
            position.y += upSpeed * deltaTime;
            position.x = turnXPath.Evaluate(pathTimeCount / pathRunTime) * l_r * pathLenX + xOffset;
        }

        // The linecast runs from last frame's transform position to the new position, so a
        // transition trigger crossed during the turn is still found.
        int hitCount = Physics2D.LinecastNonAlloc(transform.position, position, tmpRaycastHit2D, layerMask);
        if (hitCount != 0 && tmpRaycastHit2D[0].transform.CompareTag("StageTransition"))
        {
            stageManager.StartTransition();
            position = tmpRaycastHit2D[0].point;
        }
    }

    public bool MoveSprint(float deltaTime)
    {        
        float tmpxpos = position.x + sprintDirection.x * sprintSpeed * deltaTime * l_r;
        if ((l_r<0) ? tmpxpos < xOffset : tmpxpos > xOffset)
        {
            // remaindTime is the part of the step needed to reach xOffset exactly. With the
            // defaults (15°, sprintSpeed 10) the horizontal speed is about 37.3 per second, so
            // starting 1.38 away takes about 0.037 s.
            float remaindTime = (xOffset - position.x) / (sprintDirection.x * sprintSpeed * l_r);
            position.x = position.x + sprintDirection.x * sprintSpeed * remaindTime * l_r;
            position.y = position.y + sprintDirection.y * upSpeed * remaindTime;
            bool isdead = false;
            // The ray is cast up to 10 units along the sprint direction, mirrored by l_r, to find
            // what sits on the centre line ahead.
            int hitCount = Physics2D.RaycastNonAlloc(transform.position, new Vector2(sprintDirection.x * l_r, sprintDirection.y), tmpRaycastHit2D, 10f, layerMask);
            if (hitCount != 0)
            {
                if(tmpRaycastHit2D[0].transform.CompareTag("StageTransition"))
                {
                    stageManager.StartTransition();
                    MoveUp(deltaTime - remaindTime);
                    return false;
                }
                else //判断挑战是否正确
                {
                    //得分
                    BeatPoint hitBeatPoint = tmpRaycastHit2D[0].transform.GetComponent<BeatPoint>();
                    // The hit counts only if it is the expected marker. Once every marker in the
                    // list has been passed, any marker struck counts.
                    if(beatPointIndex >= beatPointList.Count || hitBeatPoint == beatPointList[beatPointIndex] )
                    {
                        hitBeatPoint.OnHitPoint(this, position.y);
                        // A HitDir of 1 keeps the new direction so the player passes through the
                        // line, and -1 turns it back.
                        l_r *= hitBeatPoint.HitDir;
                        // Hitting the last marker of the final controller starts the end
                        // transition and records the camera x that OnTransition interpolates from.
                        if(finalController && hitBeatPoint == beatPointList[beatPointList.Count - 1])
                        {
                            transition = true;
                            cameraStartTranisionX = cameraTransf.position.x;
                        }
                    }
                    else//不进行转向，转向后miss动画
                    {
                        // A wrong marker is handled like a miss in UpdateStage. Movement freezes
                        // and, once the blink ends, UpdateStage starts returning true.
                        missPlayEnd = false;
                        waitMissHintAnim = true;
                        BeatPoint currentBeatPoint = beatPointList[beatPointIndex];
                        TextMesh tex = Facade.Instance.ShowLineStageMissHint(new Vector3(xOffset - l_r * pathLenX, currentBeatPoint.transform.position.y - 0.1876F)).textMesh;
                        Facade.Instance.UpdateStageCombo(0);
                        int colorIndex = 0;
                        float timeCount4Anim = 0f;
                        // Seven colour steps alternate between the marker's colour and transparent
                        // at 0.15 s each. The action returns true, ending the blink, once 7 × 0.15
                        // = 1.05 s has passed.
                        Color[]colors = new Color[]{ currentBeatPoint.sr.color, new Color(0f, 0f, 0f, 0f), currentBeatPoint.sr.color, new Color(0f, 0f, 0f, 0f), currentBeatPoint.sr.color, new Color(0f, 0f, 0f, 0f), currentBeatPoint.sr.color };
                        Color[] hintColors = new Color[] { tex.color, new Color(0f, 0f, 0f, 0f), tex.color, new Color(0f, 0f, 0f, 0f), tex.color, new Color(0f, 0f, 0f, 0f), tex.color };
                        int colorLen = colors.Length;
                        float interval = 0.15f;
                        //停止穿越动画
                        if (tabArray != null)
                        {
                            foreach (GameObject go in tabArray)
                            {
                                go.SetActive(false);
                            }
                        }
                        Debug.Log(1);
                        Facade.Instance.actionQueue.PushAction((float dt) =>
                        {
                            timeCount4Anim += dt;
                            // The step index comes from elapsed time rather than a counter, so a
                            // long frame skips steps instead of delaying the blink.
                            colorIndex = (int)(timeCount4Anim / interval);
                            if (colorIndex >= colorLen)
                            {
                                currentBeatPoint.sr.color = colors[colorLen - 1];
                                tex.color = hintColors[colorLen - 1];
                                missPlayEnd = true;
                                return true;
                            }
                            currentBeatPoint.sr.color = colors[colorIndex];
                            tex.color = hintColors[colorIndex];
                            return false;
                        });
                        // Returning here skips the turn and leaves hitLine false, so no further
                        // input is accepted before a revive.
                        return false;
                    }
                }
            }
            else
            {
                // Crossing the line with nothing under the ray kills the player unless invincible
                // is set.
                if (!invincible)
                {
                    isdead = true;
                }
            }

            transform.position = position;
            moveType = MoveType.Turn;
            // The rest of the step is spent turning, so the sprint and turn together use exactly
            // deltaTime.
            MoveTurn(deltaTime - remaindTime);
            hitLine = true;
            return isdead;
        }
        position.x = position.x + sprintDirection.x * sprintSpeed * deltaTime * l_r;
        position.y = position.y + sprintDirection.y * upSpeed * deltaTime;
        return false;
    }

    public override void OnActive(float clipTimeCount)
    {
        base.OnActive(clipTimeCount);
        Camera cm = Camera.main;
		if (cm != null){
            cameraTransf = cm.transform;
			cameraTransf.localEulerAngles = new Vector3 (0f, 0f, 0f);
        }
        // Rotating right by sprintAngle and then dividing by y gives x = cot(angle), about 3.73
        // for 15°, so a sprint moves about 3.73 × sprintSpeed sideways for each upSpeed of rise.
        sprintDirection = Quaternion.Euler(0f, 0f, sprintAngle) * Vector3.right;
        sprintDirection.x = sprintDirection.x / sprintDirection.y;
        sprintDirection.y = 1f;
        // The mask is replaced here with the LineStage layer, whatever was serialized.
        layerMask = LayerMask.GetMask(new string[]{ "LineStage" });
        waitMissHintAnim = false;
    }

    /// <summary>
    /// Inputs only accumulate here, and UpdateStage uses one each time the player is on its l_r
    /// side with hitLine set.
    /// </summary>
    public override void HandleInput()
	{
        ++inputCount;
    }

    public override void OnTransition(float deltaTime, float clipTime)
    {
        base.OnTransition(deltaTime, clipTime);
        // Only the final controller moves during the transition, continuing its current rise or
        // turn while the camera x eases from the recorded start to the player.
        if(finalController && !endAnimIsPlaying)
        {
            transform.up = Vector2.up;
            switch (moveType)
            {
                case MoveType.Up:
                    MoveUp(deltaTime);
                    break;
                case MoveType.Turn:
                    MoveTurn(deltaTime);
                    break;
                default:
                    break;
            }
            transform.position = position;
            Vector3 cp = cameraTransf.position;
            // The end animation starts once the transition time passes delayEndAnimTime, and
            // endAnimIsPlaying stops further movement.
            cp.x = Mathf.Lerp(cameraStartTranisionX, position.x, timeCount4Transition);
            cp.y = position.y;
            cameraTransf.position = cp;
            if (timeCount4Transition > delayEndAnimTime)
            {
                endAnimIsPlaying = true;
                stageManager.PlayEndAnim(position);
            }
        }
    }

	public override bool OnUpdate(float deltaTime, float clipTime, bool auto)
	{
		// In auto mode, a scheduled input time that falls inside this frame splits the step so the
		// input lands at its exact time. At most one input is handled per call.
		if (auto && inputIndex != inputTimePoints.Length && clipTime > inputTimePoints[inputIndex]) {
            // tmpDeltaTime is the part of the frame before the input time. Example: deltaTime
            // 0.02, clipTime 1.015 and an input at 1.0 give 0.005 before the input and 0.015
            // after.
            float tmpDeltaTime = deltaTime - clipTime + inputTimePoints[inputIndex];
            bool isDead = UpdateStage(tmpDeltaTime);
            if (isDead)
            {
                return isDead;
            }
			HandleInput ();
			inputIndex++;
            return UpdateStage(deltaTime - tmpDeltaTime);
		} else {
            return UpdateStage(deltaTime);
		}
	}

    bool waitMissHintAnim = false;
    bool missPlayEnd = true;
    bool UpdateStage(float deltaTime)
    {
        // While a miss blink runs, the stage does not move and reports false until the blink sets
        // missPlayEnd, then true.
        if(waitMissHintAnim)
        {
            return missPlayEnd;
        }
        int bpcount = beatPointList.Count;
        // The miss check covers only the expected marker, and once the index reaches the list's
        // end there is nothing left to miss.
        if (!(bpcount == 0 ) && bpcount > beatPointIndex && beatPointList[beatPointIndex].IsMiss(this, position.y))
        {
            BeatPoint currentBeatPoint = beatPointList[beatPointIndex];
            missPlayEnd = false;
            waitMissHintAnim = true;
            TextMesh tex = Facade.Instance.ShowLineStageMissHint(new Vector3(xOffset - l_r * pathLenX, currentBeatPoint.transform.position.y - 0.1876F)).textMesh;
            Facade.Instance.UpdateStageCombo(0);
            int colorIndex = 0;
            float timeCount4Anim = 0f;
            Color[] colors = new Color[] { currentBeatPoint.sr.color, new Color(0f, 0f, 0f, 0f), currentBeatPoint.sr.color, new Color(0f, 0f, 0f, 0f), currentBeatPoint.sr.color, new Color(0f, 0f, 0f, 0f), currentBeatPoint.sr.color };
            Color[] hintColors = new Color[] { tex.color, new Color(0f, 0f, 0f, 0f), tex.color, new Color(0f, 0f, 0f, 0f),tex.color, new Color(0f, 0f, 0f, 0f), tex.color };
            int colorLen = colors.Length;
            float interval = 0.15f;
            //停止穿越动画
            if(tabArray !=null)
            {
                foreach(GameObject go in tabArray)
                {
                    go.SetActive(false);
                }
            }
            Facade.Instance.actionQueue.PushAction((float dt) =>
            {
                timeCount4Anim += dt;
                colorIndex = (int)(timeCount4Anim / interval);
                if (colorIndex >= colorLen)
                {
                    currentBeatPoint.sr.color = colors[colorLen - 1];
                    tex.color = hintColors[colorLen - 1];
                    missPlayEnd = true;
                    return true;
                }
                currentBeatPoint.sr.color = colors[colorIndex];
                tex.color = hintColors[colorIndex];
                return false;
            });
            return false;
        }
		// A queued input starts a sprint only when the player is on the l_r side of xOffset and
		// hitLine is set. The sprint then heads back across the line toward the flipped side.
		if(inputCount != 0 && (l_r < 0? position.x < xOffset : position.x > xOffset) && hitLine)
		{
            --inputCount;
            hitLine = false;
            l_r = -l_r;
            moveType = MoveType.Sprint;
            pathTimeCount = 0f;
        }
        bool isDead = false;
		switch(moveType)
    	{
	    	case MoveType.Up:
                MoveUp(deltaTime);
                break;
		    case MoveType.Turn:
                MoveTurn(deltaTime);
                break;
        	case MoveType.Sprint:
                isDead = MoveSprint(deltaTime);
                break;
    			default:
                break;
    	}
		// The player's up axis faces this step's movement, using the transform position before it
		// is updated.
		dir = (position - new Vector2(transform.position.x, transform.position.y));
		transform.up = dir;
		transform.position = position;
        UpdateCamera();

        return isDead;   
	}

	public override void UpdateCamera ()
	{
		if (cameraTransf) {
			Vector3 pos = position;
			// The camera x stays at xOffset while y follows the player, with z at -10.
			pos.z = -10;
			pos.x = xOffset;
			cameraTransf.position = pos;
		}
	}

    public override void OnRevive(int index)
    {
        // Inputs are cleared before the base revive so that taps made before death do not trigger
        // a sprint afterwards.
        inputCount = 0;
        base.OnRevive(index);
        waitMissHintAnim = false;
        transform.up = Vector2.up;
        // An index of -1 restarts from the values saved in Initialize, and any other index reads
        // the parallel revive arrays.
        if (index != -1)
        {
            position = revivePosition[index];
            moveType = reviveMoveType[index];
            pathTimeCount = revivePathTimeCount[index];
            l_r = reviveDir[index];
        }
        else
        {
            position = startPosition;
            moveType = MoveType.Up;
            pathTimeCount = 0;
            l_r = startlr;
        }
        hitLine = true;

        // The expected index becomes the first marker above the revive position. If none is above,
        // it becomes the list's end. Markers from that index on are reset.
        beatPointIndex = beatPointList.Count;
        for (int i = 0; i != beatPointList.Count; ++i)
        {
            if(position.y < beatPointList[i].transform.position.y)
            {
                beatPointIndex = i;
                break;
            }
        }
        for(int i= beatPointIndex;i!=beatPointList.Count;++i)
        {
            beatPointList[i].OnRevive();
        }
        if(beatPointIndex != beatPointList.Count && beatPointList[beatPointIndex].group!=null)
        {
            // If the expected marker is inside a group, its earlier siblings stay finished and are
            // counted. For example, reviving before child 2 of a three-child group sets
            // finishCount to 2.
            beatPointList[beatPointIndex].group.finishCount = beatPointList[beatPointIndex].groupID;
        }

        transform.position = position;
		UpdateCamera ();
    }
}
