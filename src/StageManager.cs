/*
 * Runs one music-timed stage: it keeps a song clock, clipTimeCount, hands each frame's time to the
 * StageController covering that moment, and drives audio, progress, palette changes, death, revive
 * and restart. Awake reads the stage ID and creates or rebinds the shared start marker, end
 * animation and colour animation. Initialize spawns skins and sets the clip but leaves the
 * component disabled until StartPlay enables Update. Update waits delayTime, starts the audio
 * lined up with the clock, then advances the clock and steps controllers through UpdateController.
 * On death the facade is told whether CanRevive holds, and Revive rewinds the clock to the latest
 * passed revive point.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class StageManager : MonoBehaviour
{
    /// <summary>
    /// Static, so the start marker, end animation and colour animation outlive one manager and are
    /// reused by the next stage instead of being created again.
    /// </summary>
    static private Transform startButton = null;
    /// <summary>
    /// Set in Awake to the manager that woke most recently.
    /// </summary>
    static public StageManager Instance = null;
    static public EndAnim endAnim = null;
    public bool auto;
    [HideInInspector]
    public AudioSource audioSource;
    public StageController[] controllers;
    public float delayTime;
    public float offsetTime;
    public float startMoveTime;
    /// <summary>
    /// Song length plus offsetTime, set in Initialize; the divisor in stageProgressValue.
    /// </summary>
    private float clipLengh;
    [SerializeField]
    private float clipTimeCount;
    /// <summary>
    /// False during the start delay; Update starts the audio when it turns true, and input reaches
    /// the controller only after that.
    /// </summary>
    private bool moving = false;
    public bool isFinish { get; private set; }
    /// <summary>
    /// 当前控制器序列号
    /// </summary>
    public int nowControllerIndex;
    /// <summary>
    /// 等待结束动画播放中
    /// </summary>
    public bool waitEndAnim = false;
    public int reviveCount = 0;
    public int stageID { get; private set; }
    public StageController stageController { get; private set; }
    private Camera mainCamera;

    [System.Serializable]
    public struct StageColorIndexAndTime
    {
        public int index;
        public float time;
    }
    /// <summary>
    /// The default list holds one entry, index 0 at time 0.
    /// </summary>
    public StageColorIndexAndTime[] stageColorList = new StageColorIndexAndTime[]
    {
        new StageColorIndexAndTime()
            {
                index = 0,
                time = 0,
            }
    };

    public static StageColorConfig stageColorConfig;
    public static SpriteRenderer backgroundlight;
    private static ColorTransitionAnim colorTransitionAnim;
    /// <summary>
    /// Both indices point into stageColorConfig.dataList.
    /// </summary>
    public int nextStageColorIndex;
    public int nowStageColorIndex;
    public int score;
    public int combo;

    public int topScore;
    /// <summary>
    /// Crowns picked up since the last ClearTmpCrown; Revive subtracts them from crown, so crowns
    /// gained after the checkpoint are taken back.
    /// </summary>
    private int tmpCrown = 0;
    public int crown;
    public int diamond;

    /// <summary>
    /// Both tables hold four entries at matching positions.
    /// </summary>
    public static readonly int[] targetDiamond = new int[] { 5, 10, 15, 20 };
    public static readonly int[] rewardDiamond = new int[] { 10, 20, 30, 40 };
    public int finalRewardDiamond;
    public List<int> rewardDiamondIndex;

    /// <summary>
    /// Enabling the component is what lets Update run, since Initialize leaves it disabled.
    /// </summary>
    public void StartPlay()
    {
        enabled = true;
        //关闭点击开始的提示
        if (startButton != null)
        {
            startButton.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 从游戏场景返回主菜单
    /// </summary>
    public void OnStage2Menu()
    {
        colorTransitionAnim.gameObject.SetActive(false);
        //关闭开始按钮
        if (startButton != null)
        {
            startButton.gameObject.SetActive(false);
        }
        //隐藏线的实例
        GameObject[] clearGO = GameObject.FindGameObjectsWithTag("Stage"); foreach (GameObject go in clearGO) { go.SetActive(false); }

        //返回主菜单
        string eventName = "Show_201";
        // The analytics event carries the facade's user info under the key u.
        Dictionary<string, string> page = new Dictionary<string, string>();
        page.Add("u", Facade.Instance.GetUserInfo);
        PushEventButton.PushEvent(eventName, page);
    }

    private void Awake()
    {
        Instance = this;
        isFinish = false;
        // The stage ID is the part of the scene name after the first underscore, e.g. a scene
        // named Stage_12 gives 12; a name without an underscore or with a non-numeric part makes
        // int.Parse throw.
        stageID = int.Parse(SceneManager.GetActiveScene().name.Split('_')[1]);
        reviveCount = 0;
        mainCamera = Camera.main;
        // Without a facade, the rest of setup, including controller initialisation, is skipped.
        if (Facade.Instance == null) return;
        foreach (StageController sc in controllers)
        {
            sc.Initialize();
        }

        #region 玩法变色相关
        // Created once and parented to the main camera; each later manager only rebinds its
        // callback to its own ChangeStageColor.
        if (colorTransitionAnim == null)
        {
            //实例化变色动画
            colorTransitionAnim = Instantiate(Facade.Instance.ResourcesLoad<ColorTransitionAnim>("pfb_ColorTransitionAnim"), mainCamera.transform, false);
        }
        colorTransitionAnim.changeColorAction = ChangeStageColor;
        #endregion

        // The start marker is used only when the current controller is a BreakLineStageController;
        // it is created once, kept across scene loads and reactivated for later stages.
        if (controllers[nowControllerIndex] is BreakLineStageController)
        {
            //实例化开始道具
            if (startButton == null)
            {
                startButton = Instantiate(Facade.Instance.ResourcesLoad<Transform>("pfb_lineStartPoint"));
                DontDestroyOnLoad(startButton.gameObject);
            }
            else
            {
                startButton.gameObject.SetActive(true);
            }
        }
        // Both indices start equal, so the call in Start applies that palette directly.
        nextStageColorIndex = nowStageColorIndex = Facade.Instance.GetSceneStartColor(stageID);

        // The end animation is created once and kept across scene loads, then rebound to this
        // manager and hidden until PlayEndAnim.
        if (endAnim == null)
        {
            endAnim = Instantiate(Facade.Instance.ResourcesLoad<EndAnim>("pfb_EndAnim"));

            DontDestroyOnLoad(endAnim.gameObject);
        }
        endAnim.stageManager = this;
        endAnim.gameObject.SetActive(false);
    }
    void Start()
    {
        // With f = 1 the lerp yields the target palette exactly.
        ChangeStageColor(nowStageColorIndex, nextStageColorIndex, 1f);
    }
    //播放完马桶动画
    public void OnEndAnimPlayEnd()
    {
        //进度条走到尽头
        clipTimeCount = clipLengh + 100;
        isFinish = true;
        stageController.OnStageFinish();
        Facade.Instance.ShowGameOverPanel();
        stageController.skinGO.SetActive(false);
        enabled = false;
        // Clearing the controller stops UpdateController and input forwarding, which both check
        // for null.
        stageController = null;
    }
    //播放马桶动画
    public void PlayEndAnim(Vector3 position)
    {
        // Placed 15 units above the given point; while waitEndAnim is set, Update moves the player
        // with endAnim.playerParent instead of updating the controller.
        endAnim.transform.position = position + Vector3.up * 15;
        endAnim.gameObject.SetActive(true);
        endAnim.StartPlay();
        waitEndAnim = true;
    }

    //关卡内变色
    public void Update2NextStageColor()
    {
        // Stages below 15 draw palettes 0 to 4, later stages 5 up to the last config entry; the
        // loop repeats until the draw differs from the current palette, so each range must hold at
        // least two indices.
        if (stageID < 15)
        {
            do
            {
                nextStageColorIndex = Random.Range(0, 5);
            } while (nextStageColorIndex == nowStageColorIndex);

            Facade.Instance.SetNowBGColor();
            // PlayAnim receives both indices before nowStageColorIndex is overwritten.
            colorTransitionAnim.PlayAnim(nowStageColorIndex, nextStageColorIndex);
            nowStageColorIndex = nextStageColorIndex;
        }
        else
        {
            do
            {
                nextStageColorIndex = Random.Range(5, stageColorConfig.dataList.Count);
            } while (nextStageColorIndex == nowStageColorIndex);

            Facade.Instance.SetNowBGColor();
            colorTransitionAnim.PlayAnim(nowStageColorIndex, nextStageColorIndex);
            nowStageColorIndex = nextStageColorIndex;
        }
        Facade.Instance.SetNowBGColor();
    }

    /// <summary>
    /// Blends each of the four colours of two config entries by f (0 gives start, 1 gives target,
    /// 0.5 halfway), applies background and light directly and passes the blend only to
    /// BreakLineStageController instances. stageColorConfig and backgroundlight are static and read
    /// without a null check, so they must be assigned before the first call.
    /// </summary>
    public void ChangeStageColor(int startIndex, int targetIndex, float f)
    {
        StageColorConfig.Data start = stageColorConfig.dataList[startIndex];
        StageColorConfig.Data target = stageColorConfig.dataList[targetIndex];
        StageColorConfig.Data data = new StageColorConfig.Data()
        {
            background = Color.Lerp(start.background, target.background, f),
            light = Color.Lerp(start.light, target.light, f),
            lineComboPointColor = Color.Lerp(start.lineComboPointColor, target.lineComboPointColor, f),
            lineNormalPointColor = Color.Lerp(start.lineNormalPointColor, target.lineNormalPointColor, f),
        };
        mainCamera.backgroundColor = data.background;
        backgroundlight.color = data.light;
        foreach (StageController sc in controllers)
        {
            if (sc is BreakLineStageController)
            {
                sc.OnStageColorChange(data);
            }
        }
    }

    /// <summary>
    /// Each controller gets its own skin instance. offsetTime grows by delayTime on each call, e.g.
    /// offsetTime 1 and delayTime 0.5 give 1.5 and a clipLengh of clip length plus 1.5.
    /// </summary>
    public void Initialize(GameObject skinPfb, AudioClip clip)
    {
        startMoveTime = -1;
        score = 0;
        Facade.Instance.UpdateStageCombo(0);
        clipTimeCount = 0;
        diamond = 0;
        offsetTime += delayTime;
        foreach (StageController sc in controllers)//实例化玩家模型
        {
            sc.skinGO = Instantiate(skinPfb, sc.transform, false);
        }
        Active(controllers[nowControllerIndex]);

        if (controllers[nowControllerIndex] is BreakLineStageController)
        {
            // startButton exists here because Awake creates it under the same condition.
            startButton.position = controllers[nowControllerIndex].position;
        }
        audioSource = GetComponent<AudioSource>();
        audioSource.clip = clip;
        moving = false;
        clipLengh = audioSource.clip.length + offsetTime;
        enabled = false;
        Facade.Instance.UpdateStagePlayerPanel();
    }

    void Update()
    {
        float deltaTime = Time.deltaTime;
        if (!moving)
        {
            // startMoveTime is set on the first enabled frame after a reset to -1, so the delay
            // counts from that frame.
            if (startMoveTime < 0) startMoveTime = Time.time + delayTime;
            if (Time.time > startMoveTime)
            {
                //消除延迟
                deltaTime = Time.time - startMoveTime;
                moving = true;
                // If the clock plus that overshoot is still inside offsetTime, the song starts
                // after the remaining offset; otherwise it starts part-way in. E.g. offsetTime 2,
                // clock 0, overshoot 0.1 gives PlayDelayed(1.9); after a revive with the clock at
                // 10 it gives audio time 8.1.
                if (offsetTime - (clipTimeCount + deltaTime) > 0)
                {
                    audioSource.time = 0;
                    audioSource.volume = 1;
                    audioSource.PlayDelayed(offsetTime - (clipTimeCount + deltaTime));
                }
                else
                {
                    audioSource.time = -(offsetTime - (clipTimeCount + deltaTime));
                    audioSource.volume = 1;
                    audioSource.Play();
                }
            }
        }
        else
        {
            clipTimeCount += deltaTime;
            // Progress is sent as a whole percentage, e.g. clock 30 of clipLengh 60 gives 50.
            Facade.Instance.UpdateStagePanelProgress((int)(stageProgressValue * 100));
            if (waitEndAnim)//临时方案马桶与跑下去动作合并
            {
                stageController.transform.position = endAnim.playerParent.position;
            }
            else
            {
                UpdateController(deltaTime);
            }
        }
    }

    private void UpdateController(float deltaTime)
    {
        // Null after death or finish, so nothing advances until Active sets a controller again.
        if (stageController == null) return;

        //下个控制器生效
        if (nowControllerIndex + 1 != controllers.Length && controllers[nowControllerIndex + 1].startTimePoint < clipTimeCount)
        {
            bool result = false;
            // forthTime is the part of the frame before the boundary, e.g. deltaTime 0.05, clock
            // 10.03 and next start 10.0 give 0.02.
            float forthTime = deltaTime - (clipTimeCount - controllers[nowControllerIndex + 1].startTimePoint);
            if (stageController.transition)
            {
                stageController.OnTransition(deltaTime, clipTimeCount);
            }
            else
            {
                // The current controller advances only up to the boundary, while OnTransition
                // above receives the whole frame.
                result = stageController.OnUpdate(forthTime, clipTimeCount, auto);
            }
            stageController.UpdateRevivePoint();
            //结果为true执行死亡
            if (result)
            {
                //改为复活机制
                Facade.Instance.OnPlayerDie(controllers[nowControllerIndex], CanRevive);
                // The facade receives the controller that failed and the CanRevive value at this
                // moment.
                stageController = null;
                enabled = false;
            }
            else
            {
                stageController.OnStageFinish();
                // The index advances inside the call, then the rest of the frame (0.03 in the
                // example above) goes to the new controller; the recursion lets one long frame
                // cross several boundaries.
                Active(controllers[nowControllerIndex += 1]);
                UpdateController(deltaTime - forthTime);
            }
        }
        else
        {
            //按旧的控制器走
            bool result = false;
            if (stageController.transition)
            {
                stageController.OnTransition(deltaTime, clipTimeCount);
            }
            else
            {
                result = stageController.OnUpdate(deltaTime, clipTimeCount, auto);
                // In this branch the revive point is updated only outside transitions, unlike the
                // boundary branch above.
                stageController.UpdateRevivePoint();
            }
            
            //结果为true执行死亡
            if (result)
            {
                //改为复活机制
                Facade.Instance.OnPlayerDie(controllers[nowControllerIndex], CanRevive);
                stageController = null;
                enabled = false;
            }
        }
    }

    /// <summary>
    /// True once the clock reaches the first revive point of the first controller that has any;
    /// false before that or when no controller has revive points.
    /// </summary>
    public bool CanRevive
    {
        get
        {
            int firstReviveControllerIndex = -1;
            for (int i = 0; i != controllers.Length; i++)
            {
                if (controllers[i].reviveTimePoints.Length > 0)
                {
                    firstReviveControllerIndex = i;
                    break;
                }
            }
            if (firstReviveControllerIndex != -1)
            {
                if (clipTimeCount >= controllers[firstReviveControllerIndex].reviveTimePoints[0])
                {
                    return true;
                }
            }
            return false;
        }
    }
    /// <summary>
    /// Scans controllers from last to first and each one's revive points from last to first,
    /// stopping at the latest point strictly before the clock; that controller is reset to point j,
    /// later controllers that had started are reset with -1, and the clock jumps to the point. E.g.
    /// points at 10 and 20 with the clock at 25 rewind to 20.
    /// </summary>
    public void Revive()
    {
        reviveCount++;
        Facade.Instance.UpdateStageCombo(0);
        //定位到最近的检查点
        moving = false;
        // Resetting moving and startMoveTime makes Update rerun the start delay and restart the
        // audio at the rewound clock.
        startMoveTime = -1;
        nowControllerIndex = -1;
        float newReviveTimePoint = 0;

        //回滚的皇冠减去
        crown -= tmpCrown;
        tmpCrown = 0;

        for (int i = controllers.Length - 1; i != -1; i--)
        {
            for (int j = controllers[i].reviveTimePoints.Length - 1; j != -1; j--)
            {
                if (clipTimeCount > controllers[i].reviveTimePoints[j])
                {
                    controllers[i].OnRevive(j);
                    nowControllerIndex = i;
                    newReviveTimePoint = controllers[i].reviveTimePoints[j];
                    break;
                }
            }
            if (nowControllerIndex == i)
            {
                for (int k = i + 1; k != controllers.Length; k++)
                {
                    if (clipTimeCount > controllers[k].startTimePoint)
                    {
                        controllers[k].OnRevive(-1);
                    }
                }
                break;
            }
        }
        clipTimeCount = newReviveTimePoint;
        audioSource.Stop();
        Active(controllers[nowControllerIndex]);
        Facade.Instance.UpdateStagePanelProgress((int)(stageProgressValue * 100));
    }
    /// <summary>
    /// Resets controllers from the current index down to 0 with OnRevive(-1), zeroes clock, crowns,
    /// diamonds and revive count, shows a score of 0, then reactivates controller 0 and shows the
    /// start marker for a line controller.
    /// </summary>
    public void RestartStage()
    {
        isFinish = false;
        Facade.Instance.UpdateStageCombo(0);
        moving = false;
        reviveCount = 0;
        startMoveTime = -1;
        clipTimeCount = 0;

        tmpCrown = 0;
        crown = 0;

        audioSource.Stop();
        for (int i = nowControllerIndex; i != -1; i--)
        {
            controllers[i].OnRevive(-1);
        }
        diamond = 0;
        Facade.Instance.UpdateStagePanelScore(0);
        nowControllerIndex = 0;
        Active(controllers[nowControllerIndex]);

        if (controllers[nowControllerIndex] is BreakLineStageController)
        {
            if (startButton != null)
            {
                startButton.position = controllers[nowControllerIndex].position;
            }
            if (startButton != null)
            {
                startButton.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 清除所有本地存档数据
    /// </summary>
    [ContextMenu("DeleteAllSaveData")]
    public void DeleteAllSaveData()
    {
        // Removes every PlayerPrefs key of the application; the ContextMenu attribute exposes it
        // in the editor's component menu.
        PlayerPrefs.DeleteAll();
    }

    private void OnDisable()
    {
        if (Facade.Instance)
        {
            Facade.Instance.SetStagePlayerListenerPanel(false);
        }
    }

    /// <summary>
    /// Enabling and disabling the component toggles the facade's listener panel with it, and
    /// enabling also clears waitEndAnim.
    /// </summary>
    private void OnEnable()
    {
        waitEndAnim = false;
        if (Facade.Instance)
        {
            Facade.Instance.SetStagePlayerListenerPanel(true);
        }
    }

    /// <summary>
    /// Reads the active controller, which is null after death or finish.
    /// </summary>
    public bool stageTransitionFinish { get { return !stageController.transition; } }
    public float stageProgressValue
    {
        get
        {
            float progress = clipTimeCount / clipLengh;
            // Clamped to 1, so the progress bar stays full once the clock passes clipLengh.
            return progress > 1 ? 1 : progress;
        }
    }

    /// <summary>
    /// Time of the last accepted input.
    /// </summary>
    private float finalInput = 0;
    public void HandleInput()
    {
        // Presses within 0.04 s of the last accepted one are dropped, and accepted ones reach the
        // controller only once moving.
        if (Time.time - finalInput > 0.04f)
        {
            finalInput = Time.time;
            if (stageController != null && moving)
            {
                stageController.HandleInput();
            }
        }
    }
    public void HandleInputEnd()
    {
        if (stageController != null && moving)
        {
            stageController.HandleInputEnd();
        }
    }

    /// <summary>
    /// The controller is given this manager before OnActive, which receives the current clock.
    /// </summary>
    public void Active(StageController sc)
    {
        stageController = sc;
        stageController.stageManager = this;
        stageController.OnActive(clipTimeCount);
        stageController.UpdateCamera();
    }
    public void StartTransition()
    {
        // Makes UpdateController call OnTransition instead of OnUpdate.
        stageController.transition = true;
        Facade.Instance.ShowStageTransitionPanel();
    }

    public void GetCrown()
    {
        crown++;
        tmpCrown++;
    }
    public void ClearTmpCrown()
    {
        tmpCrown = 0;
    }

    public void Pasue()
    {
        enabled = false;
        // Audio is paused only once the clock has advanced past 0.
        if (clipTimeCount > 0) audioSource.Pause();
        // Before movement starts, its wait starts again on resume.
        if (!moving) startMoveTime = -1;
    }
    public void Continue()
    {
        // With the clock at 0 and a positive offset neither call runs, and Update starts the audio
        // when movement begins.
        enabled = true;
        // Inside the audio offset the playback was delayed, so only the rest of the delay is kept.
        if (clipTimeCount >= offsetTime) audioSource.Play();
        else if (clipTimeCount > 0) audioSource.PlayDelayed(offsetTime - clipTimeCount);
    }
}
