/*
 * Drives one snake stage by moving a logical 2D position along moveDir and mirroring the heading
 * on each tap. Move raycasts one frame's step ahead on the SnakeStage layer: an ordinary collider
 * blocks the snake and reports a collision, while one tagged StageTransition starts the stage
 * transition. HandleInput scores the first unscored path point whose radius contains the snake,
 * rating the hit by its distance from the point. OnUpdate and OnTransition push clip progress into
 * the _Cutoff value of a static line material, and the final controller climbs straight up during
 * transition until the end animation starts. Initialize stores the start position and angle that
 * OnRevive(-1) restores, and OnActive sets the transform, camera and raycast mask before any
 * update runs.
 */
using UnityEngine; 
using System;
using Random = UnityEngine.Random;

public class SnakeStageController : StageController
{
    /// <summary>
    /// Returns the logical position field rather than the transform's position.
    /// </summary>
    public override Vector2 recordPosition
    {
        get
        {
            return position;
        }
    }

    /// <summary>
    /// Indexed in parallel with revivePosition, so OnRevive(index) sets the heading to
    /// reviveAngle[index] degrees about Z.
    /// </summary>
    public int[] reviveAngle;   //复活时的角度转换

    public Vector2 moveDir;     //移动方向向量
    /// <summary>
    /// Degrees about Z, where 0 means moving up; Turn negates the value, so a heading of 30
    /// alternates with -30, mirroring it across the vertical.
    /// </summary>
    public int angle;       //路径点的角度
    public float moveSpeed; //移动速度

    /// <summary>
    /// One-slot buffer, so RaycastNonAlloc reports at most the first hit and allocates nothing per
    /// frame.
    /// </summary>
    RaycastHit2D[] hit2D = new RaycastHit2D[1];
    LayerMask raycastLayerMask;

    Transform mTransf;          //蛇模型
    Transform camTransf;        //摄像机
    public Vector3 cameraOffset;    //摄像机偏移

    /// <summary>
    /// On each point, flag marks that it has already scored, r is its hit radius and sqrR is the
    /// radius squared.
    /// </summary>
    public SnakeBeatPoint[] pathPoints;     //手指需要点击取消的路径点
        
    public int inputCount;      //当前输入的次数
    public bool lookAtMoveDir = true;

    Vector2 startPosition;
    int startAngle;

    /// <summary>
    /// Id of the _Cutoff shader property, shared by all instances and resolved the first time
    /// Initialize runs.
    /// </summary>
    private static int k_cutoffID = 0;
    private static bool k_cutoffIDInit = false;

    /// <summary>
    /// Clip time over which the line cutoff runs from 0 to 1; it is a divisor, so it must be
    /// nonzero or the result becomes infinity or NaN.
    /// </summary>
    public float clipLen;

    public override void Initialize()
    {
        base.Initialize();

        lookAtMoveDir = true;
        startPosition = position;
        startAngle = angle;
        
        if (!k_cutoffIDInit)
        {
            k_cutoffIDInit = true;
            k_cutoffID = Shader.PropertyToID("_Cutoff");
        }

        // lineMaterial is static, so it is loaded once and shared by every snake stage; setting
        // _Cutoff on it changes every renderer that uses it.
        if (lineMaterial == null && Facade.Instance != null)
        {
            lineMaterial = Facade.Instance.ResourcesLoad<Material>("mat_SnakekStage_Line");
        }
    }

    void UpdateMoveAngle(int newAngle)
    {
        angle = newAngle;
        Quaternion q = Quaternion.Euler(0,0, angle);
        // mTransf is null until OnActive, so earlier calls update only angle and moveDir.
        if (lookAtMoveDir && mTransf != null)
        {
            mTransf.rotation = q;
        }
        // Rotating up about Z makes positive angles turn counterclockwise: an angle of 90 gives
        // moveDir (-1, 0).
        moveDir = q * Vector3.up;
    }

    public void Turn()
    {
        UpdateMoveAngle(-angle);
    }

    public override void OnTransition(float deltaTime, float clipTime)
    {
        // Offsets clip time by 0.2 s and by the stage start; for example, with start 10, clipLen
        // 20 and clipTime 20.2 the value is 0.5.
        float percentage = (clipTime - 0.2f - startTimePoint) / clipLen;
        UpdateLineMaterial(percentage);

        base.OnTransition(deltaTime, clipTime);
        // Only the last stage's controller keeps moving during transition, and it stops once the
        // end animation has been started.
        if (finalController && !endAnimIsPlaying)
        {
            MoveUP(deltaTime);
            mTransf.position = position;
            // mTransf is this same transform, so this resets its rotation to face straight up,
            // whatever the last heading was.
            transform.up = Vector2.up;
            UpdateCamera();
            // The base OnTransition accumulates timeCount4Transition, and setting transition
            // resets it, so the end animation starts just over one second after the transition
            // began.
            if (timeCount4Transition > 1f)
            {
                endAnimIsPlaying = true;
                stageManager.PlayEndAnim(position);
            }
        }
    }

