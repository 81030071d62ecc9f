using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Linq;
using Firebase.Storage;
using Firebase;
using Firebase.Analytics;

public class Facade : MonoBehaviour
{
    public enum GameState
    {
        Menu,
        Play,
        PausingForRevive,
    }

    public UnityEvent onSetupFinish;
    public cn.sharesdk.unity3d.ShareSDK ssdk;

    private int count4InsAd = -1;
    private int insAdShowInterval = 4;

    [SerializeField]
    private UIManager uiManager;
    [SerializeField]
    private PlayerData playerData;
    [SerializeField]
    private StageManager stageManager;
    [SerializeField]
    private PoolManager poolManager;
    [SerializeField]
    private SettingManager settingManager;
    [SerializeField]
    private EnergyReply energyReply;
    [SerializeField]
    private SkinConfig skinConfig;
    [SerializeField]
    private DNBResourceManager resourceManager;
    [SerializeField]
    private StageConfig stageConfig;
    [SerializeField]
    private GameObject backgroundLightGO;
    [SerializeField]
    public AudioSource audioSource;

    private ItemGetData currentItemGetData;

    public GameState gameState = GameState.Menu;
    public ActionQueue actionQueue = new ActionQueue();
    public UnityEvent onMenuSceneLoaded;
    public List<GameObject> Skins = new List<GameObject>();
    public List<GameObject> BuyStages = new List<GameObject>();
    private float menuSceneClipStartTime;
    private float menuSceneClipLen;
    public Festival festival;
    private bool stopMenuBGMPlay4WelcomePanel;

    private int curPlayMenuStageID=-1;
    public static Facade Instance { get; private set; }

    public StageController stageController
    {
        get
        {
            return stageManager.stageController;
        }
    }
    private bool firstLoaded = true;

    public void ChangeLanguage(SystemLanguage language, GameObject toggle)
    {
        playerData.Language = language.ToString();
        SimpleLocalization.Instance.SetLanguage(language);
        uiManager.stageMenuPanel.settingPanel.transform.Find("Bg/Language").gameObject.SetActive(false);
        uiManager.stageMenuPanel.settingPanel.transform.Find("Bg/Chooses").gameObject.SetActive(true);
        settingManager.NowLanguage.gameObject.GetComponent<LocalizationText>().key = language.ToString();
        settingManager.NowLanguage.text=SimpleLocalization.Instance.GetText(language.ToString());
    }


    public int UserType
    {
        get
        {
            DateTime installTime = new DateTime(long.Parse(playerData.InstallTime));
            DateTime now = DateTime.Now;
            if ((installTime.DayOfYear != now.DayOfYear) || (installTime.Year != now.Year))
            {
                return 31;
            }
            return 30;
        }
    }

    public event Action lateUpdateOnceAction;

    public RectTransform AnimElementRect
    {
        get
        {
            return uiManager.animElementPanel.transform as RectTransform;
        }
    }

    public void OnPurchaseSuccess()
    {
        playerData.PurchaseCount++;
        purchaseSuccessEvents?.Invoke();
    }

    private event Action purchaseSuccessEvents;
    public void AddPurchaseSuccessListerer(Action e)
    {
        purchaseSuccessEvents += e;
    }
    public void RemovePurchaseSuccessListerer(Action e)
    {
        purchaseSuccessEvents -= e;
    }
    public bool isFirstPurchase
    {
        get
        {
            return playerData.PurchaseCount == 0;
        }
    }

    public Vector3 PlayerItemPanelDiamondPos
    {
        get
        {
            return uiManager.playerItemPanelDiamondPos;
        }
    }
    public Transform PlayerItemPanelDiamondImageTransf
    {
        get
        {
            return uiManager.playerItemPanelDiamondImageTransf;
        }
    }
    public Transform PlayerItemPanelReviveImageTransf
    {
        get
        {
            return uiManager.playerItemPanelReviveTrans;
        }
    }
    public Transform PlayerItemPanelEnergyImageTransf
    {
        get
        {
            return uiManager.playerItemPanelEnergyTransf;
        }
    }

    public void PushItemGetData4DoubleReward(ItemGetData data)
    {
        currentItemGetData = data;
    }

    public Vector3 GetStageControllerPoint()
    {
        return stageManager.stageController.position;
    }

    public void ShowPlayerItemPanel()
    {
        uiManager.UpdatePlayerItemPanelDiamondText(playerData.Diamond);

        UpdateResurrectionAndUI(playerData.Resurrection);
        uiManager.UpdatePlayerItemPanelCrownText(GetAllCrown());

        if (gameState == GameState.Menu)
        {
            uiManager.ShowPlayerItemPanelAndHideReviveItem();
        }
        else
        {
            uiManager.ShowPlayerItemPanelAndHideCrownItem();
        }
    }

    public int GetAllCrown()
    {
        int allcrownnum = 0;
        foreach(Stage item in stageConfig.stageList)
        {
            allcrownnum += item.gotCrownNum;
        }
        return allcrownnum;
    }

    public int GetPushNotificationDelay
    {
        get
        {
            var lastEnergy = playerData.Energy;
            if (playerData.PushCount4Day < 2)
            {
                if (lastEnergy >= 15)
                {
                    return 3600 * 24;
                }
                else
                {
                    return (int)(energyReply.replyInterval) * (15 - lastEnergy);
                }
            }
            else
            {
                return 3600 * 24;
            }
        }
    }

    public void PlayLastMusic()
    {
        int id = playerData.LastMusicID;
        string assetName = stageConfig[playerData.LastMusicID].clipName;
        AudioClip clip = resourceManager.GetClip(assetName);
        curPlayMenuStageID = id;
        if (clip != null)
        {
            PlayMenuSceneBGM(null, 0, -1, true);
        }
        else
        {
            resourceManager.LoadNetClipResAsyn(assetName, null, () =>
            {
                if (curPlayMenuStageID == id)
                {
                    PlayMenuSceneBGM(null, 0, -1, true);
                }
            }, null);
        }
    }

    public DateTime InstallTime
    {
        get
        {
            string time = playerData.InstallTime;
            if (time == string.Empty)
            {
                time = DateTime.Now.Ticks.ToString();
                playerData.InstallTime = time;
            }
            return new DateTime(long.Parse(time));
        }
    }

    public string GetUserInfo
    {
        get
        {
            DateTime installTime = InstallTime;
            DateTime now = DateTime.Now;
            var UserGroup = "30";
            if ((installTime.DayOfYear != now.DayOfYear) || (installTime.Year != now.Year))
            {
                UserGroup = "31";
            }
            return UserGroup;
        }
    }

    public int allUnlockStageCount
    {
        get
        {
            return stageConfig.UnlockCount(playerData);
        }
    }

    public void DotLineFollowCD()
    {
        if (gameState == GameState.Menu)
        {
            if (uiManager.stageMenuPanel.homePanel.activeSelf)
            {
                RectTransform parentPanelT = uiManager.stageMenuPanel.stageButtonParentNode as RectTransform;
                if (parentPanelT.anchoredPosition.y<120)
                {
                    uiManager.Dotlines.SetActive(true);
                    uiManager.Dotlines.transform.position = uiManager.stageMenuPanel.CD.transform.position;
                }
                else
                {
                    uiManager.Dotlines.SetActive(false);
                }
            }
        }
    }

    public Sprite GetSprite(string key)
    {
        return resourceManager.GetSprite(key);
    }

    public bool CheckBuyWithDiamond(int price)
    {
        return (playerData.Diamond >= price);
    }

    public void UpdateReviveNum(int value)
    {
        playerData.Resurrection = value;
        uiManager.UpdateStoreAndPlayerItemPanelReviveCoinsText(playerData.Resurrection);
    }

    public void ReviveUP(int value)
    {
        UpdateReviveNum(playerData.Resurrection + value);
    }

