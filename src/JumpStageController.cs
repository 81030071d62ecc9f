/*
 * Runs a runner that climbs the y axis at a fixed speed beside a side surface, with each input
 * starting a parabolic hop across x. OnUpdate advances Move2 each frame, splitting the frame at
 * scripted input times in auto mode, then syncs the transform and camera. Move2 handles jump
 * start, landing, running along a surface, falling off its end and collisions that end the stage,
 * and it calls itself with the leftover time after each state change. Initialize snapshots the
 * start state for OnRevive(-1), and GetStateByTime replays input times to predict the state at a
 * given time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

/// <summary>
/// Beat window on y: l and r bound it, flag marks it already scored, and go is the marker hidden
/// once the runner reaches the window.
/// </summary>
[Serializable]
public class JumpBeatPoint
{
    public float l, r;
    public bool flag;
    public GameObject go;
}

public class JumpStageController : StageController
{
    public bool isGround = true;
    /// <summary>
    /// Read by OnRevive with the same index as reviveJumpPoints and revivePosition.
    /// </summary>
    public bool[] reviveIsGround;
    public Vector2[] reviveJumpPoints;
    /// <summary>
    /// Static, so every instance shares it, and the jump-time helpers change with it.
    /// </summary>
    public static float moveSpeed = 3.664f;
    public bool jumpAnywhere;
    public float turnSpeed = 450;

    public bool jumping;
    public Vector2 gravityDir;
    [SerializeField]
    private int jumpBuffer;

    [SerializeField]
    private Vector2 jumpPoint;
    public Vector2 size;
    public LayerMask raycastLayerMask;
    /// <summary>
    /// Hides the base-class field of the same name; the code here reads this value.
    /// </summary>
    public new int deathLayer = 10;
    public new int wallLayer = 12;


    /// <summary>
    /// a × c is about -1, so a·u² + c is zero at u = ±0.688: a full hop covers 1.376 units of y and
    /// peaks 0.688 to the side.
    /// </summary>
    public const float a = -1.4534883f;
    public const float c = 0.688f;//最高点
    public const float halfJumpDis = c;
    public const float jumpHeight = c;

    public float targetAngle;
    public Vector3 nowAngle = new Vector3();
    public const float jump2WallEnemySpawnDistance = 0.528f;


    public override Vector2 recordPosition
    {
        get
        {
            // Shifted half the runner's width toward the surface side.
            return position + gravityDir * size.x * 0.5f;
        }
    }

    Vector2 startPosition;
    bool startIsGround;
    Vector2 startJumpPoint;
    float startJumpY;

    public int finalHitLayer;
    Collider2D finalHitTagret;

    [Header(" Camera")]
    public Vector3 cameraOffest = new Vector3(0, 1f, -10);
    public float cameraXFollowEnableLValue = -1.3f;
    public float cameraXFollowEnableRValue = 2;

    /// <summary>
    /// One-element buffer, so each box cast keeps only its first hit.
    /// </summary>
    RaycastHit2D[] hit2D = new RaycastHit2D[1];

    public List<JumpBeatPoint> points;
    Transform cameraTransf;

    protected void Jump()
    {
        jumpBuffer = 1;
    }
    bool CheckJumpBuffer()
    {

        return jumpBuffer != 0;//是否通过缓冲输入检测
    }

    public override void OnActive(float clipTimeCount)
    {
        base.OnActive(clipTimeCount);
        transform.position = position;
        cameraTransf = Camera.main.transform;
        cameraTransf.localEulerAngles = new Vector3(0, 0, 75);
        nowAngle = Vector3.zero;
       transform.localEulerAngles = nowAngle;
    }

    public override void HandleInput()
    {
        Jump();
    }

    public override void HandleInputEnd()
    {
        jumpBuffer = 0;
    }

    /// <summary>
    /// Advances by deltaTime and returns true once the stage ends; on landing or leaving a surface
    /// partway through, it snaps to that exact point and recurses with the time left.
    /// </summary>
    public bool Move2(float deltaTime)
    {
        // Hides only the first active marker whose window holds the current y.
        if (points != null)
        {
            for (int i = 0, l = points.Count; i != l; i++)
            {
                if (points[i].go.activeSelf)
                {
                    if (position.y >= points[i].l&& position.y <= points[i].r)
                    {
                        points[i].go.SetActive(false);
                        break;
                    }
                }
            }
        }

        Vector2 nextPosition = position;
        nextPosition.y += moveSpeed * deltaTime;
        if (jumping)
        {
            nextPosition.x = jumpPoint.x + GetParabolaY(nextPosition.y - jumpPoint.y - jumpHeight) * -gravityDir.x;
            // Turns at turnSpeed and clamps at targetAngle; at 450 degrees per second a 180-degree
            // flip takes 0.4 s.
            nowAngle.z -= turnSpeed * deltaTime;
            if (nowAngle.z < targetAngle)
            {
                nowAngle.z = targetAngle;
            }
            transform.localEulerAngles = nowAngle;
        }
        else
        {
            // Reduces to |a|·(moveSpeed·deltaTime)² toward gravityDir.x; at deltaTime 0.02 that is
            // about 0.0078, nudging the runner toward the surface each grounded step.
            nextPosition.x += GetParabolaY(deltaTime * moveSpeed) * -gravityDir.x - GetParabolaY(0) * -gravityDir.x;
        }
        Vector2 distance = nextPosition - position;

        Vector2 direction = distance.normalized;

        // A jump may start only from the ground, unless jumpAnywhere allows one mid-arc.
        if (!jumping || jumpAnywhere)
        {
            if (CheckJumpBuffer() )
            {
                targetAngle -= 180;
                jumping = true;
                isGround = false;
                jumpPoint = position;
                // With jumpPoint just set to position, the argument is -jumpHeight at the start,
                // so the arc begins at zero side offset.
                nextPosition.x = jumpPoint.x + GetParabolaY(nextPosition.y - jumpPoint.y - jumpHeight) * -gravityDir.x;
                //障碍检测
                distance = nextPosition - position;

                float dis = distance.magnitude;
                Vector2 boxSize = size;
                boxSize.x *= 0.9f;

                // The launch segment is cast with a box narrowed to 90% and moved 5% of a width
                // away from the surface; any hit ends the stage there.
                int count = Physics2D.BoxCastNonAlloc(position - gravityDir * size.x * 0.05f, boxSize, 0, distance.normalized, hit2D,distance.magnitude, raycastLayerMask);
                if (count != 0)
                {
                    Debug.Log("起跳过程碰到障碍" + position.x);
                    position = hit2D[0].centroid + gravityDir * size.x * 0.05f;
                    OnStageEnd();
                    return true;
                }
                //节奏点判定
                if (points != null)
                {
                    // At most one beat window scores per jump: the first unscored one holding y,
                    // reported as 6 points with a GREAT hint.
                    bool isJudge = false;
                    for (int i = 0, l = points.Count; i != l; i++)
                    {
                        if (!points[i].flag)
                        {
                            if (position.y >= points[i].l && position.y <= points[i].r)
                            {
                                points[i].flag = true;
                                Facade.Instance.GetScore(6, position, Quaternion.LookRotation(Vector3.forward, -gravityDir), ScoreHintType.GREAT);
                                isJudge = true;
                            }
                        }
                        if (isJudge)
                        {
                            break;
                        }
                    }
                }
                position = nextPosition;
                return false;
            }
        }
        Vector2 lastPosition = position;
        int hit2DCount = Physics2D.BoxCastNonAlloc(position, size, 0, direction, this.hit2D, distance.magnitude, raycastLayerMask);
        if (hit2DCount != 0)
        {

            finalHitTagret = hit2D[0].collider;


             var normal = hit2D[0].normal;
			float angle = Vector2.Angle(normal, gravityDir);
            var hitLayer = hit2D[0].transform.gameObject.layer;
            // Over 170 degrees means the normal points almost straight against gravityDir, a
            // surface facing the runner; other hits, and any on deathLayer, end the stage at the
            // hit centroid.
            if (angle > 170 && hitLayer != deathLayer)
            {


			
				if (!isGround)
                {
                    finalHitLayer = hitLayer;
                Bounds bounds = finalHitTagret.bounds;
                // The collider's face toward the runner plus half the runner's width, where the
                // runner's center rests after landing.
                float xPoint = (bounds.center.x + bounds.size.x * 0.5f * - gravityDir.x) + size.x * 0.5f * -gravityDir.x;
                // The y where the falling half of the arc reaches xPoint; landing back at the
                // launch x gives GetParabolaX(0) = 0.688, so y = jumpPoint.y + 1.376, one full
                // hop.
                float y = GetParabolaX(xPoint * -gravityDir.x - jumpPoint.x * -gravityDir.x)+jumpPoint.y + jumpHeight;
                    // If the landing y lies beyond this step, the code falls through and simply
                    // moves to nextPosition.
                    if (y <= nextPosition.y)
					{
                        isGround = true;

                        jumping = false;
                        nowAngle.z = targetAngle;
                        transform.localEulerAngles = nowAngle;
                        float useTime = (y - position.y )/moveSpeed;

                        position.x = xPoint;
                        position.y = y;

						
						return Move2(deltaTime - useTime);
                    }


				}
                else
                 {
                    Vector2 boxSize = size;
                    boxSize.x *= 0.9f;
                    Vector2 runDirection = new Vector2(0, 1);
                    distance =  runDirection * deltaTime * moveSpeed;
                    nextPosition = position + distance;


                   // While grounded the runner moves straight up y, and a narrowed cast ahead ends
                   // the stage on any obstacle.
                   int count = Physics2D.BoxCastNonAlloc(position-gravityDir*size.x*0.05f, boxSize, 0, runDirection, hit2D, moveSpeed*deltaTime, raycastLayerMask);
                    if (count != 0)
                    {
                        nextPosition = hit2D[0].centroid+ gravityDir * size.x * 0.05f;
                        OnStageEnd();
                        position = nextPosition;
                        return true;
                    }
                    nextPosition = position + distance;
                    Bounds bounds = finalHitTagret.bounds;
                    // The surface's upper end in y plus half the runner's height; passing it means
                    // running off the end.
                    float yPoint = (bounds.center.y + bounds.size.y * 0.5f + size.y * 0.5f);

                    if (nextPosition.y >= yPoint)
					{
                        jumping = true;
                        isGround = false;
                        {
                            float useTime = (yPoint - position.y) / moveSpeed;
                        position.y = yPoint;
                            // Puts the arc's peak at the runner's current spot, so it falls along
                            // the descending half away from the edge.
                            jumpPoint.y = yPoint - jumpHeight;
                            jumpPoint.x = bounds.center.x + bounds.size.x * 0.5f * -gravityDir.x + jumpHeight * gravityDir.x + size.x * 0.5f * -gravityDir.x;

                            // Disables the collider just left so later casts ignore it.
                            finalHitTagret.enabled = false;
                            finalHitTagret = null;
                            return Move2(deltaTime - useTime);
                        }
                    }
                    else
                    {
                        position += distance;
                        return false;
                    }
                }
            }
            else
            {
                nextPosition = hit2D[0].centroid;
                OnStageEnd();
                position = nextPosition;
                return true;
            }

        }
	
		position = nextPosition;

        return false;
    }


    public bool NewMove(float deltaTime)
    {
        return Move2(deltaTime);
    }
    

    public override bool OnUpdate(float deltaTime, float clipTime, bool auto)
    {
        bool isOver = false;

        if (auto)
        {
            if (inputIndex != inputTimePoints.Length && clipTime > inputTimePoints[inputIndex])
            {
                // Time before the scripted input; for example deltaTime 0.02, clipTime 1.005 and
                // input 1.0 give 0.015 before the press and 0.005 after.
                float subTime = deltaTime - clipTime + inputTimePoints[inputIndex];
                isOver = Move2(subTime);
                if (!isOver)
                {
                    HandleInput();
                    isOver = Move2(deltaTime - subTime);
                    HandleInputEnd();
                    // One scripted input per frame; if the stage ended before it, the index is not
                    // advanced.
                    inputIndex++;
                }
                UpdateCamera();
                transform.position = position;
            }
            else
            {
                isOver = Move2(deltaTime);
                UpdateCamera();
                transform.position = position;
            }
        }
        else
        {
            isOver = Move2(deltaTime);
            UpdateCamera();
            transform.position = position;
        }
        return isOver;
    }
    public void OnStageEnd()
    {
        enabled = false;
    }

    public override void UpdateCamera()
    {
        Vector3 cameraNextTarget = cameraTransf.position;
        cameraNextTarget.y = position.y + cameraOffest.y;
        cameraNextTarget.z = cameraOffest.z;
        cameraNextTarget.x = 0;

        // Dead zone between -1.3 and 2: at x = 2.5 the camera sits 0.5 past cameraOffest.x.
        if (position.x > cameraXFollowEnableRValue)
        {
            cameraNextTarget.x = cameraOffest.x + position.x - cameraXFollowEnableRValue;
        }
        else if (position.x < cameraXFollowEnableLValue)
        {
            cameraNextTarget.x = cameraOffest.x - (cameraXFollowEnableLValue - position.x);
        }
        else
        {
            cameraNextTarget.x = cameraOffest.x;
        }
        cameraTransf.position = cameraNextTarget;
    }

    public override void OnStageFinish()
    {
        base.OnStageFinish();
        OnStageEnd();
    }


    public static float GetFullJumpTime()
    {
        // 2 × 0.688 / 3.664 gives about 0.376 s at the default speed.
        return 2 * jumpHeight / moveSpeed;
    }
    public static float GetHalfJumpTime()
    {
        return jumpHeight  / moveSpeed;
    }
    /// <summary>
    /// Takes the y offset from the peak and returns the side offset: jumpHeight at 0 and 0 at
    /// ±0.688.
    /// </summary>
    public static float GetParabolaY(float x)
    {
        return x * x * a + jumpHeight;
    }
    public static float GetParabolaX(float y)
    {
        // Inverse: the non-negative y offset past the peak where the side offset equals y; inputs
        // above jumpHeight give NaN.
        return Mathf.Sqrt((jumpHeight-y)/-a);
    }
    public override void Initialize()
    {
        base.Initialize();
        // Snapshot restored by OnRevive(-1).
        startPosition = position;
        startJumpPoint = jumpPoint;
        startIsGround = isGround;
        
    }

    public override void OnRevive(int index)
    {
        base.OnRevive(index);
        // Index -1 restores the Initialize snapshot; any other index reads the three revive
        // arrays.
        if (index != -1)
        {
            position = revivePosition[index];
            jumpPoint = reviveJumpPoints[index];
            isGround = reviveIsGround[index];
            jumping = !isGround;
            
        }
        else
        {
            position = startPosition;
            jumpPoint = startJumpPoint;
            isGround = startIsGround;
            jumping = !isGround;
        }
        transform.position = position;

        UpdateCamera();
        // Drops held input so a press from before the revive does not jump.
        jumpBuffer = 0;
    }

    /// <summary>
    /// 计算当前状态(主要是位置速度等)
    /// </summary>
    /// <param name="inputTime">输入数组</param>
    /// <param name="gravityDir">上一个输入的速度方向</param>
    /// <param name="position">上一个输入的角色位置</param>
    /// <param name="isGround">上一个输入落地状态</param>
    /// <param name="moveSpeed">移动速度</param>
    /// <param name="jumpPoint">上一个输入的跳跃点</param>
    /// <param name="startTime">输入开始时间 一般设定为0 然后计算整段时间的情况</param>
    /// <param name="endtime">计算结束时间 一般设定为正在的结算时间</param>
    /// <param name="currentIsGround">计算结束后的着地状态</param>
    /// <param name="currentJumpPoint">计算结束后的着跳点</param>
    /// <param name="currentPosition">着计算结束后的着地点</param>
    public static void GetStateByTime( float[] inputTime,float ground,Vector2 gravityDir, Vector2 position,  bool isGround,float moveSpeed,Vector2 jumpPoint,float startTime,float endtime, out bool currentIsGround, out Vector2 currentJumpPoint, out Vector2 currentPosition)
	{
		//找到startTime所在位置
		int start = 0;
		start = 0;
		// Skips inputs at or before startTime; inputTime must be in ascending order.
		for (; start != inputTime.Length; start++)
		{
			if (inputTime[start] > startTime)
			{
				break;
			}
		}
		int index = 0;
		// Each pass consumes one input up to endtime; when startTime equals endtime the state is
		// returned unchanged.
		while (startTime != endtime)
		{
			if (start != inputTime.Length && inputTime[start] <= endtime)
			{
				if (isGround == false)
				{
					// Time to reach the peak plus the fall from the peak to ground, minus the time
					// already airborne.
					float timeToGround = GetParabolaX(jumpPoint.x - ground) / moveSpeed + GetHalfJumpTime() - (position.y - jumpPoint.y) / moveSpeed;
					// If the runner lands before the input, it is placed at ground and jumps again
					// at the input, so isGround stays false.
					if (timeToGround + startTime < inputTime[start])
					{
                        position.y += ((inputTime[start] - startTime) ) * moveSpeed;
                        position.x = ground + 0.16f * -gravityDir.x;

                        jumpPoint = position;
					}
					else
					{
						// A mid-air input restarts the arc from the current point.
						position.x = jumpPoint.x + GetParabolaY((inputTime[start] - startTime) * moveSpeed + (position.y - jumpPoint.y) - jumpHeight) * -gravityDir.x;
						position.y += moveSpeed * (inputTime[start] - startTime);
						jumpPoint = position;
					}
				}
				else //落地起跳
				{
					position.y += moveSpeed * (inputTime[start] - startTime);
					jumpPoint = position;
					isGround = false;

				}
				startTime = inputTime[start]; 	
				start++;
				
			}
			else
			{
				if (isGround == false)
				{
					float timeToGround = GetParabolaX(jumpPoint.x - ground) / moveSpeed + GetHalfJumpTime() - (position.y - jumpPoint.y) / moveSpeed;


					// No inputs remain before endtime, so the state only moves forward to endtime.
					if (timeToGround + startTime < endtime)
					{
						position.y += ((endtime - startTime) ) * moveSpeed;
						position.x = ground + 0.16f * -gravityDir.x;

						jumpPoint = position;
						Debug.Log(1);
						isGround = true;
						jumpPoint = new Vector2();
					}
                    else
                    {
						
						position.x = jumpPoint.x + GetParabolaY((endtime - startTime) * moveSpeed+ (position.y - jumpPoint.y) - jumpHeight) * -gravityDir.x;
						position.y += moveSpeed * (endtime - startTime);
						isGround = false;
						Debug.Log(2);
						Debug.Log(jumpPoint);
						Debug.Log(position);
					}
				}
				else
				{
					position.y += (endtime - startTime) * moveSpeed;
					isGround = true;

				}
				startTime = endtime;
				break;
			
			}
		}
		currentIsGround = isGround;
		currentPosition = position;
		currentJumpPoint = jumpPoint;

	}
}