    public void MoveUP(float deltaTime)
    {
        float step = moveSpeed * deltaTime;
        position += (Vector2.up * step);
    }

    //判断前方是否碰撞
    public bool Move(float deltaTime)
    {
        // Move returns true only when an untagged collider lies within this frame's step; in that
        // case position does not advance and the snake holds still.
        float step = moveSpeed * deltaTime;
        Vector2 target = position + moveDir * step;

        // The ray's length is the step, so only colliders this frame's movement would reach can
        // count.
        var raycastResult = Physics2D.RaycastNonAlloc(position, moveDir, hit2D, step, raycastLayerMask);
        if (raycastResult != 0) //有碰撞器
        {
            // On a transition collider the model is placed on the hit point while position stays
            // put, and false is returned because this is not a collision.
            if (hit2D[0].transform.CompareTag("StageTransition"))
            {
                transition = true;
                stageManager.StartTransition();

                target = hit2D[0].point;
                if (mTransf != null)
                {
                    mTransf.position = hit2D[0].point;
                }
                return false;
            }
            target = hit2D[0].point;
            if (mTransf != null)
            {
                // Blocked, so the model is kept at the unchanged position.
                mTransf.position = position;
            }
            
            return true;
        }
        else
        {
            // The path is clear, so the full step is applied.
            position = target;
            if (mTransf != null)
            {
                mTransf.position = position;
            }
            return false;
        }
    }

    //摄像机移动
    public override void UpdateCamera()
    {
        // Follows transform.position, which matches position because mTransf is this transform and
        // Move keeps it in sync.
        Vector3 cameraPosition = transform.position;
        cameraPosition += cameraOffset;
        camTransf.position = cameraPosition;
    }

    public override void OnActive(float clipTimeCount)
    {
        base.OnActive(clipTimeCount);

        // mTransf is this object's own transform, so the model and the controller's transform
        // always move together.
        mTransf = transform;
        mTransf.position = position;

        UpdateMoveAngle(angle);

        Camera cam = Camera.main;
        if (cam)
        {
            camTransf = cam.transform;
            // Clears any camera rotation so the view stays upright.
            camTransf.localEulerAngles = new Vector3(0,0,0);
        }
        inputCount = 0;

        raycastLayerMask = LayerMask.GetMask("SnakeStage");
        // Draws the line for the current clip time at once, before the first update.
        UpdateLineMaterial((clipTimeCount - 0.2f - startTimePoint) / clipLen);
    }