    public void DiamondUP(int value)
    {
        playerData.Diamond += value;
        uiManager.UpdatePlayerItemPanelDiamondText(playerData.Diamond);
    }

    public void UnlockSkin(string skinName)
    {
        playerData.SetSkin(skinName, 1);
        uiManager.stageMenuPanel.storePanel.UnlockSkinUI(skinName);
    }

    public void UnlockStageAndShowUnlockPanel(UnlockStageParam[] param)
    {
        foreach(var item in param)
        {
            UnlockStage(item.id);
        }
        poolManager.audioSourcePool.Allocate().PlayOnce(resourceManager.GetClip("Crown"));
        uiManager.ShowUnlockStagePanel(param);
    }

    public void UnlockStage(int id)
    {
        playerData.SetStageUnlocked(id.ToString(), 1);
        uiManager.stageMenuPanel.UnlockStageUI(id);
        if (stageConfig[id].unlockType == Stage.UnlockType.Buy)
        {
            if (stageConfig.CheckUnlockAllDiamondsStage(playerData))
            {
                string name = "UnlockAllPaidStage";
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("u", GetUserInfo);
                PushEventButton.PushEvent(name, data);
            }
        }
        if (stageConfig.UnlockCount(playerData)== stageConfig.stageList.Count)
        {
            string name = "UnlockAll";
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("u", GetUserInfo);
            PushEventButton.PushEvent(name, data);
        }
    }

    public void PlayFlower()
    {
        uiManager.UIFlower.SetActive(true);
        StartCoroutine(CloseFlower());
    }

    private IEnumerator CloseFlower()
    {
        float starttime = Time.time;
        while (Time.time - starttime < 1)
        {
            yield return -1;
        }
        uiManager.UIFlower.SetActive(false);
    }

    public void HideStageUnlockPanel()
    {
        uiManager.HideUnlockStagePanel();
    }

    public void ShowMessagePanel(string msg, bool showCloseButton, bool toast)
    {
        uiManager.ShowMessageCanvas(msg, showCloseButton, toast);
    }

    public int GetNextStageID()
    {
        var nowid = stageManager.stageID;
        int nextStageID = -1;
        for (int i=nowid+1;i!= stageConfig.stageList.Count; i++)
        {
            if (playerData.GetStageUnlocked(stageConfig[i].id.ToString())==1)
            {
                nextStageID = i;
                break;
            }
        }
        return nextStageID;
    }

    #region 点击开始游戏按钮
    public int TopPlayBtnNum()
    {
        return playerData.TopPlayBtn;
    }
    public void OnClickTopPlayBtn()
    {
        var lastid = GetLastMusicID();
        var result= OnMenuSceneClickPlay(lastid);
        PushEventButton.PushEvent("201_P_"+lastid+"T", result?"1":"0", string.Empty, PushEventButton.PushEventType.Play.ToString());
        playerData.TopPlayBtn += 1;
        PushEventButton.PushEvent4TopPlayButton(lastid);
    }
    #endregion

    public bool BGM
    {
        get
        {
            return playerData.BGM == 0 ? false : true;
        }
        set
        {
            playerData.BGM = value ? 1 : 0;
        }
    }


    public void HideMessagePanel()
    {
        uiManager.HideMessageCanvas();
    }

    /// <summary>
    /// 将奖励金币翻倍
    /// </summary>
    /// <param name="startTransf"></param>
    /// <param name="targetTransf"></param>
    public void GivenDoubleItem(Transform startTransf, Transform targetTransf)
    {
        OnDidGive_FreeDiamonds(startTransf, targetTransf, currentItemGetData.value);
    }
    public void OnDidGive_FreeDiamonds(Transform startTransf, Transform targetTransf, int diamond)
    {
        var cam = Camera.main;
        //先确定终点
        Vector2 targetPos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(uiManager.animElementPanel.transform as RectTransform, RectTransformUtility.WorldToScreenPoint(cam, targetTransf.position), cam, out targetPos);
        Vector2 startPos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(uiManager.animElementPanel.transform as RectTransform, RectTransformUtility.WorldToScreenPoint(cam, startTransf.position), cam, out startPos);
        actionQueue.PushNode(uiManager.animElementPanel.GetFlyDiamondNode(targetPos, startPos, diamond, targetTransf));
    }

    public void OnDidGive_FreeRevive(Transform start, Transform target, int reviveCount)
    {
        var cam = Camera.main;
        //先确定终点
        Vector2 targetPos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(uiManager.animElementPanel.transform as RectTransform, RectTransformUtility.WorldToScreenPoint(cam, target.position), cam, out targetPos);
        Vector2 startPos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(uiManager.animElementPanel.transform as RectTransform, RectTransformUtility.WorldToScreenPoint(cam, start.position), cam, out startPos);
        actionQueue.PushNode(uiManager.animElementPanel.GetFlyReviveNode(targetPos, startPos, reviveCount, target));
    }

    public void OnDidGive_FreeEnergy(Transform start, Transform target)
    {
        var cam = Camera.main;
        //先确定终点
        Vector2 targetPos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(uiManager.animElementPanel.transform as RectTransform, RectTransformUtility.WorldToScreenPoint(cam, target.position), cam, out targetPos);
        Vector2 startPos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(uiManager.animElementPanel.transform as RectTransform, RectTransformUtility.WorldToScreenPoint(cam, start.position), cam, out startPos);
        actionQueue.PushNode(uiManager.animElementPanel.GetFlyEnergyNode(targetPos, startPos, 10, target));
    }
    public void GetItem(ItemGetData data, bool showPanel, bool showRewardAdButton)
    {
        switch (data.type)
        {
            case ItemType.Diamond:
                DiamondUP(data.value);
                break;
            case ItemType.Energy:
                EnergyUP(data.value);
                break;
            case ItemType.Revive:
                UpdateReviveNum(playerData.Resurrection + data.value);
                break;
        }
        if (showPanel)
        {
            uiManager.ShowCongratulationPanel(data, showRewardAdButton);
        }

        currentItemGetData = data;
    }
    public void SaveMissionGotState(string missionName)
    {
        playerData.SetMissionProssage(missionName, 1);
    }

    public void SetSelectSkin(string name)
    {
        playerData.SelectedSkin = name;
    }

    public string GetSeleSkin()
    {
        return playerData.SelectedSkin;
    }


    public int SkinId(string Name)
    {
       return skinConfig.GetSkinDataByName(Name).id;
    }


    public void SetNowBGColor()
    {
        int stagecolorid = stageConfig[playerData.LastMusicID].StartColor;
        playerData.NowBGColor = stagecolorid;
    }

    public int GetNowBGColor()
    {
        return playerData.NowBGColor;
    }
    public int GetLastMusicID()
    {
        return playerData.LastMusicID;
    }

    public void EnergyUP(int value)
    {
        UpdateEnergyUIAndSetEnergyReply(playerData.Energy + value);
    }
    public void UpdateEnergyUIAndSetEnergyReply(int value)
    {
        if (HeartIsExpiration)
        {
            if (value < 15)
            {
                uiManager.playerItemPanel.ShowTimeCount4Energy(energyReply.GetRemainTime());
                if (value < playerData.Energy)
                {
                    energyReply.StartReply();
                }
                else
                {
                    energyReply.ContinueReply();
                }
            }
            else
            {
                uiManager.playerItemPanel.HideTimeCount4Energy();
                energyReply.StopReply();
            }
        }
        playerData.Energy = value;
        uiManager.UpdateEnergyText(value);
    }

    public void UpdateAndSaveTopScore(int stageID, int value)
    {
        playerData.SetTopScore(stageID.ToString(), value);
        stageManager.topScore = value;
    }

    public void UpdateEnergyReplyTimeCountUI()
    {
        uiManager.playerItemPanel.ShowTimeCount4Energy(energyReply.GetRemainTime());
    }

