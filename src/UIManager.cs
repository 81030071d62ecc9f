/*
 * Central point of the game's UI. PreInit creates the loading panel, and Init creates every other
 * panel from prefabs loaded through Facade, keeps most of them across scene loads and moves each
 * to the end of the sibling order as it is created. The remaining methods forward show, hide and
 * counter updates to those panels, and counter updates write the same value into several panels so
 * their numbers agree. Nearly every member reads fields that hold instances only after Init, so
 * Init must run before them. Several effect prefabs are parented under Camera.main instead of
 * being marked DontDestroyOnLoad.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Set in Init to the child named Root, or null if there is none.
    /// </summary>
    private Transform root;

    //StagePanel
    public GameOverPanel gameOverPanel;
    /// <summary>
    /// The public panel references here are reassigned in Init from the created prefabs, so any
    /// value set in the Inspector is replaced.
    /// </summary>
    public GameObject stagePlayerListenerPanel;
    /// <summary>
    /// Created by PreInit, not Init.
    /// </summary>
    public GameObject LoadPanel;
    /// <summary>
    /// Created in Init and activated again by ResetPanelOnStage2MenuScene.
    /// </summary>
    public GameObject LoadMusicPanel;
    //PlayerItemPanel
    [SerializeField] public PlayerItemPanel playerItemPanel;

    public StagePlayerPanel stagePlayerPanel;
    public StageTransitionAnim stageTransitionAnimPanel;
    public PausePanel pausePanel;
    public RevivePanel revivePanel;
    /// <summary>
    /// After Init this points at the ContinueWherePlayerInputPanel child of stagePanelRoot, and
    /// ResetPanelOnRevive activates it.
    /// </summary>
    [SerializeField]
    public GameObject continueWherePlayerInputPanel;
    public StartByWaitPlayerInputPanel startByWaitPlayerInputPanel;

    //StagePanelRoot
    public GameObject stagePanelRoot;
    public StageMenuPanel stageMenuPanel;
    public GameObject welcomeBackPanel;
    [SerializeField]
    StorePanel storePanel;
    [SerializeField]
    public CongratulationPanel congratulationPanel;
    [SerializeField]
    DoubleRewardPanel doubleRewardPanel;
    [SerializeField]
    UnlockStagePanel unlockStagePanel;
    [SerializeField]
    public BuyPlayerItemManger BuyPlayerItem;
    [SerializeField]
    public GameObject UIFlower;//玩家解锁第2关界面动画
    [SerializeField]
    public GameObject Stars;//闪星
    [SerializeField]
    public GameObject StarsRain;
    [SerializeField]
    public GameObject Dotlines;
    [SerializeField]
    public GameObject baoxiang;
    [SerializeField]
    public GameObject PlayerSkin1;
    [SerializeField]
    public GameObject PlayerSkin2;
    [SerializeField]
    public MessagePanel messagePanel;
    /// <summary>
    /// Created in Init with its Canvas disabled.
    /// </summary>
    [SerializeField]
    public Canvas allRaycastBlockCanvas;
    /// <summary>
    /// Holds heart4Deduct, the element that GetEnergyDeductNode animates.
    /// </summary>
    [SerializeField]
    public AnimElementPanel animElementPanel;
    /// <summary>
    /// These read world positions from BuyPlayerItem's anchor transforms on each call, so they need
    /// Init to have created BuyPlayerItem.
    /// </summary>
    public UnityEngine.Vector3 GetBuyPanelFreeDiamondPos
    {
        get { return BuyPlayerItem.freeDiamondPos.position; }
    }
    public UnityEngine.Vector3 GetBuyPanelFreeEnergyPos
    {
        get { return BuyPlayerItem.freeEnergyPos.position; }
    }
    public UnityEngine.Vector3 GetBuyPanelFreeRevivePos
    {
        get { return BuyPlayerItem.freeRevivePos.position; }
    }
    #region MessageCanvas
    /// <summary>
    /// toast takes precedence: when it is true the text goes to ShowToast and showCloseButton is
    /// not used.
    /// </summary>
    public void ShowMessageCanvas(string text, bool showCloseButton, bool toast)
    {
        if (toast)
        {
            messagePanel.ShowToast(text);
        }
        else { messagePanel.Show(text, showCloseButton); }
    }
    /// <summary>
    /// Deactivates the message panel's GameObject directly rather than calling a method on
    /// MessagePanel.
    /// </summary>
    public void HideMessageCanvas()
    {
        messagePanel.gameObject.SetActive(false);
    }
    #endregion
    #region PlayerItemPanel
    /// <summary>
    /// These pass-through accessors read playerItemPanel on every call, so they follow the instance
    /// created in Init.
    /// </summary>
    public Vector3 playerItemPanelDiamondPos
    {
        get { return playerItemPanel.diamondTextPosition; }
    } 
    public Transform playerItemPanelDiamondImageTransf
    {
        get { return playerItemPanel.diamondImageTransf; }
    }
    public Transform playerItemPanelReviveTrans
    {
        get { return playerItemPanel.reviveTransf; }
    }
    public Transform playerItemPanelEnergyTransf
    {
        get { return playerItemPanel.energyTransf; }
    }
    /// <summary>
    /// Subscribes revivePanel.ContinuePlay to the buy panel's close event before pausing the revive
    /// countdown, so closing the purchase view resumes the countdown. The handler is added with +=.
    /// </summary>
    public void ShowBuyEnergyPanelAndStopRevivePanelTimeCount()
    {
        BuyPlayerItem.onCloseAction += revivePanel.ContinuePlay;
        revivePanel.Pause();
        BuyPlayerItem.ShowBuyEnergyPanel();
    }
    /// <summary>
    /// Uses the same pause-and-resume wiring as the energy variant, but opens the revive purchase
    /// view instead.
    /// </summary>
    public void ShowBuyRevivePanelAndStopRevivePanelTimeCount()
    {
        BuyPlayerItem.onCloseAction += revivePanel.ContinuePlay;
        revivePanel.Pause();
        BuyPlayerItem.ShowBuyRevivePanel();
    }
    /// <summary>
    /// Unlike the revive-flow variants, these three leave revivePanel alone and instead show the
    /// item panel with its crown item hidden.
    /// </summary>
    public void ShowBuyEnergyPanel()
    {
        BuyPlayerItem.ShowBuyEnergyPanel();
        ShowPlayerItemPanelAndHideCrownItem();
    }
    public void ShowBuyRevivePanel()
    {
        BuyPlayerItem.ShowBuyRevivePanel();
        ShowPlayerItemPanelAndHideCrownItem();
    }
    public void ShowBuyDiamondPanel()
    {
        BuyPlayerItem.ShowBuyDiamondPanel();
        ShowPlayerItemPanelAndHideCrownItem();
    }
    /// <summary>
    /// The item panel is shown again, without its revive item, only while the game state is
    /// PausingForRevive. In any other state this method leaves it as it is.
    /// </summary>
    public void CloseBuyItemPanel()
    {
        BuyPlayerItem.CloseBuyItemPanel();

        if (Facade.Instance.gameState == Facade.GameState.PausingForRevive)
        {
            ShowPlayerItemPanelAndHideReviveItem();
        }
    }
    /// <summary>
    /// Leaves the revive flow by hiding the revive dialog and the item panel, then activating the
    /// continue panel.
    /// </summary>
    public void ResetPanelOnRevive()
    {
        revivePanel.gameObject.SetActive(false);
        HidePlayerItemPanel();
        continueWherePlayerInputPanel.SetActive(true);
    }
    /// <summary>
    /// Builds an animation node for heart4Deduct. The move starts at the item panel's energy
    /// position and ends one world unit lower, with disableOnAnimEnd and endAction passed on to
    /// MoveAction.Init. A colour action driven by a fading white gradient runs in the same node.
    /// </summary>
    public ActionQueue.Node GetEnergyDeductNode(bool disableOnAnimEnd, Action endAction)
    {
        var moveAction = new MoveAction();
        var initialPos = playerItemPanel.energyPosition;
        moveAction.Init(
                        this.animElementPanel.heart4Deduct.transform, 0.5f, initialPos,
                        initialPos - Vector3.up * 1f, disableOnAnimEnd, endAction, true);

        // Alpha falls from 1 at gradient time 0 to 0 at time 1, and both colour keys are white, so
        // only transparency changes along the gradient.
        Gradient gradient = new Gradient();
        gradient.alphaKeys = new GradientAlphaKey[] { new GradientAlphaKey(1, 0), new GradientAlphaKey(0, 1) };
        gradient.colorKeys = new GradientColorKey[] { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
        return new ActionQueue.Node().PushAction(moveAction.Update).PushAction(
                                new ImageColorAction(animElementPanel.heart4Deduct, gradient, 1, 0).Update);
    }
    public void ShowCongratulationPanel(ItemGetData data, bool showRewardAdButton)
    {
        congratulationPanel.Show(data, showRewardAdButton);
        Facade.Instance.CloseHomePartcilSysytem();//关闭星空粒子
    }
    public void ShowDoubleRewardPanel(ItemGetData data)
    {
        doubleRewardPanel.Show(data);
    }
    /// <summary>
    /// Hides the menu panel and every stage-time panel, then activates stagePanelRoot and
    /// LoadMusicPanel. Children of stagePanelRoot can be active in the hierarchy only while the
    /// root itself is active.
    /// </summary>
    public void ResetPanelOnStage2MenuScene()
    {
        stageMenuPanel.gameObject.SetActive(false);
        HidePlayerItemPanel();
        gameOverPanel.gameObject.SetActive(false);
        revivePanel.gameObject.SetActive(false);
        stagePlayerListenerPanel.SetActive(false);

        //临时方案
        stagePanelRoot.SetActive(true);
        LoadMusicPanel.SetActive(true);
    }
    /// <summary>
    /// Does the same hiding as the menu reset and reactivates stagePanelRoot, but leaves
    /// stageMenuPanel and LoadMusicPanel untouched.
    /// </summary>
    public void OnRestartStage()
    {
        HidePlayerItemPanel();
        gameOverPanel.gameObject.SetActive(false);
        revivePanel.gameObject.SetActive(false);
        stagePlayerListenerPanel.SetActive(false);
        stagePanelRoot.SetActive(true);
    }
    /// <summary>
    /// Uses activeInHierarchy, so this is false when any parent is inactive, not only when the
    /// panel itself is.
    /// </summary>
    public bool PlayerItemPanelActiveInHierarchy
    {
        get { return playerItemPanel.gameObject.activeInHierarchy; }
    }
    public void ShowPlayerItemPanelAndHideCrownItem()
    {
        playerItemPanel.ShowAndHidCrownItem();
    }
    public void HidePlayerItemPanel()
    {
        playerItemPanel.gameObject.SetActive(false);
    }
    public void ShowPlayerItemPanelAndHideReviveItem()
    {
        playerItemPanel.ShowAndHdieReviveItem();
    }
    /// <summary>
    /// Writes one revive count to the buy panel, the store and the item panel so all three show the
    /// same number.
    /// </summary>
    public void UpdateStoreAndPlayerItemPanelReviveCoinsText(int value)
    {
        BuyPlayerItem.UpdateCurrentReviveNum(value);
        storePanel.UpdateReviveConisText(value);
        playerItemPanel.UpdateReviveText(value);
    }
    public void UpdatelastMusic(Stage stage) {
        stageMenuPanel.UpdateLastMusic(stage);


    }
    /// <summary>
    /// Performs the same two updates as UpdateEnergyText.
    /// </summary>
    public void UpdatePlayerItemPanelEnergyTextAndHideTimeCount(int value)
    {
        BuyPlayerItem.UpdateCurrentEnergyNum(value);
        playerItemPanel.UpdateEnergyText(value);
    }
    public void UpdateEnergyText(int value)
    {
        BuyPlayerItem.UpdateCurrentEnergyNum(value);
        playerItemPanel.UpdateEnergyText(value);
    }
    /// <summary>
    /// Updates the buy panel and the item panel only; the store panel is not updated.
    /// </summary>
    public void UpdatePlayerItemPanelDiamondText(int value)
    {
        BuyPlayerItem.UpdateCurrentDiamondNum(value);
        playerItemPanel.UpdateDiamondText(value);
    }
    public void UpdatePlayerItemPanelCrownText(int value)
    {
        playerItemPanel.UpdateCrownText(value);
    }

    #endregion

    //UnlockStageCanvas
    public void ShowUnlockStagePanel(UnlockStageParam[] param)
    {
        // Also hides the Dotlines effect. HideUnlockStagePanel does not reactivate it.
        unlockStagePanel.Show(param);
        Dotlines.SetActive(false);
    }
    public void CloseUIFlower() {
       
        UIFlower.SetActive(false);
    }

    public void HideUnlockStagePanel()
    {
        unlockStagePanel.gameObject.SetActive(false);
    }

    public void MissionUP(string missionName,int value) {
        stageMenuPanel.missionManager.ProssageUP(missionName, value);
    }

    /// <summary>
    /// Creates only the loading panel, kept across scene loads, independently of Init.
    /// </summary>
    public void PreInit() {
        LoadPanel = GameObject.Instantiate<GameObject>(Facade.Instance.ResourcesLoad<GameObject>("pfb_LoadPanel"));
        DontDestroyOnLoad(LoadPanel);
    }

    public void Init(PlayerData playerData, SkinConfig.Data[] dataList, StageConfig stageConfig)
    {
        root = transform.Find("Root");

        //StagePanelRoot
        stagePanelRoot = GameObject.Instantiate<GameObject>(Facade.Instance.ResourcesLoad<GameObject>("pfb_StagePanelRoot"));
        // The Find paths below must match the prefab's child names; if one is missing, Find
        // returns null and the GetComponent call throws a NullReferenceException.
        DontDestroyOnLoad(stagePanelRoot.gameObject);
        stagePanelRoot.transform.SetAsLastSibling();
        gameOverPanel = stagePanelRoot.transform.Find("GameOverPanel").GetComponent<GameOverPanel>();
        stagePlayerListenerPanel = stagePanelRoot.transform.Find("StageControllerInputListener").gameObject;
        stagePlayerPanel = stagePanelRoot.transform.Find("UpdateCanvas/StageStatePanel").GetComponent<StagePlayerPanel>();
        stageTransitionAnimPanel = stagePanelRoot.transform.Find("UpdateCanvas/StageTransitionPanel").GetComponent<StageTransitionAnim>();
        pausePanel = stagePanelRoot.transform.Find("PausePanel").GetComponent<PausePanel>();
        startByWaitPlayerInputPanel = stagePanelRoot.transform.Find("StartByWaitPlayerInputPanel").GetComponent<StartByWaitPlayerInputPanel>();
        revivePanel = stagePanelRoot.transform.Find("RevivePanel").GetComponent<RevivePanel>();
        continueWherePlayerInputPanel = stagePanelRoot.transform.Find("ContinueWherePlayerInputPanel").gameObject;
        //StageMenuPanel
        stageMenuPanel = GameObject.Instantiate<StageMenuPanel>(Facade.Instance.ResourcesLoad<StageMenuPanel>("pfb_StageMenuPanelRoot"));
        // Initialized before storePanel is read from it, and the store's skin buttons are then
        // built from playerData and dataList.
        stageMenuPanel.Initialize(playerData, stageConfig);
        DontDestroyOnLoad(stageMenuPanel.gameObject);
        stageMenuPanel.transform.SetAsLastSibling();
        storePanel = stageMenuPanel.storePanel;
        storePanel.InitShowSkinButton(playerData, dataList);
        welcomeBackPanel = GameObject.Instantiate<GameObject>(Facade.Instance.ResourcesLoad<GameObject>("pfb_Welcome Back Panel"));
        DontDestroyOnLoad(welcomeBackPanel.gameObject);
        welcomeBackPanel.transform.SetAsLastSibling();

        playerItemPanel = GameObject.Instantiate<PlayerItemPanel>(Facade.Instance.ResourcesLoad<PlayerItemPanel>("pfb_PlayerItemPanel"));
        DontDestroyOnLoad(playerItemPanel.gameObject);
        playerItemPanel.transform.SetAsLastSibling();

        BuyPlayerItem = GameObject.Instantiate<BuyPlayerItemManger>(Facade.Instance.ResourcesLoad<BuyPlayerItemManger>("pfb_BuyPlayerItemPanel"));
        DontDestroyOnLoad(BuyPlayerItem.gameObject);
        BuyPlayerItem.transform.SetAsLastSibling();

        congratulationPanel = GameObject.Instantiate<CongratulationPanel>(Facade.Instance.ResourcesLoad<CongratulationPanel>("pfb_CongratulationPanel"));
        // DontDestroyOnLoad is given a component here; Unity applies it to that component's
        // GameObject.
        DontDestroyOnLoad(congratulationPanel);
        congratulationPanel.transform.SetAsLastSibling();

        unlockStagePanel = GameObject.Instantiate<UnlockStagePanel>(Facade.Instance.ResourcesLoad<UnlockStagePanel>("pfb_UnlockStagePanel"));
        DontDestroyOnLoad(unlockStagePanel);
        unlockStagePanel.transform.SetAsLastSibling();
        //DoubleReward
        doubleRewardPanel = GameObject.Instantiate<DoubleRewardPanel>(Facade.Instance.ResourcesLoad<DoubleRewardPanel>("pfb_DoubleRewardPanel"));
        DontDestroyOnLoad(doubleRewardPanel);
        doubleRewardPanel.transform.SetAsLastSibling();


        // Created in Init, unlike LoadPanel, and reactivated when returning to the menu.
        LoadMusicPanel = GameObject.Instantiate<GameObject>(Facade.Instance.ResourcesLoad<GameObject>("pfb_LoadMusicPanel"));

        DontDestroyOnLoad(LoadMusicPanel);
        LoadMusicPanel.transform.SetAsLastSibling();

        // Camera.main must exist when Init runs, because these effects are parented to its
        // transform. They are not marked DontDestroyOnLoad, so they belong to the camera's scene.
        UIFlower = GameObject.Instantiate(Facade.Instance.ResourcesLoad<GameObject>("UIflower"), Camera.main.transform);
        UIFlower.SetActive(false);

        Stars = GameObject.Instantiate<GameObject>(Facade.Instance.ResourcesLoad<GameObject>("pfb_star"), Camera.main.transform);
        // UIFlower starts inactive and Stars starts active; the effects after this keep their
        // prefab's active state.
        Stars.SetActive(true);
        StarsRain = GameObject.Instantiate(Facade.Instance.ResourcesLoad<GameObject>("StarRainold"), Camera.main.transform);
        Dotlines = GameObject.Instantiate(Facade.Instance.ResourcesLoad<GameObject>("Dotlines"), Camera.main.transform);
        baoxiang = GameObject.Instantiate(Facade.Instance.ResourcesLoad<GameObject>("baoxiang"), Camera.main.transform);
        animElementPanel = GameObject.Instantiate<AnimElementPanel>(Facade.Instance.ResourcesLoad<AnimElementPanel>("pfb_AnimElementPanel"));
        DontDestroyOnLoad(animElementPanel);
        animElementPanel.transform.SetAsLastSibling();

        messagePanel = GameObject.Instantiate<MessagePanel>(Facade.Instance.ResourcesLoad<MessagePanel>("pfb_MessagePanel"));
        DontDestroyOnLoad(messagePanel);
        messagePanel.transform.SetAsLastSibling();

        allRaycastBlockCanvas = GameObject.Instantiate(Facade.Instance.ResourcesLoad<Canvas>("pfb_AllRaycastBlock"));
        allRaycastBlockCanvas.enabled = false;
        DontDestroyOnLoad(allRaycastBlockCanvas);
        allRaycastBlockCanvas.transform.SetAsLastSibling();

        // When a language change starts, a message panel with localized Loading... text and no
        // close button is shown, and it is hidden when the change finishes. Both steps go through
        // Facade.
        SimpleLocalization.Instance.AddLanguageChangeFinishListerer(x =>
        {
            Facade.Instance.HideMessagePanel();

        });
        SimpleLocalization.Instance.AddLanguageChangeStartListener(x =>
        {
            Facade.Instance.ShowMessagePanel(SimpleLocalization.Instance.GetText("Loading..."), false, false);
        });


    }
}