    public override void HandleInput()
    {
        // Taps are ignored during transition, so they neither turn the snake nor score.
        if (transition)
        {
            return;
        }

        int pointCount = pathPoints.Length;
        // Every tap counts and turns the snake, even one that hits no point; OnStageFinish uses
        // inputCount for its bonus.
        inputCount++;
        Turn();

        float squaredDistance = 0;
        // Scores at most one point per tap, the first unflagged point within its radius, and then
        // returns.
        for (int i = 0; i != pointCount; i++)
        {
            
            var pathPoint = pathPoints[i];
            squaredDistance = (pathPoint.position - position).sqrMagnitude;

            if (!pathPoint.flag && squaredDistance < pathPoint.sqrR)     //要取消的点
            {
                // Hitting the final controller's last path point starts the transition.
                if (finalController && i == pointCount - 1)
                {
                    transition = true;
                }
                pathPoint.flag = true;
                // hitRatio is the hit distance as a fraction of the point's radius: below 0.1 is PERFECT,
                // below 0.2 GREAT, and 0.3 or more breaks the combo.
                float hitRatio = Mathf.Sqrt(squaredDistance) / pathPoint.r;
                int score = 0;
                ScoreHintType type = ScoreHintType.NORMAL;
                if (hitRatio < 0.1f)
                {
                    Facade.Instance.UpdateStageCombo(stageManager.combo + 1);
                    // For example, if stageManager.combo reads 5, the score is 10 + (5 - 1) * 2 =
                    // 18; combo values above 20 count as 20, so PERFECT gives at most 48.
                    score = 10 + ((stageManager.combo > 20 ? 20 : stageManager.combo) - 1) * 2;
                    Facade.Instance.ShowSnakeTouchAnim(position);
                    type = ScoreHintType.PERFECT;
                }
                else if (hitRatio < 0.2f)
                {
                    Facade.Instance.UpdateStageCombo(stageManager.combo + 1);
                    score = 8 + ((stageManager.combo > 20 ? 20 : stageManager.combo) - 1) * 2;
                    Facade.Instance.ShowSnakeTouchAnim(position);
                    type = ScoreHintType.GREAT;
                }
                else if (hitRatio < 0.3f)
                {
                    // NOT_BAD and every weaker hit reset the combo to 0; a ratio below 0.4 gives 4
                    // and anything further gives 2, both keeping type NORMAL.
                    score = 6;
                    type = ScoreHintType.NOT_BAD;
                    Facade.Instance.UpdateStageCombo(0); 
                }
                else if (hitRatio < 0.4f)
                {
                    score = 4;
                    Facade.Instance.UpdateStageCombo(0); 
                }
                else
                {
                    score = 2; 
                    Facade.Instance.UpdateStageCombo(0); 
                }

                // The point's sprite is hidden only for NORMAL and GREAT hits; PERFECT and NOT_BAD
                // hits leave it visible.
                if (type == ScoreHintType.NORMAL || type==ScoreHintType.GREAT)
                {
                    pathPoint.sr.enabled = false;
                }
                // The score popup appears one unit past the point along moveDir, tilted +10
                // degrees when moving right and -10 otherwise; ScoreUp also adds the value to
                // tmpScore.
                ScoreUp(score, pathPoint.position+ moveDir,Quaternion.Euler(0,0,10*(moveDir.x>0?1:-1)),type);
                return;
            }
        }
        // When no point was hit, the final controller starts the transition once the snake is
        // above the last path point; pathPoints must be non-empty here.
        if (finalController)
        {
            if (position.y > pathPoints[pointCount - 1].position.y)
            {
                transition = true;
            }
        }
    }
    private void UpdateLineMaterial(float prossage)
    {
        // The material is null when Facade was not available during Initialize, in which case the
        // cutoff is left unchanged.
        if (lineMaterial != null)
        {
            lineMaterial.SetFloat(k_cutoffID, prossage);
        }
    }
    public override bool OnUpdate(float deltaTime, float clipTime, bool auto)
    {
        float percentage = (clipTime - 0.2f - startTimePoint) / clipLen;
        UpdateLineMaterial(percentage);

        if (auto)
        {
            // In auto play the frame is split at the scheduled tap: for example, deltaTime 0.02,
            // clipTime 5.01 and a tap at 5.00 give 0.01 s of movement, then the tap, then the
            // remaining 0.01 s. At most one scheduled tap is handled per frame.
            if (inputIndex < inputTimePoints.Length && clipTime > inputTimePoints[inputIndex])
            {
                float timeToInput = deltaTime - clipTime + inputTimePoints[inputIndex];
                bool result = UpdateStage(timeToInput);

                // A collision before the tap moment ends the frame without tapping or advancing
                // inputIndex.
                if(result)
                {
                    return result;
                }

                HandleInput();
                inputIndex++;
                // This branch returns early, so the final-controller check below does not run on a
                // frame that contains a tap.
                return UpdateStage(deltaTime - timeToInput);
            }
        }
        var collided = UpdateStage(deltaTime);

        if (finalController)
        {
            // The final controller starts the transition once the snake is more than 0.2 units
            // above the last path point.
            if (position.y - pathPoints[pathPoints.Length - 1].position.y > 0.2f)
            {
                transition = true;
            }
        }
                
        return collided;        
    }

    public bool UpdateStage(float deltaTime)
    {
        bool collided = Move(deltaTime);
        UpdateCamera();
        return collided;
    }

    public override void OnStageFinish()
    {
        base.OnStageFinish();
        // Bonus is 100 when the taps are at most the path points minus one (a revive counts taps
        // again from zero); each extra tap divides it, e.g. 2 extra taps give 50.
        int addPoint = inputCount <= pathPoints.Length - 1 ? 100 : 100 / (inputCount - (pathPoints.Length - 1)) ;
        Facade.Instance.UpdateStagePanelScore(stageManager.score + addPoint);
    }

    public override void OnRevive(int index)
    {
        base.OnRevive(index);

        // An index of -1 restarts the stage from its start point; any other index revives at that
        // revive point.
        if (index == -1)
        {
            position = startPosition;
            UpdateMoveAngle(startAngle);
            inputCount = 0;
        }
        else
        {
            position = revivePosition[index];
            UpdateMoveAngle(reviveAngle[index]);
            inputCount = 0;
        }


        // All flags are cleared so every point can score again, but only points above the revive
        // position get their sprites shown again.
        for (int i = 0; i != pathPoints.Length; i++)
        {
            pathPoints[i].flag = false;
            if (pathPoints[i].transform.position.y > position.y && !pathPoints[i].sr.enabled )
            {
                pathPoints[i].sr.enabled = true ;
            }
        }

        // Moves the transform to the restored position at once; otherwise it would only update on
        // the next Move.
        transform.position = position;
        UpdateCamera();
    }

    /// <summary>
    /// Static, so it is shared by every instance and loaded by the first Initialize that finds
    /// Facade available.
    /// </summary>
    private static Material lineMaterial = null;
}