    public void UpdateResurrectionAndUI(int value)
    {
        playerData.Resurrection = value;
        uiManager.UpdateStoreAndPlayerItemPanelReviveCoinsText(value);
    }

    public void MissionProssageUP(string missionName, int value)
    {
        playerData.SetMissionProssage(missionName, value);
        uiManager.MissionUP(missionName, value);
    }

    public void ShowDoubleRewardPanel(ItemGetData data)
    {
        uiManager.ShowDoubleRewardPanel(data);
    }

    public void UpdateGotStageCrownNum(int id, int num)
    {
        playerData.SetCrown(id.ToString(), num);
        uiManager.stageMenuPanel.UpdateGotCrownNumUI(id, num);
    }

    public void ShowHomePanel()
    {
        uiManager.stageMenuPanel.homePanel.gameObject.SetActive(true);
        DotLineFollowCD();
    }

    public void CloseHomePanel()
    {
        uiManager.stageMenuPanel.homePanel.gameObject.SetActive(false);
    }

    public void ShowStorePanel()
    {
        CloseHomePartcilSysytem();
        uiManager.stageMenuPanel.storePanel.gameObject.SetActive(true);
    }

    public void CloseStorePanel()
    {
        uiManager.stageMenuPanel.storePanel.gameObject.SetActive(false);
    }

    public void ShowSettingPanel()
    {
        CloseHomePartcilSysytem();
        uiManager.stageMenuPanel.settingPanel.gameObject.SetActive(true);
    }

    public void CloseSettingPanel()
    {
        uiManager.stageMenuPanel.settingPanel.gameObject.SetActive(false);
    }

    public void OpenHomePartcilSysytem()
    {
        if (uiManager == null)
        {
            return;
        }
        uiManager.StarsRain.SetActive(true);
        uiManager.Dotlines.SetActive(true);
    }

    public void CloseHomePartcilSysytem()
    {
        uiManager.StarsRain.SetActive(false);
        uiManager.Dotlines.SetActive(false);
    }

    public void StopMenuSceneBGM()
    {
        if (gameState != GameState.Menu)
        {
            return;
        }
        audioSource.Stop();
    }

    public void PlayMenuSceneBGM(AudioClip clip, float startTime, float len,bool useLen)
    {
        if (gameState != GameState.Menu)
        {
            return;
        }
        if (audioSource == null)
        {
            return;
        }
        if (clip == null)
        {
            clip = resourceManager.GetClip(stageConfig[playerData.LastMusicID].clipName);
        }
        StopMenuSceneBGM();
        audioSource.clip = clip;
        if (startTime >= -0.01)
        {
            this.menuSceneClipStartTime = startTime;
        }
        audioSource.time = menuSceneClipStartTime;

        if (clip != null)
        {
            audioSource.Play();
            if (useLen)
            {
                if (len < 0)
                {
                    this.menuSceneClipLen = audioSource.clip.length;
                }
                else
                {
                    this.menuSceneClipLen = len;
                }
            }
        }

    }


    public bool StageTransitionFinish
    {
        get
        {
            return stageManager.stageTransitionFinish;
        }
    }

    public void UpdateStagePanelScore(int newScore)
    {
        uiManager.stagePlayerPanel.scoreText.text = newScore.ToString();
        stageManager.score = newScore;
    }

    public void UpdateStagePanelProgress(int progress)
    {
        uiManager.stagePlayerPanel.UpdateProgress(progress);
    }

    public void UpdateStagePlayerPanel()
    {
        var stagePlayerPanel = uiManager.stagePlayerPanel;
        stagePlayerPanel.scoreText.text = stageManager.score.ToString();
        stagePlayerPanel.UpdateProgress((int)(stageManager.stageProgressValue * 100));
    }

    public int GetSceneStartColor(int id)
    {
        return (stageConfig[id]).StartColor;
    }

    public void UpdateStageCombo(int value)
    {
        if (stageManager != null)
        {
            stageManager.combo = value;
            if (stageManager.combo!=0&& stageManager.combo%5==0)
            {
                stageManager.Update2NextStageColor();
            }
        }
    }

    public void CloseStar()
    {
        uiManager.Stars.SetActive(false);
    }

    public void UpdateLastMusic(int id)
    {
        if (playerData.GetStageUnlocked(id.ToString()) == 1)
        {
            playerData.LastMusicID = id;
            uiManager.UpdatelastMusic(stageConfig[id]);
        }
    }

    public string LastMusicName
    {
        get
        {
            return stageConfig[playerData.LastMusicID].stageName;
        }
    }

    public void StartPlay()
    {
        playerData.PlayCount++;
        stageManager.StartPlay();
        UpdateLastMusic(stageManager.stageID);
        uiManager.stagePlayerPanel.gameObject.SetActive(true);
    }

    public void Continue()
    {
        if (gameState == GameState.Play)
        {
            stageManager.Continue();
        }
    }

    public void HandleStageInput()
    {
        stageManager.HandleInput();
    }

    public void HandleStageInputEnd()
    {
        stageManager.HandleInputEnd();
    }

    public void OnClickReviveAtRevivePanelWithDiamond()
    {
        ReviveAfterPlayAnimWithDiamond();
    }

    public void PlayFailedSound()
    {
        poolManager.audioSourcePool.Allocate().PlayOnce(resourceManager.GetClip("Failed"));
    }

    public void ShowReviveByDiamondButtonAtRevivePanel()
    {
        if (playerData.Diamond < 20 || (playerData.Energy <= 0 && HeartIsExpiration))
        {
            CloseRevivePanel();
            ShowGameOverPanel();
            poolManager.audioSourcePool.Allocate().PlayOnce(resourceManager.GetClip("Failed"));
        }
        else
        {
            uiManager.revivePanel.continueByDiamondButton.gameObject.SetActive(true);
            uiManager.revivePanel.continueByRewardButton.gameObject.SetActive(false);
            uiManager.revivePanel.RePlay();
        }
    }

    public void ReviveAfterPlayAnimWithDiamond()
    {
        UpdatePlayerDiamond(playerData.Diamond - 20);
        uiManager.revivePanel.Pause();
        if (HeartIsExpiration)
        {
            ShowBlockUIRaycastPanel();
            UpdateEnergyUIAndSetEnergyReply(playerData.Energy - 1);
            actionQueue.PushNode(
                uiManager.GetEnergyDeductNode(true, () =>
                {
                    Revive(false);
                })
            );
        }
        else
        {
            actionQueue.PushNode(
                new ActionQueue.Node().PushAction((x) =>
                {
                    Revive(false);
                    return true;
                })
            );
        }
    }

    public void ReviveAfterPlayAnim()
    {
        uiManager.revivePanel.Pause();
        if (HeartIsExpiration)
        {
            ShowBlockUIRaycastPanel();
            EnergyUP(-1);
            actionQueue.PushNode(
                uiManager.GetEnergyDeductNode(true, () =>
                {
                    Revive(true);
                })
            );
        }
        else
        {
            Revive(true);
        }
    }

    public void Revive(bool withRevive=true)
    {
        if (withRevive&&ReviveIsExpiration)
        {
            UpdateResurrectionAndUI(playerData.Resurrection - 1);
        }
        DisableBlockUIRaycastPanel();
        stageManager.Revive();
        uiManager.ResetPanelOnRevive();
        playerData.PlayerReviveCount++;
        playerData.PlayCount++;
    }

