/*
 * Plays an end-of-stage sequence. StartPlay resets the targets, particles and center, then
 * LateUpdate moves each target up at its own speed. A target curves toward x 0 once it passes
 * turnY and hides on reaching y 0. Meanwhile, curves keyed on time since startPlayTurnCenter
 * scale, fade and spin the center. When every target is done and endTime has passed, slowed
 * particles play; once they stop, the object hides and tells the StageManager. Until then, a
 * coroutine keeps the camera at its starting offset from playerParent.
 */
using UnityEngine;
using System;
using System.Collections;

public class EndAnim : MonoBehaviour
{
    public AnimationCurve turnCurve;
    public AnimationCurve centerTurnCurve;
    public AnimationCurve quanScaleCurve;
    public AnimationCurve alphCurve;

    public float turnY;

    public Target[] targets;
    [Serializable]
    public class Target
    {
        public Transform transf;
        public float playerMoveSpeed;
        public Vector3 startPos;
        /// <summary>
        /// -1 means the turn has not started; after that, it counts seconds since the target
        /// crossed turnY.
        /// </summary>
        [NonSerialized]
        public float timeCount4Turn;
        /// <summary>
        /// 0 while moving and 1 once the target reaches y 0; it is an int so LateUpdate can
        /// multiply the values into one all-done flag.
        /// </summary>
        [NonSerialized]
        public int finish = 0;
    }

    public float timeCount;

    public ParticleSystem[] psList;

    public Transform center;
    public Animator quanAnim;
    public SpriteRenderer quanSR;

    public float startPlayCenter = 3.2f;
    public float startPlayTurnCenter;

    public float endTime;
    public Transform playerParent;

    public bool waitPsStop;

    public StageManager stageManager;

    //循环同步相机
    public Transform m_Camera;
    public Vector3 cameraOffset;
    bool playCenterShowAnim;
    Coroutine coroutine;
    bool task;

    public GameObject body;
    private void Awake()
    {
        foreach (var t in targets)
        {
            // Start positions are captured once, so each StartPlay can put the targets back.
            t.startPos = t.transf.localPosition;
        }
    }

    [ContextMenu("StartPlay")]
    public void StartPlay()
    {
        task = true;
        foreach (var t in targets)
        {
            t.timeCount4Turn = -1;
            t.transf.localPosition = t.startPos;
            t.finish = 0;
            t.transf.gameObject.SetActive(true);
        }
        body.SetActive(true);

        center.rotation = Quaternion.Euler(0, 0, 0);
        foreach (var p in psList)
        {
            p.Stop();
        }
        timeCount = 0;
        center.gameObject.SetActive(true);

        waitPsStop = false;


        if (!m_Camera)
        {
            m_Camera = Camera.main.transform;
        }

        // The offset is taken at start, so following playerParent doesn't make the camera jump.
        cameraOffset = m_Camera.position - playerParent.position;

        playCenterShowAnim = false;
        quanAnim.gameObject.SetActive(false);
        quanSR.sprite = null;
        coroutine = StartCoroutine(EndOfFrameTask());
    }

    private void OnDestroy()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
    }

    private void LateUpdate()
    {
        // While the stage manager is disabled, time stops advancing and the whole sequence pauses.
        if (stageManager != null)
        {
            if(!stageManager.enabled)
            {
                return;
            }
        }

        var dt = Time.deltaTime;
        timeCount += dt;

        //放大
        float scale = quanScaleCurve.Evaluate(timeCount - startPlayTurnCenter);
        center.localScale = new Vector3(scale, scale, 1);

        //浅
        float alpha = alphCurve.Evaluate(timeCount - startPlayTurnCenter);
        quanSR.color = new Color(1, 1, 1, alpha);

        if (!waitPsStop)
        {
            int finish = 1;

            // From 0.1 s before endTime on, the rotation is no longer updated, and the center
            // keeps its last angle.
            if (endTime - timeCount > 0.1f)
            {
                float angle = centerTurnCurve.Evaluate(timeCount - startPlayTurnCenter);

                center.rotation = Quaternion.Euler(0, 0, angle);
            }

            // playCenterShowAnim makes the ring animation start only once, on the first frame past
            // startPlayCenter.
            if (!playCenterShowAnim && timeCount > startPlayCenter)
            {
                playCenterShowAnim = true;

                quanAnim.Play("EndAnin_quan", -1, 0.01f);

                quanAnim.gameObject.SetActive(true);
            }

            foreach (var t in targets)
            {
                if (t.finish == 0)
                {
                    var targetPos = t.transf.localPosition;
                    targetPos.y += dt * t.playerMoveSpeed;
                    // Targets start below y 0 and rise; a target reaching 0 snaps to the origin
                    // and is hidden.
                    if (targetPos.y >= 0)
                    {
                        t.finish = 1;
                        targetPos = Vector3.zero;
                        t.transf.gameObject.SetActive(false);
                    }
                    else if (targetPos.y > turnY)
                    {
                        if (t.timeCount4Turn < 0) //初始化倒数
                        {
                            // Seeds the turn timer with the overshoot past turnY in seconds; for
                            // example, y -0.9 with turnY -1 and speed 2 gives 0.05.
                            t.timeCount4Turn = (targetPos.y - turnY) / t.playerMoveSpeed;
                            dt = 0;
                        }
                        else
                        {
                            t.timeCount4Turn += dt;
                            //倒计时比例
                            float rate = t.timeCount4Turn / (-turnY / t.playerMoveSpeed);
                            targetPos.x = Mathf.Lerp(t.startPos.x, 0, turnCurve.Evaluate(rate));//曲线
                        }
                    }

                    t.transf.localPosition = targetPos;

                    finish *= t.finish;
                }
            }

            // finish stays 1 only if every target that was still moving this frame has now
            // finished.
            if (finish == 1 && timeCount > endTime)
            {
                foreach (var p in psList)
                {
                    var mainModule = p.main;
                    // The finale particles play at 0.3 speed.
                    mainModule.simulationSpeed = 0.3f;
                    p.Play();
                }
                body.SetActive(false);

                waitPsStop = true;
                
                if (stageManager != null)
                {
                    stageManager.stageController.transform.GetChild(0).gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // Waits frame by frame until no particle system is playing. Clearing task then ends
            // the camera coroutine after its next end-of-frame move.
            foreach (var p in psList)
            {
                if (p.isPlaying)
                {
                    return;
                }
            }
            gameObject.SetActive(false);

            if(stageManager)
            stageManager.OnEndAnimPlayEnd();
            task = false;
        }
    }

    IEnumerator EndOfFrameTask()
    {
        // Moves the camera at the end of each frame, after LateUpdate has moved the targets, for
        // as long as task is true.
        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        while(task)
        {
            yield return wait;
            m_Camera.position = playerParent.position + cameraOffset;
        }
    }
}
