/*
 * Base class for one stage, with abstract input, update and camera hooks plus shared transition,
 * revive and score bookkeeping. Setting transition restarts timeCount4Transition, which
 * OnTransition then accumulates. Points from ScoreUp collect in tmpScore until a revive point is
 * passed, and OnRevive subtracts them from the panel score while restoring crowns, tabs and the
 * skin. Initialize links crowns and diamonds to this controller and disables the crowns until
 * OnActive enables them.
 */
using UnityEngine;
//管理单蛇、音乐的舞台
public abstract class StageController : MonoBehaviour
{
    /// <summary>
    /// 处理输入
    /// </summary>
    public abstract void HandleInput();

    /// <summary>
    /// 逻辑更新函数
    /// </summary>
    public abstract bool OnUpdate(float deltaTime, float clipTime = 0, bool auto = false);

    public abstract Vector2 recordPosition { get; }

    public abstract void UpdateCamera();

    /// <summary>
    /// Clip times at which auto play taps, consumed in order through inputIndex, which OnRevive
    /// resets to 0.
    /// </summary>
    public float[] inputTimePoints;
    public float startTimePoint;        //一段音乐中，本次关卡开始的时间点
    public bool finalController = false;

    [HideInInspector]
    public StageManager stageManager;

    protected int inputIndex;
       
    /// <summary>
    /// Seconds since transition was last assigned.
    /// </summary>
    protected float timeCount4Transition;
    [SerializeField] bool m_Transition;
    /// <summary>
    /// Assigning either value restarts the transition timer.
    /// </summary>
    public bool transition       //是否对摄像机过渡
    {
        get 
        {
            return m_Transition;
        }
        set
        {
            m_Transition = value;
            timeCount4Transition = 0f;
        }
    }

    protected const float delayEndAnimTime = 2f;
    [SerializeField] protected bool endAnimIsPlaying;

    public GameObject[] tabArray;
    public Vector2 position;

    public Crown[] crowns;
    public Diamond[] diamonds;
    /// <summary>
    /// First crown that OnRevive restores; crowns before this index keep their current state.
    /// </summary>
    public int crownStartIndex;

    /// <summary>
    /// UpdateRevivePoint checks these one after another, so they are expected in ascending y order.
    /// </summary>
    public Vector2[] revivePosition;
    public float[] reviveTimePoints;

    [HideInInspector]
    public GameObject skinGO;

    /// <summary>
    /// Points scored since the last revive point was reached or since the last revive.
    /// </summary>
    [SerializeField] protected int tmpScore;

    protected int targetReviveIndex;
    public virtual void OnActive(float clipTimeCount)
    {
        if (crowns != null)
        {
            foreach (var item in crowns)
            {
                item.enabled = true;
            }
        }
        endAnimIsPlaying = false;
        if (skinGO != null)
        {
            if (!skinGO.activeSelf)
            {
                skinGO.SetActive(true);
            }
        }
    }

    public virtual void OnStageColorChange(StageColorConfig.Data data)
    {

    }

    public virtual void HandleInputEnd()
    {

    }

    public virtual void OnTransition(float deltaTime, float clipTime)
    {
        timeCount4Transition += deltaTime;
    }

    public virtual void OnRevive(int index)
    {
        transition = false;
        // skinGO must be assigned here.
        skinGO.SetActive(true);

        if (tabArray != null)
        {
            foreach (var item in tabArray)
            {
                if (!item.activeSelf)
                {
                    item.SetActive(true);
                }
            }
        }

        // Removes the points scored since the last revive point: a score of 120 with tmpScore 30
        // shows 90.
        Facade.Instance.UpdateStagePanelScore(stageManager.score - tmpScore);
        if (index == -1)
        {
            targetReviveIndex = 0;      //目标复活点
            crownStartIndex = 0;        //瓦爪有分数的起始位置
            if (crowns != null)
            {
                foreach (var item in crowns)        //显示瓦爪
                {
                    if (!item.gameObject.activeSelf)
                    {
                        item.gameObject.SetActive(true);
                    }
                    item.Change(true);
                }
            }
        }
        else
        {
            targetReviveIndex = index;
            // Restored crowns keep their score only while fewer than two revives have been used.
            bool isEnoughScore = stageManager.reviveCount < 2;
            if (crowns != null)
            {
                for (int i = crownStartIndex; i != crowns.Length; i++)
                {
                    if (!crowns[i].gameObject.activeSelf)
                    {
                        crowns[i].gameObject.SetActive(true);
                        
                    }
                    crowns[i].Change(isEnoughScore);
                }
            }
        }



        inputIndex = 0;
        tmpScore = 0;
    }
    public virtual void OnStageFinish()
    {
        transition = false;
        // Unlike the other methods, this one requires crowns to be non-null.
        foreach (var item in crowns)
        {
            item.enabled = false;
        }
        Facade.Instance.OnStageTransitionFinish();
    }

    public virtual void UpdateRevivePoint()
    {
        // Once targetReviveIndex reaches the array length, no later revive point is checked.
        if (targetReviveIndex != revivePosition.Length)
        {
            if (transform.position.y >= revivePosition[targetReviveIndex].y)
            {
                targetReviveIndex++;
                // Passing a revive point banks the points scored so far: tmpScore resets, so a
                // later revive no longer subtracts them.
                tmpScore = 0;
                stageManager.ClearTmpCrown();
                if (crowns != null)
                {
                    crownStartIndex = 0;
                    // crownStartIndex becomes one past the highest index of a crown already hidden,
                    // or 0 when none is.
                    for (int i = crowns.Length - 1; i != -1; i--)
                    {
                        if (!crowns[i].gameObject.activeSelf)
                        {
                            crownStartIndex = i + 1;
                            break;
                        }
                    }
                }
            }
        }
    }
    public void ScoreUp(int value, Vector2 showPosition,Quaternion rotation,ScoreHintType type)
    {
        Facade.Instance.GetScore(value, showPosition, rotation,type);
        // Kept so that OnRevive can take these points back off the panel score.
        tmpScore += value;
    }

    public virtual void Initialize()
    {
        if (crowns != null)
        {
            foreach (var item in crowns)
            {
                // Each crown is disabled until OnActive enables it.
                item.sc = this;
                item.enabled = false;
            }
        }

        if (diamonds != null)
        {
            foreach (var item in diamonds)
            {
                item.sc = this;
            }
        }
    }
}