    /// <summary>
    /// 选关界面试听 听的过程中点击其他关卡是播放操作
    /// </summary>
    /// <param name="assetName"></param>
    /// <param name="id"></param>
    /// <param name="ison"></param>
    /// <param name="image"></param>
    /// <param name="cd"></param>
    public void TryListenMusci(string assetName, int id, bool ison, Image image, CDRotate cd)
    {
        if (ison)
        {
            curPlayMenuStageID = id;
            AudioClip clip = resourceManager.GetClip(assetName);
            if (clip != null)
            {
                cd.enabled = true;
                PlayMenuSceneBGM(clip, stageConfig[id].StartListenTime, playerData.GetStageUnlocked(id.ToString()) == 1 ? -1 : 15, true);
                image.sprite = GetSprite("icon_home_player02");
            }
            else
            {
                StopMenuSceneBGM();
                Image loadingImage = stageConfig[id].loadingProgressImage;
                loadingImage.gameObject.SetActive(true);
                resourceManager.LoadNetClipResAsyn(assetName, (x) =>
                {
                    loadingImage.fillAmount = 1 - x;
                }, ()=> {
                    loadingImage.gameObject.SetActive(false);

                    if (gameState == GameState.Menu)
                    {
                        if (curPlayMenuStageID == id)
                        {
                            PlayMenuSceneBGM(resourceManager.GetClip(assetName), stageConfig[id].StartListenTime, playerData.GetStageUnlocked(id.ToString()) == 1 ? -1 : 15, true);
                            cd.enabled = true;
                            image.sprite = GetSprite("icon_home_player02");
                            Debug.Log("下载成功 开始播放");
                        }
                        else
                        {
                            Debug.Log("下载成功但是当前不在试听这首歌了");
                        }
                    }
                    else
                    {
                        Debug.Log("下载成功但是当前不在menu界面");
                    }
                }, (x) => {
                    Debug.Log("下载失败");
                    ShowMessagePanel(x, true, false);
                    loadingImage.gameObject.SetActive(false);
                });
            }

        }
        else
        {
            lateUpdateOnceAction += () =>
            {
                if (id == curPlayMenuStageID)
                {
                    PlayMenuSceneBGM(resourceManager.GetClip(stageConfig[playerData.LastMusicID].clipName), 0, -1, true);
                }
            };
            image.sprite = GetSprite("icon_home_player");
            cd.enabled = false;
        }

    }

    public bool OnClickReviveAtRevivePanel()
    {
        if (playerData.Resurrection == 0 && ReviveIsExpiration)
        {
            ShowBuyRevivePanelAndStopRevivePanelTimeCount();
            return false;
        }
        else if (playerData.Energy == 0 && HeartIsExpiration)
        {
            ShowBuyEnergyPanelAndStopRevivePanelTimeCount();
            return false;
        }
        else
        {
            ReviveAfterPlayAnim();
            return true;
        }
    }

    public GameObjectPool GetFlyDiamondPool()
    {
        return uiManager.animElementPanel.flyDiamondPool;
    }

    public void ShowStageTransitionPanel()
    {
        uiManager.stageTransitionAnimPanel.gameObject.SetActive(true);
    }

    public void OnStageTransitionFinish()
    {
        Debug.Log("OnStageTransitionFinish");
    }

    public void PlayLineStageHitLineEffect(Vector2 position, float l_r, Color color)
    {
        var effect = poolManager.hitLineEffectPool.Allocate();
        effect.transform.rotation = l_r < 0 ? Quaternion.Euler(0, 0, 135) : Quaternion.Euler(0, 0, -45);
        effect.PlayEffect(position, color);
    }

    public long ExpirationTime4Heart
    {
        get;
        private set;
    }

    public long ExpirationTime4Revive
    {
        get;
        private set;
    }

    public long ExpirationTime4Ad
    {
        get;
        private set;
    }
    
    public bool HeartIsExpiration
    {
        get
        {
            bool result = DateTime.Now.Ticks > ExpirationTime4Heart;
            return result;
        }
    }

    public bool GetHeartExpirationTimeCount(ref int h, ref int m, ref int s)
    {
        var now = DateTime.Now.Ticks;
        var result = now > ExpirationTime4Heart;
        if (!result)
        {
            var timespan = TimeSpan.FromTicks(ExpirationTime4Heart - now);
            h = (int)timespan.TotalHours;
            m = timespan.Minutes;
            s = timespan.Seconds;
        }
        return result;
    }

    public bool StageIsUnlocked()
    {
        if (playerData.GetStageUnlocked(stageManager.stageID.ToString()) == 1)
        {
            return true;
        }
        return false;
    }
    public bool ReviveIsExpiration
    {
        get
        {
            return DateTime.Now.Ticks > ExpirationTime4Revive;
        }
    }

    public bool GetReviveExpirationTimeCount(ref int h, ref int m, ref int s)
    {
        var now = DateTime.Now.Ticks;
        var result = now > ExpirationTime4Revive;
        if (!result)
        {
            var timespan = TimeSpan.FromTicks(ExpirationTime4Revive - now);
            h = (int)timespan.TotalHours;
            m = (int)timespan.Minutes;
            s = (int)timespan.Seconds;
        }
        return result;
    }

    public bool AdIsExpiration
    {
        get
        {
            return DateTime.Now.Ticks > ExpirationTime4Ad;
        }
    }

    public void UpdateExpirationTime4Heart(long addtick)
    {
        var now = DateTime.Now.Ticks;
        var originTick = long.Parse(playerData.ExpirationTime4Heart);
        if (originTick < now)
        {
            originTick = now;
        }
        playerData.ExpirationTime4Heart = (originTick + addtick).ToString();
        ExpirationTime4Heart = originTick + addtick;
        var time2 = new DateTime(originTick + addtick);

        Debug.Log("Heart:" + time2);
        uiManager.playerItemPanel.ActiveEnergyUnlimitedIcon();
        energyReply.StopReply();
        uiManager.BuyPlayerItem.ShowEnergyUnlimited(true);
    }

    public void UpdateExpirationTime4Revive(long addtick)
    {
        var now = DateTime.Now.Ticks;
        var originTick = long.Parse(playerData.ExpirationTime4Revive);
        if (originTick < now)
        {
            originTick = now;
        }
        playerData.ExpirationTime4Revive = (originTick + addtick).ToString();
        ExpirationTime4Revive = originTick + addtick;
        var time2 = new DateTime(originTick + addtick);
        Debug.Log("Revive:" + time2);
        uiManager.playerItemPanel.ActiveReviveUnlimitedIcon();
    }

    public void UpdateExpirationTime4Ad(long addtick)
    {
        var now = DateTime.Now.Ticks;
        var originTick = long.Parse(playerData.ExpirationTime4Ad);
        if (originTick < now)
        {
            originTick = now;
        }
        playerData.ExpirationTime4Ad = (originTick + addtick).ToString();
        ExpirationTime4Ad = originTick + addtick;
        var time2 = new DateTime(originTick + addtick);
        Debug.Log("Ad:" + time2);
    }

    public void UpdateItemPackageExpirationTime(TimeSpan addts)
    {
        var tick = addts.Ticks;
        UpdateExpirationTime4Heart(tick);
        UpdateExpirationTime4Revive(tick);
        UpdateExpirationTime4Ad(tick);
    }

    public void PlayLineStageHitLineEffectPerfect(Vector2 position, Color color)
    {
        var effect = poolManager.hitLinePrefectEffectPool.Allocate();
        effect.PlayEffect(position, color);
    }

    public GotScoreHit ShowLineStageMissHint(Vector3 position)
    {
        return poolManager.gotScoreHitPool.Allocate().Show(position, Instance.GetLocalizationText("Miss"));
    }

    public void OnPlayerDie(StageController controller, bool canRevive)
    {
        poolManager.audioSourcePool.Allocate().PlayOnce(resourceManager.GetClip("Die"));
        LineStageBoomEffect boom = poolManager.lineStageBoomPool.Allocate();
        boom.PlayEffect(controller.position);
        controller.skinGO.SetActive(false);
        actionQueue.PushAction((timeDelta) =>
        {
            if (boom.gameObject.activeSelf)
            {
                return false;
            }
            if (canRevive)
            {
                Instance.ShowRevivePanel();
            }
            else
            {
                Instance.ShowGameOverPanel();
                poolManager.audioSourcePool.Allocate().PlayOnce(resourceManager.GetClip("Failed"));
            }
            return true;
        });
    }

