/*
 * Builds and runs the main menu. Initialize creates the store, home and settings panels from
 * resources and binds the home panel's widgets. It then lays out one button per stage in a
 * vertical list, packs runs of crown-unlocked stages into group boxes, and wires each stage's
 * lock, buy, listen and play controls. Start binds the bottom tabs, and each tab stores its show
 * and close calls in openAction and closeAction, which OnEnable and OnDisable replay. The
 * remaining public methods refresh a stage's diamond, crown, progress and lock display by stage
 * id, and Update quits on a double Escape press.
 */
using UnityEngine.UI;
using UnityEngine;
using System;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class StageMenuPanel : MonoBehaviour {
	/// <summary>
	/// Content node inside the home panel's scroll view. Initialize parents every stage button,
	/// group box, reward button and more-songs object to it, then sets its height from the finished
	/// layout.
	/// </summary>
	public Transform stageButtonParentNode;
	public StageConfig stageConfig;
	[Header("ChildrenPanel")]
	public GameObject homePanel;
	public StorePanel storePanel;
	public GameObject settingPanel;
	public MissionManager missionManager;

	public Text LastMusic;
	public Button playButton;
	public GameObject hometab;
	public GameObject Storetab;
	public GameObject Settingtab;
	public GameObject CD;
	[SerializeField]
	private Image CDMusicImage;
	/// <summary>
	/// Show and close calls of the bottom tab that was last turned on. OnEnable and OnDisable
	/// replay them, so reactivating this menu reopens that tab's panel. Start sets the home pair,
	/// and each tab toggle overwrites them when it turns on.
	/// </summary>
	public Action openAction;
	public Action closeAction;
	/// <summary>
	/// Time.time of the last Escape press that did not quit. It starts at zero.
	/// </summary>
	float finalClikTime;


	/// <summary>
	/// A stage with serial "7" shows as "7. Title". An empty serial shows only the title. The stage
	/// image goes onto the CD either way.
	/// </summary>
	public  void UpdateLastMusic(Stage stage) {
		if (stage.Serialnumber == string.Empty) {
			LastMusic.text = stage.stageName;
		} else {
			LastMusic.text = stage.Serialnumber + ". " + stage.stageName;
		}
		CDMusicImage.sprite = stage.stageimage;
	}
	/// <summary>
	/// Colorid indexes stageColorConfig.dataList directly, so it must be inside that list's range.
	/// All three tab backgrounds get the same sprite.
	/// </summary>
	public void ChanggeTabColorFollowSceneColor (int Colorid) {
		hometab.GetComponent<Image> ().sprite = StageManager.stageColorConfig.dataList[Colorid].NowTapBG;
		Storetab.GetComponent<Image> ().sprite = StageManager.stageColorConfig.dataList[Colorid].NowTapBG;
		Settingtab.GetComponent<Image> ().sprite = StageManager.stageColorConfig.dataList[Colorid].NowTapBG;
	}
	/// <summary>
	/// Unity calls OnEnable before Start, so on the first activation openAction is still null
	/// unless other code has set it, and nothing opens here.
	/// </summary>
	public void OnEnable() {
		if (openAction!=null)
		{
			openAction();
		}
	}
	void OnDisable()
	{
		if (closeAction!=null)
		{
			closeAction();
		}
	}
	/// <summary>
	/// Start reads homePanel and playButton, and Initialize assigns both, so they must already be
	/// set when Start runs.
	/// </summary>
	void Start () {

		//UI 初始化
		GameObject hometabIcon = hometab.transform.GetChild(0).gameObject;
		GameObject StoretabIcon = Storetab.transform.GetChild(0).gameObject;
		GameObject SettingtabIcon = Settingtab.transform.GetChild(0).gameObject;
		// A nonzero count means the top play button was pressed before, so its first-time marker
		// stays hidden.
		if (Facade.Instance.TopPlayBtnNum() != 0)
		{
			playButton.gameObject.transform.Find("Canvas/First").gameObject.SetActive(false);
		}

		// Every movement of the stage list, in either direction, calls DotLineFollowCD. The scroll
		// value itself is ignored.
		homePanel.transform.Find("Root/StageList").GetComponent<ScrollRect>().onValueChanged.AddListener((Vector2 UpOrDown) =>
			{
				Facade.Instance.DotLineFollowCD();
			}
		);

		//Start按钮点击事件
		playButton.onClick.AddListener(() =>
		{
			Facade.Instance.OnClickTopPlayBtn();
			playButton.gameObject.transform.Find("Canvas/First").gameObject.SetActive(false);
		});
		// The home tab's selected sprite is fetched once and captured by the handler below. The
		// store and settings tabs fetch their sprites on every toggle instead.
		Image hometabIconImage = hometabIcon.GetComponent<Image>();
		Sprite hometabIconImageSprite = Facade.Instance.GetSprite("icon_Bottom bar_home@2x");

		// Turning on enlarges the tab to 165x187 and its icon to 200x200, shows the home panel,
		// records the home pair for OnEnable and OnDisable, and sends "Show_201" with the user
		// info under key "u". Turning off returns the tab to 140x155 and the icon to 188x188.
		transform.Find("TabCanvas/Tabs/HomeTab").GetComponent<Toggle>().onValueChanged.AddListener((bool b) => {

			if(b){
				hometabIconImage.sprite = hometabIconImageSprite;
				hometab.GetComponent<RectTransform>().sizeDelta = new Vector2(165, 187);
				hometabIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 200);
				Facade.Instance.ShowHomePanel();
				openAction = Facade.Instance.ShowHomePanel;
				closeAction = Facade.Instance.CloseHomePanel;
				string EventId = "Show_201";
				Dictionary<string, string> key = new Dictionary<string, string>();
				key.Add("u", Facade.Instance.GetUserInfo);
				PushEventButton.PushEvent(EventId,key);

			}else{
				hometabIcon.GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_Bottom bar_home02@2x");
				hometab.GetComponent<RectTransform>().sizeDelta = new Vector2(140, 155);
				hometabIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(188, 188);
				Facade.Instance.CloseHomePanel();
			}
		});

		// Same pattern as the home tab, with the store sprites, the store panel and event
		// "Show_202".
		transform.Find ("TabCanvas/Tabs/StoreTab").GetComponent<Toggle>().onValueChanged.AddListener((bool b) => {

			if(b){
				StoretabIcon.GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_Bottom bar_store@2x");
				Storetab.GetComponent<RectTransform>().sizeDelta = new Vector2(165, 187);
				StoretabIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 200);
				Facade.Instance.ShowStorePanel();
				openAction = Facade.Instance.ShowStorePanel;
				closeAction = Facade.Instance.CloseStorePanel;
				string EventId = "Show_202";
				Dictionary<string, string> key = new Dictionary<string, string>();
				key.Add("u", Facade.Instance.GetUserInfo);
				PushEventButton.PushEvent(EventId,key);

			}else{
				StoretabIcon.GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_Bottom bar_store02@2x");
				Storetab.GetComponent<RectTransform>().sizeDelta = new Vector2(140, 155);
				StoretabIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(188, 188);
				Facade.Instance.CloseStorePanel();
			}
		});

		// Same pattern as the home tab, with the settings sprites, the settings panel and event
		// "Show_203".
		transform.Find ("TabCanvas/Tabs/SettingsTab").GetComponent<Toggle>().onValueChanged.AddListener((bool b) => {

			if(b){
				SettingtabIcon.GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_Bottom bar_setting@2x");
				Settingtab.GetComponent<RectTransform>().sizeDelta = new Vector2(165, 187);
				SettingtabIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 200);
				Facade.Instance.ShowSettingPanel();
				openAction = Facade.Instance.ShowSettingPanel;
				closeAction = Facade.Instance.CloseSettingPanel;
				string EventId = "Show_203";
				Dictionary<string, string> key = new Dictionary<string, string>();
				key.Add("u", Facade.Instance.GetUserInfo);
				PushEventButton.PushEvent(EventId,key);

			}else{
				SettingtabIcon.GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_Bottom bar_setting02@2x");
				Settingtab.GetComponent<RectTransform>().sizeDelta = new Vector2(140, 155);
				SettingtabIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(188, 188);
				Facade.Instance.CloseSettingPanel();
			}
		});

		// The missions tab only switches the mission manager on or off. openAction and closeAction
		// keep pointing at the last of the other three tabs.
		transform.Find ("TabCanvas/Tabs/MissionsTab").GetComponent<Toggle>().onValueChanged.AddListener((bool b) => {

			missionManager.gameObject.SetActive(b);
		});
		// Default pair until a tab toggle turns on and replaces it.
		openAction = Facade.Instance.ShowHomePanel;
		closeAction = Facade.Instance.CloseHomePanel;

	}
	//----------------------UIAPI-----------------------------
	public int GetStageDiamondNum(int id)
	{
		// The stageConfig indexer looks stages up by id. The field is assigned partway through
		// Initialize, so these helpers need Initialize to have run.
		return stageConfig[id].diamondMaxNum;
	}
	public void UpdateGotCrownNumUI(int id , int num)
	{
		stageConfig[id].UpdateGotCrownNumUI (num, Facade.Instance.GetSprite("icon_list_crown_hover"));
	}
	public void UpdateStageTopDiamondUI(int id , int diamond) 
	{
		Stage stage = stageConfig[id];
		// For example, diamond 3 and diamondMaxNum 5 show as "3/5".
		stage.gotDiamondText.text = diamond+"/"+stage.diamondMaxNum;
	}


	void OnApplicationQuit()
	{
		// Unity calls OnApplicationQuit before the shutdown OnDisable, so clearing both actions
		// here stops OnDisable from calling the Facade during quit.
		closeAction = null;
		openAction =null;
	}

	/// <summary>
	/// 更新进度以及皇冠
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="progress">Progress.</param>
	/// <param name="crown">Crown.</param>
	public void UpdateProgressAndCrownUI(int id , int progress , int crown)
	{
		// A progress of 100 hides the progress text and shows filled crowns. Any other nonzero
		// value moves the line and diamond icon left to make room and shows the progress text
		// instead of the crowns. A progress of 0 uses the compact layout and shows the crown node
		// without refilling it here.
		Stage stage = stageConfig[id];
		if (progress == 100) 
		{
			//调整布局
			stage.line.localPosition = new Vector3(-80.5f,-67.5f,0);
			stage.diamondIcon.localPosition = new Vector3(-36.5f,-67.5f,0);
			//隐藏进度文本
			if (stage.stageProgressText != null)
				stage.stageProgressText.gameObject.SetActive(false);
			//显示皇冠
			stage.crownParentNode.SetActive(true);
			//更新皇冠ui
			stage.UpdateGotCrownNumUI(crown,Facade.Instance.GetSprite("icon_list_crown_hover"));
		}
		else if (progress != 0)
		{
			//调整布局
			stage.line.localPosition = new Vector3(-161.7f,-65.8f,0);
			stage.diamondIcon.localPosition = new Vector3(-113.2f,-66.7f,0);
			//隐藏皇冠
			stage.transform.Find("UnLockPanel/GotCrowns").gameObject.SetActive(false);
			//打开进度文本
			stage.stageProgressText.gameObject.SetActive(true);
			stage.UpdateProgressTextUI(progress);
		}
		else
		{
			//调整布局
			stage.line.localPosition = new Vector3(-80.5f,-67.5f,0);
			stage.diamondIcon.localPosition = new Vector3(-36.5f,-67.5f,0);
			//隐藏进度文本
			stage.stageProgressText.gameObject.SetActive(false);
			//打开皇冠
			stage.transform.Find("UnLockPanel/GotCrowns").gameObject.SetActive(true);
		}
	}

	//--------------------------------------------------------

	public void UnlockStageUI(int id)
	{
		//隐藏锁Icon
		if(stageConfig[id].unlockType == Stage.UnlockType.Crown)
		{
			// Crown-unlocked stages lose the lock icon. Other types keep it visible, because for
			// Buy stages Initialize turns that icon into the listen toggle.
			stageConfig[id].transform.Find("LockedIcon").gameObject.SetActive(false);
		}
		else
		{
			stageConfig[id].transform.Find("LockedIcon").gameObject.SetActive(true);
		}
		//销毁界面
		GameObject.Destroy(stageConfig[id].transform.Find("LockedPanel").gameObject);
		//激活UnlockedUI界面
		stageConfig[id].transform.Find("UnLockPanel").gameObject.SetActive(true);
		//改变UnlockedUI颜色
		//钻石
		stageConfig[id].transform.Find("UnLockPanel/DiamondIcon").GetComponent<Image>().color = new Color(1, 1, 1, 1);
		//数字
		stageConfig[id].transform.Find("UnLockPanel/PlayButton/PlayButton/Text").GetComponent<Text>().color = Facade.Instance.BGColor();
	}

	//--------------------------------------------------------
	//初始化
	public void Initialize(PlayerData playerData , StageConfig stageConfig)
	{
		//生成商店界面
		storePanel = Instantiate(Facade.Instance.ResourcesLoad<StorePanel>("pfb_StorePanelRoot"));
		// The store, home and settings panels are all kept alive across scene loads.
		DontDestroyOnLoad(storePanel.gameObject);
		//生成主页面
		homePanel = Instantiate(Facade.Instance.ResourcesLoad<GameObject>("pfb_HomePanel"));
		//绑定UI元素
		LastMusic = homePanel.transform.Find("Root/StageList/Viewport/AllChanggedUI/LastMusicText").GetComponent<Text>();
		// Play, CD and MusicImage are looked up next to LastMusicText, so these lookups depend on
		// the home panel prefab's hierarchy.
		playButton = LastMusic.transform.parent.Find("Play").GetComponent<Button>();
		stageButtonParentNode = homePanel.transform.Find("Root/StageList/Viewport");
		CD = LastMusic.transform.parent.Find("Canvas/CD").gameObject;
		CDMusicImage = LastMusic.transform.parent.Find("MusicImage").GetComponent<Image> ();
		//不销毁
		DontDestroyOnLoad(homePanel);
		//生成设置界面
		settingPanel = Instantiate(Facade.Instance.ResourcesLoad<GameObject>("pfb_SettingPanel"));
		DontDestroyOnLoad(settingPanel);
		// This uses the stageConfig parameter, because the field is only assigned a few lines
		// below. LastMusicID must be a valid index into it.
		UpdateLastMusic (stageConfig [playerData.LastMusicID]);
		missionManager = transform.Find("MissionsPanel").GetComponent<MissionManager>();
		missionManager.Init(playerData);
		this.stageConfig = stageConfig;
		float stageButtonVerticalGap = 270f;//每个关卡按钮之间的间隔。

		GameObject pfb_stageButton = Resources.Load<GameObject>("pfb_StageButton"),
		pfb_stageGroup = Resources.Load<GameObject>("pfb_StageGroup");
		bool displayGuide = Facade.Instance.IsFirstOpenGame;
		// Starting y is -800 when the guide shows and -1006 otherwise. beginPosition.y moves down
		// as each free-standing button or finished group is placed.
		Vector2 beginPosition = new Vector2(0,displayGuide ? -800f : -1006f);
		// -1 means no group is open. Any other value is the crown count shared by the open group,
		// and in that state lastStageGroup has always been set.
		int unlockCrownNum = -1;
		Transform lastStageGroup = null;
		// Position of the next button inside the open group, measured from the group's top.
		Vector3 buttonPosition = Vector3.zero;
		// Starts at 1 and goes up once per stage. It is used only for the guide spacing near the
		// end of the loop.
		int stageCount = 1;//用于计数
		Transform rewardButton = Instantiate(Facade.Instance.ResourcesLoad<Transform>("pfb_RewardFreeDiamonds"),stageButtonParentNode);
		rewardButton.localPosition = new Vector3(512,displayGuide ? -1710:-919.87f,0);
		GameObject morepfb = Instantiate(Facade.Instance.ResourcesLoad<GameObject>("MoreSongs"),stageButtonParentNode);
		// The more-songs item sits below the list. For example, with 10 stages its y is -1210 -
		// 2700 = -3910.
		morepfb.transform.localPosition = new Vector3(512,-1210-270*stageConfig.stageList.Count,0);

		// All listen toggles join this group, so at most one preview toggle is on at once.
		// allowSwitchOff lets all of them be off.
		ToggleGroup group = gameObject.AddComponent<ToggleGroup>();
		group.allowSwitchOff = true;

		// The foreach variable is fresh on each pass, so each closure below captures its own
		// stage.
		foreach (Stage stage in stageConfig.stageList)
		{
			// Example trace from y -1006: a free stage goes at -1006, leaving -1276. A crown-10
			// stage then opens a group at (-10,-1276) with its button at (10,-55), and a second
			// crown-10 stage goes at -325.
			if(unlockCrownNum==-1)//当前没有分组
			{
				if(stage.unlockType == Stage.UnlockType.Crown)
				{
					unlockCrownNum = stage.unlockCrownNum;
					lastStageGroup = Instantiate<GameObject>(pfb_stageGroup,stageButtonParentNode).transform;
					// Only this first kind of group is shifted 10 left with buttons 10 right.
					// Groups opened below use x 0 for both.
					lastStageGroup.transform.localPosition = beginPosition-new Vector2(10,0);
					buttonPosition = new Vector3(10,-55);
					lastStageGroup.Find("RequiredText").GetComponent<LocalizationText>().func +=  delegate(string x) {
						return string.Format(x,stage.unlockCrownNum);
					};
					stage.transform = Instantiate(pfb_stageButton,lastStageGroup).transform;
					stage.transform.localPosition = buttonPosition;
					buttonPosition.y -= stageButtonVerticalGap;
				}
				else
				{
					stage.transform = Instantiate(pfb_stageButton,stageButtonParentNode).transform;
					stage.transform.localPosition = beginPosition;
					beginPosition.y -= stageButtonVerticalGap;
				}
			}
			else if(stage.unlockType == Stage.UnlockType.Crown)//按皇冠解锁的关卡分组
			{
				// Stages with the same crown count as the open group are stacked inside it, 270
				// apart.
				if(stage.unlockCrownNum == unlockCrownNum)
				{
					stage.transform = Instantiate(pfb_stageButton,lastStageGroup).transform;
					stage.transform.localPosition = buttonPosition;
					buttonPosition.y -= stageButtonVerticalGap;
				}
				else
				{
					unlockCrownNum = stage.unlockCrownNum;
					(lastStageGroup as RectTransform).sizeDelta = new Vector2(1041,- buttonPosition.y);
					beginPosition.y -= - buttonPosition.y;
					lastStageGroup = Instantiate(pfb_stageGroup,stageButtonParentNode).transform;
					lastStageGroup.transform.localPosition = beginPosition;
					buttonPosition = new Vector3(0,-55);
					lastStageGroup.Find("RequiredText").GetComponent<LocalizationText>().func +=  delegate(string x) {
						return string.Format(x,stage.unlockCrownNum);
					};
					stage.transform = Instantiate(pfb_stageButton,lastStageGroup).transform;
					stage.transform.localPosition = buttonPosition;
					buttonPosition.y -= stageButtonVerticalGap;
				}
			}
			else//其余关卡，与分组无关的实例化
			{
				// A non-crown stage after a group closes the group the same way, then is placed
				// freely.
				unlockCrownNum = -1;
				(lastStageGroup as RectTransform).sizeDelta = new Vector2(1041,- buttonPosition.y);
				beginPosition.y -= - buttonPosition.y;
				stage.transform = Instantiate(pfb_stageButton,stageButtonParentNode).transform;
				stage.transform.localPosition = beginPosition;
				beginPosition.y -= stageButtonVerticalGap;
			}
			// Stages whose id is above 14 show the Festival child.
			if(stage.id > 14)
			{
				stage.transform.Find("Festival").gameObject.SetActive(true);
			}
			//初始化基本信息
			//相关Text组件
			var authorText = stage.transform.Find("Author").GetComponent<Text>();
			authorText.text = stage.author;

			stage.loadingProgressImage = stage.transform.Find("bg/StageImage/LoadProgress").GetComponent<Image>();
			stage.line = stage.transform.Find("UnLockPanel/lin");//快速定位...
			stage.diamondIcon = stage.transform.Find("UnLockPanel/DiamondIcon") as RectTransform;//快速定位...
			// An empty serial hides the label. Otherwise the serial text is written into it.
			if(stage.Serialnumber == string.Empty)
			{
				stage.transform.Find("bg/Label").gameObject.SetActive(false);
			} 
			else
			{
				stage.transform.Find("bg/Label/MusicID").GetComponent<Text>().text = stage.Serialnumber;
			}
			var stageNameText = stage.transform.Find("Label").GetComponent<Text>();
			stageNameText.text = stage.stageName;
			stageCount += 1;//进行计数 
			//设置music图片
			stage.transform.Find("bg/StageImage").GetComponent<Image>().sprite = stage.stageimage;

			// A zero from GetStageUnlocked means locked. Any other value means unlocked.
			bool isUnlock = playerData.GetStageUnlocked(stage.id.ToString()) == 0 ? false : true;
			if(stage.unlockType == Stage.UnlockType.Buy)
			{
				Facade.Instance.BuyStages.Add(stage.transform.gameObject);
			}
			// Free stages never take this branch, even if their unlock was never recorded.
			if (stage.unlockType != Stage.UnlockType.Free && !isUnlock)
			{
				//初始化解锁条件
				if(stage.unlockType == Stage.UnlockType.Crown)
				{
					//相关字体颜色
					authorText.color = new Color(1, 1, 1, 0.4f);
					stageNameText.color = new Color(1, 1, 1, 0.4f);
					// A crown-locked stage keeps only the crown sub-panel, and a buy-locked stage
					// keeps only the buy sub-panel.
					GameObject.Destroy(stage.transform.Find("LockedPanel/UnlockByBuy").gameObject);
					stage.transform.Find("LockedPanel/UnlockByCrown/UnlockNeedCrownNum").GetComponent<LocalizationText>().func += delegate(string x) 
					{
						return string.Format(x,stage.unlockCrownNum);
					};
					stage.transform.Find("LockedPanel/DiamondIcon").GetComponent<Image>().color = new Color(1, 1, 1, 0.4f);
					stage.transform.Find("LockedPanel/CanGotDiamondNumText").GetComponent<Text>().color = new Color(1, 1, 1, 0.4f);
					stage.transform.Find("LockedPanel/UnlockByCrown/CrownIcon").GetComponent<Image>().color = new Color(1, 1, 1, 0.4f);
					stage.transform.Find("LockedPanel/UnlockByCrown/CrownIcon").GetComponent<Image>().color = new Color(1, 1, 1, 0.4f);
					stage.transform.Find("LockedPanel/UnlockByCrown/UnlockNeedCrownNum").GetComponent<Text>().color = new Color(1, 1, 1, 0.4f);
				}
				else if(stage.unlockType == Stage.UnlockType.Buy)
				{
					stage.transform.Find("LockedPanel").GetComponent<Image>().color = new Color(1, 1, 1, 0);
					stage.transform.Find("LockedPanel/DiamondIcon").GetComponent<Image>().color = new Color(1, 1, 1, 0.4f);
					GameObject.Destroy(stage.transform.Find("LockedPanel/UnlockByCrown").gameObject);
					GameObject.Destroy(stage.transform.Find("bg/Label").gameObject);
					stage.transform.Find("LockedPanel/UnlockByBuy/BuyButton/BuyButton/DiamondIcon (1)/UnlcokPrices").GetComponent<Text>().text = stage.unlockDiamondNum.ToString();
					// The price is written both as the text and as the LocalizationText key.
					stage.transform.Find("LockedPanel/UnlockByBuy/BuyButton/BuyButton/DiamondIcon (1)/UnlcokPrices").GetComponent<LocalizationText>().key = stage.unlockDiamondNum.ToString();
					GameObject Lockicon = stage.transform.Find("LockedIcon").gameObject;
					Image lockIoconimage = Lockicon.transform.GetChild(0).GetComponent<Image>();
					lockIoconimage.sprite = Facade.Instance.GetSprite("icon_home_player");
					Toggle onlockIcon = Lockicon.GetComponent<Toggle>();
					onlockIcon.group = group;
					CDRotate cdr = stage.transform.Find("bg/StageImage").GetComponent<CDRotate>();
					// Each on or off change passes the new state, clip, id, icon image and CD
					// rotator to TryListenMusci.
					onlockIcon.onValueChanged.AddListener((bool ison) =>
						{
							Facade.Instance.TryListenMusci(stage.clipName, stage.id,ison , Lockicon.transform.GetChild(0).GetComponent<Image>(),cdr);
						}
					);
					Button buybutton =stage.transform.Find("LockedPanel/UnlockByBuy/BuyButton").GetComponent<Button>();
					buybutton.onClick.AddListener(()=>{
						Facade.Instance.TryBuyStageWithDiamond(stage.id);
					});
					// This second listener on the same button sends the unlock event. UnityEvent
					// runs it after the purchase listener added above.
					buybutton.gameObject.GetComponent<Button>().onClick.AddListener(() => 
					{
						PushEventButton.PushEvent("201_U_"+stage.id,"410",PushEventButton.AdType.ad000+stage.id.ToString() ,PushEventButton.PushEventType.Unlock.ToString());
					});
					Button freePlay = stage.transform.Find("LockedPanel/UnlockByBuy/TryButton").GetComponent<Button>();
					freePlay.onClick.AddListener(() => 
						{
							// The stage id goes into the static freePlayID before the reward ad is
							// requested.
							AdsEvent.freePlayID = stage.id;
							AdsManager.Instance.ShowRewardAd("r_free_play",PushEventButton.AdButton.AD201_504_,stage.id.ToString());
						}
					);
					stage.transform.Find("UnLockPanel/DiamondIcon").GetComponent<Image>().color = new Color(1, 1, 1, 0.4f);
					stage.transform.Find("LockedPanel/CanGotDiamondNumText").GetComponent<Text>().color = new Color(1, 1, 1, 0.4f);
				}
				// The maximum diamond count is shown on the locked panel for both crown and buy
				// locks.
				stage.transform.Find("LockedPanel/CanGotDiamondNumText").GetComponent<Text>().text = stage.diamondMaxNum.ToString();
				//激活锁住UI
				stage.transform.Find("UnLockPanel").gameObject.SetActive(false);
				stage.transform.Find("LockedPanel").gameObject.SetActive(true);
			}
			else
			{
				//存储解锁数据
				if (isUnlock)
				{
					// An unlocked Buy stage keeps its lock icon as a listen toggle. Its unlock
					// flag is written back as 1, and it swaps to the unlocked panel.
					if(stage.unlockType == Stage.UnlockType.Buy)
					{
						stage.transform.Find("LockedIcon").gameObject.SetActive(true);
						stage.transform.Find("LockedIcon/LockedIcon").GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_home_player");
						Toggle onlockIcon = stage.transform.Find("LockedIcon").GetComponent<Toggle>();
						onlockIcon.group = group;
						CDRotate cdr = stage.transform.Find("bg/StageImage").GetComponent<CDRotate>();
						Image listenImage = stage.transform.Find("LockedIcon").transform.GetChild(0).GetComponent<Image>();
						onlockIcon.onValueChanged.AddListener((bool ison) =>
							{
								Facade.Instance.TryListenMusci(stage.clipName,stage.id,ison,listenImage,cdr);
							}
						);
						playerData.SetStageUnlocked(stage.id.ToString(),1);
						GameObject.Destroy(stage.transform.Find("LockedPanel").gameObject);
						stage.transform.Find("UnLockPanel").gameObject.SetActive(true);
					}
					else
					{
						// Destroy takes effect only after the current frame, so the Find calls
						// below still return these objects this frame.
						GameObject.Destroy(stage.transform.Find("LockedPanel").gameObject);
						GameObject.Destroy(stage.transform.Find("LockedIcon").gameObject);
					}
				}
				//解锁免费
				if(stage.unlockType == Stage.UnlockType.Free)
				{
					// A Free stage is recorded as unlocked on every Initialize. If it was already
					// unlocked, its LockedPanel and LockedIcon were destroyed above, and that
					// deferral keeps these lookups working.
					playerData.SetStageUnlocked(stage.id.ToString(),1);
					stage.transform.Find("LockedIcon").gameObject.SetActive(false);
					GameObject.Destroy(stage.transform.Find("LockedPanel").gameObject);
					stage.transform.Find("UnLockPanel").gameObject.SetActive(true);
				}

			}
			if(stage.unlockType == Stage.UnlockType.Buy)
			{
				Facade.Instance.BuyStages.Add(stage.transform.gameObject);
			}
			// These references are bound for locked stages too, because UnLockPanel is only
			// deactivated, never destroyed.
			stage.gotDiamondText = stage.transform.Find("UnLockPanel/DiamondIcon/GotDiamondText").GetComponent<Text>();
			stage.UpdateGotDiamondNumUI(playerData.GetStageTopDiamond(stage.id.ToString()));
			stage.stageProgressText = stage.transform.Find("UnLockPanel/StageProgressText").GetComponent<Text>();
			stage.crownParentNode = stage.transform.Find("UnLockPanel/GotCrowns").gameObject;
			stage.crownSpriteArray = stage.crownParentNode.GetComponentsInChildren<Image>(true);
			//根据进度显示ui
			float progress = playerData.GetStageProgress(stage.id.ToString());
			// Progress strictly between the two ends shows the progress text and hides the crowns.
			// Exactly 0 or 100 shows the crowns in the compact layout.
			if(progress != 100 && progress != 0)
			{
				//激活ProgressText
				stage.crownParentNode.SetActive(false);
				stage.UpdateProgressTextUI(playerData.GetStageProgress(stage.id.ToString()));
			}
			else
			{
				stage.stageProgressText.gameObject.SetActive(false);
				stage.line.localPosition = new Vector3(-80.5f,-67.5f,0);
				stage.diamondIcon.localPosition = new Vector3(-36.5f,-67.5f,0);
				//激活crown
				stage.UpdateGotCrownNumUI(playerData.GetCrown(stage.id.ToString()),Facade.Instance.GetSprite("icon_list_crown_hover"));
			}
			//绑定打开按钮
			stage.transform.Find("UnLockPanel/PlayButton").GetComponent<Button>().onClick.AddListener(()=>
				{
				// The event value is "1" when OnMenuSceneClickPlay returns true and "0" otherwise.
				bool played = Facade.Instance.OnMenuSceneClickPlay(stage.id , true);
					PushEventButton.PushEvent("201_P_"+stage.id, played ? "1":"0", "000","Play");
				}
			);
			//新手引导时的位置调整
			if(displayGuide)
			{
				// With the guide shown, one extra 193.8 gap is added once the third stage has been
				// processed and stageCount has reached 4.
				if(stageCount == 4) beginPosition.y -= 193.8f;
			}
		}
		// A trailing group is not closed inside the loop, so its height plus 48 is added here. The
		// content height is then -beginPosition.y + 480.
		if (unlockCrownNum != -1) 
		{
			beginPosition.y -= - buttonPosition.y;
			beginPosition.y -= 48; 
		}
		(stageButtonParentNode as RectTransform).sizeDelta = new Vector2((stageButtonParentNode as RectTransform).sizeDelta.x,-beginPosition.y+480) ;
	}
	private void Update() 
	{
		// Example: Escape at 3.0s shows the message and stores 3.0, and a second press at 3.3s
		// quits because 0.3 < 0.5. Because finalClikTime starts at zero, a press within the first
		// 0.5s of play quits at once.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			float nowClickTime = Time.time;
			if(nowClickTime-finalClikTime<0.5f)
			{
				Debug.Log("Quit");
				Facade.Instance.OnAppQuit();
				Application.Quit();
			}
			else
			{
				finalClikTime = nowClickTime;
				Facade.Instance.ShowMessagePanel(SimpleLocalization.Instance.GetText("Double click to quit"),false, true);
			}
		}
	}
}