    public void ShowGameOverPanel()
    {
        var unlockstage = playerData.GetStageUnlocked(stageManager.stageID.ToString()) == 1;

        TryShowIns();

        GameOverPanel gameOverPanel = uiManager.gameOverPanel;
        uiManager.stagePlayerPanel.gameObject.SetActive(false);
        stageManager.audioSource.Stop();
        int diamond = stageManager.diamond;
        int diamondtop = playerData.GetStageTopDiamond(stageManager.stageID.ToString());
        //迁移逻辑：将阶段计算以及写入数据放入
        stageManager.rewardDiamondIndex = new List<int>();
        stageManager.finalRewardDiamond = 0;
        if (diamondtop < diamond)
        {
            for (int i = 0; i != StageManager.targetDiamond.Length; i++)
            {
                if (diamondtop < StageManager.targetDiamond[i] && StageManager.targetDiamond[i] <= diamond)
                {
                    stageManager.finalRewardDiamond += StageManager.rewardDiamond[i];
                    stageManager.rewardDiamondIndex.Add(i);
                }
            }
            if (unlockstage)
            {
                playerData.SetStageTopDiamond(stageManager.stageID.ToString(), stageManager.diamond);
                uiManager.stageMenuPanel.UpdateStageTopDiamondUI(stageManager.stageID, stageManager.diamond);
            }
        }
        bool hasNewDiamondTarget = stageManager.finalRewardDiamond != 0;

        int crownnum = stageManager.crown;
        int top = stageManager.topScore;
        //存储排行榜分数
        if (stageManager.score > stageManager.topScore && unlockstage)
        {
            UpdateAndSaveTopScore(stageManager.stageID, stageManager.score);
        }

        int progressValue = (int)(stageManager.stageProgressValue * 100);
        UpdatePlayerDiamond(playerData.Diamond + stageManager.diamond);

        if (stageManager.isFinish)
        {
            EnergyUP(1);
        }
        else
        {
            if (playerData.Energy == 0)
            {
                PushEventButton.PushEvent(string.Empty, string.Empty, string.Empty, "Heart0");
            }
        }

        bool hasNewCrown = false;
        var currentCrown = playerData.GetCrown(stageManager.stageID.ToString());
        //历史最佳是100%且当前皇冠数较高时才为新的皇冠数
        if (progressValue == 100 && crownnum > currentCrown)
        {
            if (unlockstage)
            {
                int toalcrowncount = GetAllCrown();
                playerData.SetStageProgress(stageManager.stageID.ToString(), 100);
                UpdateGotStageCrownNum(stageManager.stageID, crownnum);
                uiManager.stageMenuPanel.UpdateProgressAndCrownUI(stageManager.stageID, progressValue, crownnum);
                PushEventButton.PushUserLevel(toalcrowncount, GetAllCrown());
                onMenuSceneLoaded.AddListener(new UnityAction(TryUnlockStageWithCrown));
            }
            hasNewCrown = true;
        }
        else if (progressValue > playerData.GetStageProgress(stageManager.stageID.ToString()))
        {
            if (unlockstage)
            {
                playerData.SetStageProgress(stageManager.stageID.ToString(), progressValue);
                uiManager.stageMenuPanel.UpdateProgressAndCrownUI(stageManager.stageID, progressValue, crownnum);
            }
        }
        string userinfo = Instance.GetUserInfo;
        string eventid = "Show_207";
        Dictionary<string, string> eventD = new Dictionary<string, string>();
        eventD.Add("u", userinfo);
        eventD.Add("d", hasNewDiamondTarget ? "1" : "0");
        PushEventButton.PushEvent(eventid, eventD);
        if (progressValue == 100)
        {
            string name = "Finish";
            eventD = new Dictionary<string, string>();
            eventD.Add("id", NowStageID.ToString());
            eventD.Add("u", userinfo);
            PushEventButton.PushEvent(name, eventD);
        }
        uiManager.gameOverPanel.Show
            (stageConfig[stageManager.stageID].stageName,
            progressValue == 100 ? crownnum : 0,
            diamond,
            stageManager.rewardDiamondIndex,
            stageManager.score,
            top,
            stageManager.stageProgressValue,
            stageConfig[stageManager.stageID].diamondMaxNum,
            hasNewDiamondTarget,
            hasNewCrown,
            stageManager.finalRewardDiamond,
            stageConfig[stageManager.stageID].diamondMaxNum == 20 ? 4 : 3);
        uiManager.ShowPlayerItemPanelAndHideCrownItem();
        uiManager.UpdatePlayerItemPanelEnergyTextAndHideTimeCount(playerData.Energy);
    }

    public bool IsFirstOpenGame
    {
        get
        {
            return playerData.OpenGameCount == 1;
        }
    }
    public void OnRewardLoadSuccess()
    {
        playerData.RewardCount4Day++;
    }

    public bool CanPlayRewardAd
    {
        get
        {
            return playerData.RewardCount4Day < 15;
        }
    }

    public bool CanPlayInsAd
    {
        get
        {
            return AdIsExpiration && !RemovePopAds;
        }
    }

    public void ShowBuyEnergyPanel()
    {
        uiManager.ShowBuyEnergyPanel();
        uiManager.Dotlines.SetActive(false);
    }

    public void ShowBuyDiamondPanel()
    {
        uiManager.ShowBuyDiamondPanel();
        uiManager.Dotlines.SetActive(false);
    }

    public void ShowBuyRevivePanel()
    {
        uiManager.ShowBuyRevivePanel();
        uiManager.Dotlines.SetActive(false);
    }

    public void ShowBuyEnergyPanelAndStopRevivePanelTimeCount()
    {
        uiManager.ShowBuyEnergyPanelAndStopRevivePanelTimeCount();
    }

    public void ShowBuyRevivePanelAndStopRevivePanelTimeCount()
    {
        uiManager.ShowBuyRevivePanelAndStopRevivePanelTimeCount();
    }

    public void CloseBuyItemPanel()
    {
        uiManager.CloseBuyItemPanel();
    }


    public void CloseRevivePanel()
    {
        uiManager.revivePanel.gameObject.SetActive(false);
    }


    public void TryShowIns()
    {
        count4InsAd += 1;
        if (!Application.isEditor && CanPlayInsAd)
        {
            if (count4InsAd >= insAdShowInterval * (IsFirstOpenGame ? 2 : 1))
            {
                if (AdsManager.Instance.IsInterstitialReady("Interstitial"))
                {
                    count4InsAd = 0;
                    AdsManager.Instance.ShowIntersitialAd("Interstitial");
                }
                else
                {
                    PushEventButton.PushEvent("207", "420", "510", PushEventButton.PushEventType.ADInsert.ToString());
                }
            }
        }
    }

    /// <summary>
    /// 开始弹出复活界面
    /// </summary>
    public void ShowRevivePanel()
    {
        stageManager.audioSource.volume = 0.5f;
        RevivePanel revivePanel = uiManager.revivePanel;
        //判断是否存在复活机会
        if (playerData.Resurrection > 0 || !ReviveIsExpiration)
        {
            revivePanel.continueButton.SetActive(true);
            revivePanel.continueByRewardButton.SetActive(false);
            revivePanel.continueByDiamondButton.SetActive(false);
        }
        else//否则如果有广告则开始播放广告
          if (CanPlayRewardAd && AdsManager.Instance.IsRewardReady())
        {
            revivePanel.continueButton.SetActive(false);
            revivePanel.continueByRewardButton.SetActive(true);
            revivePanel.continueByDiamondButton.SetActive(false);
        }
        else if (playerData.Diamond >= 20 && (playerData.Energy > 0 || !HeartIsExpiration))
        {
            revivePanel.continueButton.SetActive(false);
            ShowReviveByDiamondButtonAtRevivePanel();
        }
        else
        {
            poolManager.audioSourcePool.Allocate().PlayOnce(resourceManager.GetClip("Failed"));
            ShowGameOverPanel();
            return;
        }
        int progress = (int)(stageManager.stageProgressValue * 100);

        revivePanel.progressText.text = progress.ToString() + "%";
        revivePanel.gameObject.SetActive(true);
        var bestProgress = playerData.GetStageProgress(stageManager.stageID.ToString());
        if (bestProgress > progress && bestProgress - progress < 15)
        {
            revivePanel.hintText.gameObject.GetComponent<LocalizationText>().key = "Need {0}% more to get New Best!";
            revivePanel.hintText.gameObject.GetComponent<LocalizationText>().func += (x) => { return string.Format(x, bestProgress - progress); };
            revivePanel.hintText.gameObject.GetComponent<LocalizationText>().UpdateText();
        }
        else if (progress > 80)
        {
            revivePanel.hintText.gameObject.GetComponent<LocalizationText>().key = "Need {0}% more to get 100% achievemnet";
            revivePanel.hintText.gameObject.GetComponent<LocalizationText>().func += (x) => { return string.Format(x, 100 - progress); };
            revivePanel.hintText.gameObject.GetComponent<LocalizationText>().UpdateText();
        }
        else
        {
            revivePanel.hintText.text = SimpleLocalization.Instance.GetText("Continue from the last checkpoint?");
        }
        string eventid = "Show_206";
        Dictionary<string, string> eventD = new Dictionary<string, string>();
        eventD.Add("u", Instance.GetUserInfo);
        PushEventButton.PushEvent(eventid, eventD);

        uiManager.ShowPlayerItemPanelAndHideCrownItem();
        uiManager.UpdatePlayerItemPanelEnergyTextAndHideTimeCount(playerData.Energy);
    }



    public void ShowPausePanelAndPasue()
    {
        if (stageManager.waitEndAnim)
        {
            return;
        }
        uiManager.pausePanel.gameObject.SetActive(true);
        uiManager.pausePanel.progressText.text = (int)(stageManager.stageProgressValue * 100) + "%";
        stageManager.Pasue();
    }

    public void BuySkinByAd()
    {
        var panel = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.transform.parent;
        string skinName = panel.transform.Find("Name").GetComponent<LocalizationText>().key;
        panel.Find("Having").gameObject.SetActive(true);
        panel.Find("Having/Equipped").GetComponent<Image>().sprite = GetSprite("icon_btn_bg");
        panel.Find("Having/Equipped/Text").GetComponent<LocalizationText>().key = "Equip";
        panel.Find("Having/Equipped/Text").GetComponent<Text>().text = SimpleLocalization.Instance.GetText("Equip");
        Debug.Log(panel.Find("Having/Equipped/Text").GetComponent<Text>().text);
        panel.Find("Having/Equipped/Text").GetComponent<Text>().color = new Color(0.07450981f, 0.0627451f, 0.3058824f, 1f);
        panel.Find("NoHaving").gameObject.SetActive(false);
        UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.SetActive(false);

        BuySkinSuccess(panel.transform.Find("Name").GetComponent<LocalizationText>().key);
    }
    public void GetScore(int value, Vector3 position, Quaternion rotation, ScoreHintType scoreHintType)
    {
        UpdateStagePanelScore(stageManager.score + value);

        uiManager.stagePlayerPanel.scoreAnim.Play();

        switch (scoreHintType)
        {
            case ScoreHintType.PERFECT:
            case ScoreHintType.GREAT:
                {
                    PerfectHint hint = poolManager.perfectHintPool.Allocate();
                    hint.PlayAnim(position, rotation, stageManager.combo);
                }
                break;
            case ScoreHintType.NOT_BAD:
                {
                    ScaleAndColorAnim hint = poolManager.goodHintPool.Allocate();
                    hint.PlayAnim(position, rotation);
                }
                break;
        }
    }

    public void OnEatDiamond()
    {
        stageManager.diamond++;
    }

    public bool OnMenuSceneClickPlay(int stageid,bool checkEnergy=true)
    {
        if (!checkEnergy||playerData.Energy > 0 || !HeartIsExpiration)
        {
            StopMenuSceneBGM();
            if (checkEnergy&&HeartIsExpiration)
            {
                ShowBlockUIRaycastPanel();
                EnergyUP(-1);
                actionQueue.PushNode(
                    uiManager.GetEnergyDeductNode(true, () =>
                    {
                        Menu2StageScene(stageid);
                        DisableBlockUIRaycastPanel();
                    })
                );
                SetNowBGColor();
            }
            else
            {
                Menu2StageScene(stageid);
            }
            return true;
        }
        else
        {
            ShowBuyEnergyPanel();
        }
        return false;
    }
    public void OnGameStageClickNextStage(int stageID)
    {
        if (playerData.Energy > 0 || !HeartIsExpiration)
        {
            if (HeartIsExpiration)
            {
                ShowBlockUIRaycastPanel();
                UpdateEnergyUIAndSetEnergyReply(playerData.Energy - 1);
                actionQueue.PushNode(
                    uiManager.GetEnergyDeductNode(true, () =>
                    {
                        Menu2StageScene(stageID);
                        DisableBlockUIRaycastPanel();
                    })
                );
            }
            else
            {
                Menu2StageScene(stageID);
            }
        }
        else
        {
            ShowBuyEnergyPanel();
        }
    }

    public void Menu2StageScene(int stageid)
    {
        gameState = GameState.Play;
        uiManager.ResetPanelOnStage2MenuScene();
        CloseHomePartcilSysytem();
        uiManager.stagePanelRoot.SetActive(false);
        ChangeBGColor(stageid);
        StartCoroutine(LoadStageScene(stageid));
    }

    IEnumerator LoadStageScene(int stageid)
    {
        float startTime = Time.time;
        var clip = resourceManager.GetClip(stageConfig[stageid].clipName);
        bool success = true;
        if (clip == null)
        {
            bool isDone = false;
            resourceManager.LoadNetClipResAsyn(stageConfig[stageid].clipName, null, () =>
            {
                isDone = true;
                success = true;
            }, (msg) =>
            {
                isDone = true;
                success = false;
            });
            while (!isDone)
            {
                yield return null;
            }
        }
        if (success)
        {
            AsyncOperation sceneAsync = SceneManager.LoadSceneAsync("Stage_" + stageid.ToString());
            sceneAsync.allowSceneActivation = false;
            while (sceneAsync.progress < 0.89999f || Time.time - startTime < 1.1f)
            {
                yield return -1;
            }
            sceneAsync.allowSceneActivation = true;
            uiManager.LoadMusicPanel.SetActive(false);
            uiManager.stagePanelRoot.SetActive(true);
            ChangeBGColor(stageid);
        }
        else//加载音乐失败 返回主页
        {
            Stage2MenuScene();
            uiManager.LoadMusicPanel.SetActive(false);
        }

    }

    public void ShowBlockUIRaycastPanel()
    {
        uiManager.allRaycastBlockCanvas.enabled = true;
    }
    public void DisableBlockUIRaycastPanel()
    {
        uiManager.allRaycastBlockCanvas.enabled = false;
    }

    public Color BGColor()
    {
        return StageManager.stageColorConfig.dataList[playerData.NowBGColor].background;
    }

    public bool TryRestartStage()
    {
        if (playerData.Energy > 0 || !HeartIsExpiration)
        {
            ShowBlockUIRaycastPanel();
            RestartStageAfterAnim();
            return true;
        }
        ShowBuyEnergyPanel();
        return false;
    }

    public int NowStageID
    {
        get
        {
            if (gameState==GameState.Menu)
            {
                return -1;
            }
            return stageManager.stageID;
        }
    }

    public void RestartStageAfterAnim()
    {
        if (HeartIsExpiration)
        {
            EnergyUP(-1);
            actionQueue.PushNode(
                    uiManager.GetEnergyDeductNode(true, RestartStage)
                );
        }
        else
        {
            RestartStage();
        }
    }

    void RestartStage()
    {
        gameState = GameState.Play;
        uiManager.OnRestartStage();
        stageManager.RestartStage();
        uiManager.startByWaitPlayerInputPanel.gameObject.SetActive(true);
        DisableBlockUIRaycastPanel();
    }
    public void Stage2MenuScene()
    {
        actionQueue.PushTime(10000);
        gameState = GameState.Menu;
        uiManager.stagePanelRoot.SetActive(false);
        uiManager.stageMenuPanel.gameObject.SetActive(true);
        uiManager.startByWaitPlayerInputPanel.gameObject.SetActive(false);
        ShowPlayerItemPanel();
        if (stageManager != null)
        {
            stageManager.OnStage2Menu();
        }
        if (SceneManager.GetActiveScene().name != "Menu")
        {
            SceneManager.LoadScene("Menu");
        }
        else
        {
            OnSceneLoaded(SceneManager.GetActiveScene(), LoadSceneMode.Single);
        }
        Camera.main.backgroundColor = StageManager.stageColorConfig.dataList[stageConfig[playerData.LastMusicID].StartColor].background;
        backgroundLightGO.GetComponent<SpriteRenderer>().color = StageManager.stageColorConfig.dataList[stageConfig[playerData.LastMusicID].StartColor].light;
        uiManager.stageMenuPanel.ChanggeTabColorFollowSceneColor(stageConfig[playerData.LastMusicID].StartColor);
        CloseHomePartcilSysytem();
        uiManager.UIFlower.SetActive(false);
    }

    public void BuySkinSuccess(string SkinName)
    {
        playerData.SetSkin(SkinName, 1);
    }

    public void ChangeBGColor(int id)
    {
        Camera.main.backgroundColor = StageManager.stageColorConfig.dataList[stageConfig[id].StartColor].background;
        StageManager.backgroundlight.color = StageManager.stageColorConfig.dataList[stageConfig[id].StartColor].light;
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (gameState == GameState.Play)
        {
            if (playerData.BGM == 1)
            {
                StopMenuSceneBGM();
            }
            stageManager = FindObjectOfType<StageManager>();
            if (stageManager != null)
            {
                stageManager.Initialize(skinConfig.GetSkinDataByName(playerData.SelectedSkin).pfb, resourceManager.GetClip(stageConfig[int.Parse(scene.name.Split('_')[1])].clipName));
                stageManager.topScore = playerData.GetTopScore(scene.name.Split('_')[1]);
                uiManager.startByWaitPlayerInputPanel.gameObject.SetActive(true);
                stageManager.GetComponent<AudioSource>().volume = playerData.Sound;

                CloseHomePartcilSysytem();
                uiManager.LoadMusicPanel.SetActive(false);
            }
        }
        else if (gameState == GameState.Menu)
        {
            onMenuSceneLoaded?.Invoke();
            DotLineFollowCD();
            uiManager.StarsRain.SetActive(true);
            if (playerData.BGM == 1)
            {
                if (uiManager.LoadPanel.activeSelf)
                {
                    StopMenuSceneBGM();
                }
                else if (!stopMenuBGMPlay4WelcomePanel)
                {
                    if (firstLoaded)
                    {
                        PlayLastMusic();
                    }
                    else
                    {
                        PlayMenuSceneBGM(null, 0, -1, true);
                    }
                }
            }
            firstLoaded = false;
        }
    }

    void TryUnlockStageWithCrown()
    {
        var parent = uiManager.stageMenuPanel.stageButtonParentNode;
        int crownCount = GetAllCrown();
        var stageList = stageConfig.stageList;
        List<UnlockStageParam> param = new List<UnlockStageParam>();
        foreach (var item in stageList)
        {
            if (item.unlockType == Stage.UnlockType.Crown)
            {
                //检测已解锁且未显示解锁动画的关卡，解锁并显示
                if (playerData.GetStageUnlocked(item.id.ToString()) == 0)
                {
                    if (item.unlockCrownNum <= crownCount)
                    {
                        param.Add(new UnlockStageParam()
                        {
                            id = item.id,
                            stageName = item.stageName,
                            author = item.author,
                            sprite = item.stageimage,
                        }); ;
                        //此处改变原始界面，目前通过刷新ui解决
                        item.transform.Find("Label").GetComponent<Text>().color = new Color(1, 1, 1, 1);
                        item.transform.Find("Author").GetComponent<Text>().color = new Color(1, 1, 1, 1);
                        item.transform.Find("LockedPanel/DiamondIcon").GetComponent<Image>().color = new Color(1, 1, 1, 1);
                        item.transform.Find("LockedIcon").gameObject.SetActive(false);

                    }
                }
            }
        }
        if (param.Count != 0)
        {
            UnlockStageAndShowUnlockPanel(param.ToArray());
            string name = "levelup";
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("u", GetUserInfo);
            data.Add("l", stageConfig[param[0].id].lv.ToString());
            PushEventButton.PushEvent(name, data);
        }
        onMenuSceneLoaded.RemoveListener(TryUnlockStageWithCrown);
    }

    public void TryBuyStageWithDiamond(int stageID)
    {
        var stage = stageConfig[stageID];
        if (playerData.Diamond >= stage.unlockDiamondNum)
        {
            UpdatePlayerDiamond(playerData.Diamond - stage.unlockDiamondNum);
            UnlockStage(stageID);
            poolManager.audioSourcePool.Allocate().PlayOnce(resourceManager.GetClip("Lock"));

            PushEventButton.PushEvent(stageID.ToString(), "410", string.Empty, "UnlockMusic");
        }
        else
        {
            ShowBuyDiamondPanel();
        }
    }

    void UpdatePlayerDiamond(int value)
    {
        playerData.Diamond = value;
        uiManager.UpdatePlayerItemPanelDiamondText(playerData.Diamond);
    }

    void Update()
    {
        actionQueue.Update();
        if (audioSource != null && audioSource.isPlaying)
        {
            if (audioSource.time + 0.1f >= menuSceneClipLen + menuSceneClipStartTime && audioSource.clip != null)
            {
                audioSource.time = menuSceneClipStartTime;
            }
        }
    }

    private void LateUpdate()
    {
        if (lateUpdateOnceAction != null)
        {
            lateUpdateOnceAction.Invoke();
            lateUpdateOnceAction = null;
        }
    }


    private void Awake()
    {
        //防止重复唤醒
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        if (SceneManager.GetActiveScene().name != "Setup")
        {
            SceneManager.LoadScene("Setup");
            return;
        }

        playerData = new GameObject("PlayerData").AddComponent<PlayerData>();
        SimpleLocalization.setupLanguage = playerData.Language == string.Empty ? Application.systemLanguage : (SystemLanguage)Enum.Parse(typeof(SystemLanguage), playerData.Language);
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        StartCoroutine(TaskSetup());
    }

    private IEnumerator TaskSetup()
    {
        while (!SimpleLocalization.Instance.IsLoad)
        {
            yield return null;
        }
        Debug.Log("SimpleLocalization载入成功");
        uiManager = Instantiate(ResourcesLoad<UIManager>("pfb_UIManager"));
        DontDestroyOnLoad(uiManager);
        uiManager.PreInit();
        yield return null;
        float starttime = Time.time;
        onSetupFinish?.Invoke();

        resourceManager = gameObject.AddComponent<DNBResourceManager>();
        backgroundLightGO = new GameObject("Light");
        stageConfig = new StageConfig();
        resourceManager.LoadAsyn(stageConfig);
        Debug.Log("开始调用 ResourceManager.LoadAsyn");

        ExpirationTime4Ad = long.Parse(playerData.ExpirationTime4Ad);
        ExpirationTime4Heart = long.Parse(playerData.ExpirationTime4Heart);
        ExpirationTime4Revive = long.Parse(playerData.ExpirationTime4Revive);

        if (playerData.SelectedSkin == "Shining  Dot")
        {
            playerData.SetSkin(playerData.SelectedSkin, 1);
        }

        DontDestroyOnLoad(playerData.gameObject);
        StageManager.stageColorConfig = ResourcesLoad<StageColorConfig>("StageColorConfig");
        StageManager.backgroundlight = backgroundLightGO.AddComponent<SpriteRenderer>();
        StageManager.backgroundlight.sprite = ResourcesLoad<Sprite>("Light");
        StageManager.backgroundlight.transform.SetParent(Camera.main.transform);
        StageManager.backgroundlight.transform.localPosition = new Vector3(0, 0, 10);
        StageManager.backgroundlight.sortingOrder = -100;
        DontDestroyOnLoad(Camera.main.transform);

        skinConfig = ResourcesLoad<SkinConfig>("SkinConfig");

        ChangeBGColor(stageConfig[playerData.LastMusicID].id);
        uiManager.Init(playerData, skinConfig.dataList, stageConfig);
        poolManager = new GameObject("PoolManager").AddComponent<PoolManager>();
        DontDestroyOnLoad(poolManager.gameObject);
        audioSource = gameObject.GetComponent<AudioSource>();
        settingManager = uiManager.stageMenuPanel.settingPanel.GetComponent<SettingManager>();

        Application.targetFrameRate = 60;

        ShowPlayerItemPanel();

        Debug.Log("Facade Awake Finish");
        uiManager.stageMenuPanel.ChanggeTabColorFollowSceneColor(stageConfig[playerData.LastMusicID].StartColor);
        uiManager.LoadPanel.SetActive(true);
        uiManager.stageMenuPanel.gameObject.SetActive(false);
        uiManager.HidePlayerItemPanel();
        CloseHomePartcilSysytem();

        if (ssdk != null)
        {
            DontDestroyOnLoad(ssdk.gameObject);
        }

        this.gameObject.AddComponent<NotificationTest>().playerData = playerData;
        energyReply = playerData.gameObject.AddComponent<EnergyReply>();
        energyReply.Init();
        Debug.Log("开始等待resourceManager载入完毕");
        while (resourceManager.isLoading)
        {
            yield return null;
        }
        SceneManager.sceneLoaded += OnSceneLoaded;
        Debug.Log("开始载入场景");
        StartCoroutine(LoadMenu(starttime));
    }

    private IEnumerator LoadMenu(float starttime)
    {
        Debug.Log("LoadMenu");
        AsyncOperation sceneAsysnc = SceneManager.LoadSceneAsync("Menu");
        sceneAsysnc.allowSceneActivation = false;
        while ((sceneAsysnc.progress < 0.89999f) || (Time.time - starttime) < 3.6)
        {
            yield return null;
        }
        sceneAsysnc.allowSceneActivation = true;
        uiManager.stageMenuPanel.gameObject.SetActive(true);
        uiManager.ShowPlayerItemPanelAndHideReviveItem();
        uiManager.LoadPanel.SetActive(false);
        uiManager.stageMenuPanel.homePanel.SetActive(true);

        if (playerData.OpenGameCount == 1)
        {
#if UNITY_ANDROID
            AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("creatShortCut");
#endif
        }

        if(playerData.FinalLogTime== "0")
        {
            playerData.FinalLogTime = DateTime.Now.Ticks.ToString();
        }
        DateTime finalLogTime = new DateTime(long.Parse(playerData.FinalLogTime));
        int day = DateTime.Now.DayOfYear;
        //计算是否需要弹出欢迎回来界面
        if (playerData.OpenGameCount == 2 ||finalLogTime.DayOfYear!=day)
        {
            stopMenuBGMPlay4WelcomePanel = true;
            uiManager.welcomeBackPanel.gameObject.SetActive(true);
            playerData.RewardCount4Day = 0;
        }
        else
        {
            OpenHomePartcilSysytem();
        }

        string name = "Show_201";
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("u", GetUserInfo);
        PushEventButton.PushEvent(name, data);

        PushEventButton.PushOpenGameEvent("12");
    }

    private void OnApplicationFocus(bool focus)
    {
        Debug.Log("OnApplicationFocus:" + focus);
        if (!Application.isEditor && gameState == GameState.Play && !focus)
        {
            if (stageManager.enabled && !stageManager.waitEndAnim)
            {
                ShowPausePanelAndPasue();
            }
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            if (!focus && b4OpenGameCount)
            {
                b4OpenGameCount = false;
                playerData.OpenGameCount++;
                playerData.FinalLogTime = DateTime.Now.Ticks.ToString();
            }
        }
    }

    bool b4OpenGameCount = true;
    public void OnAppQuit()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (b4OpenGameCount)
            {
                b4OpenGameCount = false;
                playerData.OpenGameCount++;
                playerData.FinalLogTime = DateTime.Now.Ticks.ToString();
            }
        }
    }


    private void OnApplicationQuit()
    {
        Debug.Log("OnApplicationQuit");

        if (Application.platform != RuntimePlatform.Android)
        {
            playerData.OpenGameCount++;
            playerData.FinalLogTime = DateTime.Now.Ticks.ToString();
            b4OpenGameCount = false;
        }
    }

    public T ResourcesLoad<T>(string path) where T : UnityEngine.Object
    {
        return Resources.Load<T>(path);
    }

    public void OnReviveByRewardAdFinish()
    {
        UpdateResurrectionAndUI(playerData.Resurrection + 4);

        if (playerData.Energy > 0 || !HeartIsExpiration)
        {
            ReviveAfterPlayAnim();
        }
        else
        {
            ShowBuyEnergyPanelAndStopRevivePanelTimeCount();
        }
    }

    public void OnClickReviveByRewardAdButton()
    {
        uiManager.revivePanel.Pause();
    }
    public void ShowSnakeTouchAnim(Vector3 position)
    {
        poolManager.snakeTouchAnimPool.Allocate().transform.position = position;
    }

    public string GetLocalizationText(string key)
    {
        return SimpleLocalization.Instance.GetText(key);
    }

    public void SetStagePlayerListenerPanel(bool active)
    {
        if (uiManager && uiManager.stagePlayerListenerPanel)
        {
            uiManager.stagePlayerListenerPanel.SetActive(active);
        }
    }

    public bool RemovePopAds
    {
        get
        {
            return playerData.RemovePopAds == 1;
        }
        set
        {
            playerData.RemovePopAds = value ? 1 : 0;
        }
    }

    public bool SoundEffect
    {
        get
        {
            return playerData.Sound == 0 ? false : true;
        }
        set
        {
            playerData.Sound = value ? 1 : 0;
        }
    }

    public bool StorePanelActive()
    {
        
        if (uiManager.stageMenuPanel.storePanel.gameObject.activeSelf)
        {
            return true;
        }
        return false;
    }

    public bool IsShowStorePanel()
    {
        if (uiManager.BuyPlayerItem.transform.Find("Panel").gameObject.activeSelf)
        {
            return true;
        }
        return false;

    }

    public GameObject Skin(int id)
    {
        return skinConfig.dataList[id].pfb;
    }

    public void PlaySound(AudioClip audioClip)
    {
        if (SoundEffect)
        {
            poolManager.audioSourcePool.Allocate().PlayOnce(audioClip);
        }
    }

    public void PlaySound(string name, bool checkSoundEffect = true)
    {
        if ((!checkSoundEffect) || SoundEffect)
        {
            var clip = resourceManager.GetClip(name);
            if (clip == null)
            {
                Debug.LogWarning("尝试播放不存在的clip：" + name);
            }
            poolManager.audioSourcePool.Allocate().PlayOnce(clip);
        }
    }
}
