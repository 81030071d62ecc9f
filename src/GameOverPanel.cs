/*
 * Fills and animates the end-of-stage result panel. Show sets the texts and picks which buttons
 * are visible. It then builds a tree of ActionQueue nodes on the Facade queue. The slide-in node
 * from PlayShowPanelAnim gets the progress and score count-up, the staggered crowns and the reward
 * diamond hints chained onto it, while the side ad buttons slide in on a separate node. Flying
 * diamonds credit the player through Facade as they land. Show also sets m_NextStageID and
 * bShowDoublePanel, which the button listeners registered in Start read at click time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public sealed class GameOverPanel : MonoBehaviour
{
	[SerializeField]
	private Text Musicname;

	[SerializeField]
	private Button quitButton;

	[SerializeField]
	private Text textScore;

	[SerializeField]
	private Text textProgress;

	[SerializeField]
	private Text textProgressCenter;

	[SerializeField]
	private Text textProgressLeft;

	[SerializeField]
	private Slider progressSlider;

	[SerializeField]
	private Text textGotDiamond;

	[SerializeField]
	private Text bestScoreText;

	[SerializeField]
	private GameObject newBestGameObject;

	[SerializeField]
	private GameObject restartButtonGO;

	[SerializeField]
	private GameObject nextStageButtonGO;

	[SerializeField]
	private GameObject doubleRewardButtonGO;

	[SerializeField]
	private Image[] crownImage;

	[SerializeField]
	private CanvasGroup[] finalRewardDiamondHint;

	[SerializeField]
	private AnimationCurve crownAnimCurve;

	[SerializeField]
	private AnimationCurve diamondAnimCurve;

	[SerializeField]
	private float crownAnimTime;

	[SerializeField]
	private float rewardDimaondHintMoveTime;

	[SerializeField]
	private float flyDiamondDisperseTime;

	[SerializeField]
	private float flyDiamondMoveSpeed;

	[SerializeField]
	private float progressMinValue = 0.1f;

	[SerializeField]
	private Canvas gameOverCanvas;

	[SerializeField]
	private CanvasGroup canvasGroup;

	[SerializeField]
	private NativeShareScript shareScript;

	[SerializeField]
	private Transform freeDiamondButton;

	[SerializeField]
	private Transform removePopupAdButton;

	[SerializeField]
	private Gradient crownShowGradient;

	[SerializeField]
	private AnimationCurve diamondRewardShowGradient;

	[SerializeField]
	private AnimationCurve diamondRewardHideGradient;

	[SerializeField]
	private GameObject doubleRewardHintPanel;

	/// <summary>
	/// Holds -1 when there is no next stage. Show sets it, and so does the double reward click; the
	/// next-stage listener reads it.
	/// </summary>
	private int m_NextStageID = -1;

	/// <summary>
	/// True while the double reward button is offered. The first quit or escape press clears it and
	/// opens the hint panel instead of leaving.
	/// </summary>
	private bool bShowDoublePanel;

	/// <summary>
	/// The diamond parameter is the count collected out of stageDiamondCount. rewardDiamond holds
	/// final-reward slot indices, and progress is the bar fraction from 0 to 1.
	/// </summary>
	public void Show(string MusicName, int crownNum, int diamond, List<int> rewardDiamond, int score, int topScore, float progress, int stageDiamondCount, bool showDoubleRewardButton, bool playFlower, int rewardDiamonds, int finalRewardCount)
	{
		doubleRewardHintPanel.SetActive(value: false);
		// This delay is pushed before PlayShowPanelAnim pushes the slide-in action, so it sits
		// ahead of it in the queue.
		Facade.Instance.actionQueue.PushAction(new DelayAction(1f).Update);
		ActionQueue.Node node = PlayShowPanelAnim();
		Musicname.text = MusicName;
		// The comparison is strict, so tying the top score does not count as a new best.
		bool newBest = score > topScore;
		shareScript.shareText = (newBest ? string.Format(SimpleLocalization.Instance.GetText("New High Score:{0}!! Can you Beat me like a Master of Rhythm?"), score) : SimpleLocalization.Instance.GetText("Amazing Game!! Let's play together!!"));
		newBestGameObject.SetActive(value: false);
		bestScoreText.gameObject.SetActive(value: true);
		bestScoreText.text = SimpleLocalization.Instance.GetText("Best") + " " + topScore;
		float targetProgress = progress;
		// A full bar takes 2 seconds, so progress 0.75 fills in 1.5 s. With progress 0,
		// progressTime is 0: the first tick with a positive dt gives infinity, which clamps to 1
		// and ends the fill at once.
		float progressTime = targetProgress * 2f;
		progressSlider.value = 0f;
		textScore.text = "0";
		textProgressLeft.text = "0%";
		float timeCount4ProgressSlider = 0f;
		textProgressCenter.gameObject.SetActive(value: false);
		textProgress.gameObject.SetActive(value: false);
		textProgressLeft.gameObject.SetActive(value: true);
		// Each tick advances the timer, lerps the bar toward targetProgress and picks one of three
		// labels by band. For example, with target 0.8, halfway gives 0.4 and shows "40%" on
		// textProgress; later 0.6 switches to the centre label.
		node.Attacth2SelfNextNode(new ActionQueue.Node().PushAction((float dt) => {
            timeCount4ProgressSlider += dt;
            float fillFraction = timeCount4ProgressSlider / progressTime;
            if (fillFraction > 1f)
            {
                fillFraction = 1f;
            }
            float shownProgress = Mathf.Lerp(0f, targetProgress, fillFraction);
            progressSlider.value = shownProgress;
            // Both values are checked, so a bar that ends at or below 0.56 never switches to the
            // centre label.
            if (shownProgress > 0.56 && targetProgress > 0.56)
            {
                if (!textProgressCenter.gameObject.activeSelf)
                {
                    textProgressCenter.gameObject.SetActive(value: true);
                    textProgress.gameObject.SetActive(value: false);
                }
                textProgressCenter.text = ((int)(shownProgress * 100f)).ToString() + "%";
            }
            else if (shownProgress < 0.15)
            {
                textProgressLeft.text = ((int)(shownProgress * 100f)).ToString() + "%";
            }
            else
            {
                // The swap from the left label to the moving label happens once; after that, only
                // the text updates.
                if (textProgressLeft.gameObject.activeSelf)
                {
                    textProgress.gameObject.SetActive(value: true);
                    textProgressLeft.gameObject.SetActive(value: false);
                }
                textProgress.text = ((int)(shownProgress * 100f)).ToString() + "%";
            }
            // The score counts up with the same fraction as the bar, so both finish together; the
            // int cast truncates.
            textScore.text = ((int)(score * fillFraction)).ToString();
            // This uses the same condition as the return value, so the new-best swap and its sound
            // happen on the tick that ends the action.
            if (newBest && timeCount4ProgressSlider > progressTime)
            {
                bestScoreText.gameObject.SetActive(value: false);
                newBestGameObject.SetActive(value: true);
                Facade.Instance.PlaySound("HigherScore2");
            }
            return timeCount4ProgressSlider > progressTime;
        }));

		textGotDiamond.text = diamond + "/" + stageDiamondCount;
		PlayCrownAnimAndShowGotCrown(crownNum, node);
		bShowDoublePanel = false;
		// Called after the crown nodes are attached to the same slide-in node.
		GetRewardDiamondAfterShowRewardDimaondHint(rewardDiamond, node, finalRewardCount);
		m_NextStageID = Facade.Instance.GetNextStageID();
		// The double reward option wins whenever an ad is ready. Otherwise the next-stage button
		// appears only for progress exactly 1.0 with a next stage; every other case shows restart.
		// The stored reward is rewardDiamonds + diamond, so 30 and 5 give 35.
		if (showDoubleRewardButton && AdsManager.Instance.IsRewardReady())
		{
			ItemGetData item = new ItemGetData
			{
				type = ItemType.Diamond,
				value = rewardDiamonds + diamond
			};
			Facade.Instance.PushItemGetData4DoubleReward(item);
			doubleRewardButtonGO.SetActive(value: true);
			restartButtonGO.SetActive(value: false);
			nextStageButtonGO.SetActive(value: false);
			bShowDoublePanel = true;
		}
		else if (progress == 1.0 && m_NextStageID != -1)
		{
			doubleRewardButtonGO.SetActive(value: false);
			restartButtonGO.SetActive(value: false);
			nextStageButtonGO.SetActive(value: true);
		}
		else
		{
			nextStageButtonGO.SetActive(value: false);
			doubleRewardButtonGO.SetActive(value: false);
			restartButtonGO.SetActive(value: true);
		}
		// Each side button moves from offscreenX to stopX over duration, then takes 0.2 s to
		// settle at settleX. node2 is pushed on its own, not chained to the panel node.
		float settleX = -175.35f;
		float offscreenX = -1080f;
		float stopX = -130f;
		float duration = 0.4f;
		ActionQueue.Node node2 = new ActionQueue.Node();
		Facade.Instance.actionQueue.PushNode(node2);
		float y = -152f;
		freeDiamondButton.gameObject.SetActive(value: false);
		if (Facade.Instance.CanPlayRewardAd)
		{
			freeDiamondButton.GetComponent<Button>().interactable = true;
			MoveAction moveAction = new MoveAction();
			moveAction.Init(freeDiamondButton, duration, new Vector3(offscreenX, y), new Vector3(stopX, y), backward: false, null, ignoreTimeScale: false);
			ActionQueue.Node node3 = new ActionQueue.Node().PushAction(moveAction.Update);
			MoveAction moveAction2 = new MoveAction(freeDiamondButton, 0.2f, new Vector3(stopX, y), new Vector3(settleX, y), false, null, false, 0f);
			node3.Attacth2SelfNextNode(new ActionQueue.Node().PushAction(moveAction2.Update));
			node2.Attacth2SelfNextNodeReturnNext(node3);
			// Lowering y by 198 stacks the remove-ads button below the free diamond button. When
			// the free diamond button is not shown, the remove-ads button takes y -152.
			y -= 198f;
		}
		removePopupAdButton.gameObject.SetActive(value: false);
		if (!Facade.Instance.RemovePopAds)
		{
			MoveAction moveAction3 = new MoveAction();
			moveAction3.Init(removePopupAdButton, duration, new Vector3(offscreenX, y), new Vector3(stopX, y), backward: false, null, ignoreTimeScale: false, 0.3f);
			ActionQueue.Node node4 = new ActionQueue.Node().PushAction(moveAction3.Update);
			MoveAction moveAction4 = new MoveAction(removePopupAdButton, 0.2f, new Vector3(stopX, y), new Vector3(settleX, y), false, null, false, 0f);
			node4.Attacth2SelfNextNode(new ActionQueue.Node().PushAction(moveAction4.Update));
			node2.Attacth2SelfNextNodeReturnNext(node4);
		}
	}

	/// <summary>
	/// Places the panel 3000 units below its start point so it stays off screen until the first
	/// tick. It activates the panel and returns the node of an action that fades alpha in while
	/// lerping from (0,-500) to the origin over 0.6 s.
	/// </summary>
	private ActionQueue.Node PlayShowPanelAnim()
	{
		float time = 0f;
		Vector3 gameOverPanelStartPosition = new Vector3(0f, -500f);
		Transform panelTransform = canvasGroup.transform;
		panelTransform.localPosition = gameOverPanelStartPosition - new Vector3(0f, 3000f);
		base.gameObject.SetActive(value: true);
		return Facade.Instance.actionQueue.PushAction((float deltaTime) => {
            float duration = 0.6f;
            time += deltaTime;
            // On overrun, the final position and alpha are set exactly, so no part-way values
            // remain.
            if (time > duration)
            {
                panelTransform.localPosition = Vector3.zero;
                canvasGroup.alpha = 1f;
                return true;
            }
            canvasGroup.alpha = time / duration;
            panelTransform.localPosition = Vector3.Lerp(gameOverPanelStartPosition, Vector3.zero, time / duration);
            return false;
        });
	}

	/// <summary>
	/// Hides every crown, then gives each earned crown i a delay of crownAnimTime * i before its
	/// sound, colour gradient and scale. With crownAnimTime 0.3 and 3 crowns they start at 0, 0.3
	/// and 0.6 s. crown must be between 0 and crownImage.Length.
	/// </summary>
	private void PlayCrownAnimAndShowGotCrown(int crown, ActionQueue.Node targetNode)
	{
		foreach (Image image in crownImage)
		{
			image.gameObject.SetActive(value: false);
		}
		if (crown != 0)
		{
			for (int i = 0; i != crown; i++)
			{
				ScaleAction scaleAction = new ScaleAction();
				scaleAction.Init(crownAnimTime, crownAnimCurve, crownAnimCurve, null, crownImage[i].transform, crownAnimTime * i);
				ActionQueue.Node node = new ActionQueue.Node().PushAction((float dt) => {
					Facade.Instance.PlaySound("Ending-Crown");
					return true;
				});
				ActionQueue.Node node2 = new ActionQueue.Node().PushAction(new DelayAction(crownAnimTime * i).Update);
				node2.Attacth2SelfNextNode(node);
				targetNode.Attacth2SelfNextNode(node2);
				targetNode.Attacth2SelfNextNode(new ActionQueue.Node().PushAction(new ImageColorAction(crownImage[i], crownShowGradient, crownAnimTime, crownAnimTime * i).Update));
				targetNode.Attacth2SelfNextNode(new ActionQueue.Node().PushAction(scaleAction.Update));
			}
			// A full crown set adds a fanfare and flowers after every crown has run plus 0.55 s,
			// and pushes a 2 s delay onto the main queue.
			if (crown == Stage.crownMaxNum)
			{
				ActionQueue.Node node3 = new ActionQueue.Node().PushAction(new DelayAction(crownAnimTime * Stage.crownMaxNum + 0.55f).Update);
				ActionQueue.Node node4 = new ActionQueue.Node().PushAction((float dt) => {
                    Facade.Instance.PlaySound("HigherScore");
                    Facade.Instance.PlayFlower();
                    return true;
                });
				node3.Attacth2SelfNextNode(node4);
				targetNode.Attacth2SelfNextNode(node3);
				Facade.Instance.actionQueue.PushAction(new DelayAction(2f).Update);
			}
		}
	}

	/// <summary>
	/// Walks slots 0 to finalRewardCount - 1, which must not exceed finalRewardDiamondHint.Length.
	/// Slots before list[0] are skipped. Slots from list[0] to the last list entry rise, burst into
	/// four flying diamonds and slide out. Slots after that rise to stacked rest positions and
	/// leave together at the end. An empty list only hides the hints.
	/// </summary>
	private void GetRewardDiamondAfterShowRewardDimaondHint(List<int> list, ActionQueue.Node targetNode, int finalRewardCount)
	{
		for (int i = 0; i != finalRewardDiamondHint.Length; i++)
		{
			finalRewardDiamondHint[i].gameObject.SetActive(value: false);
		}

		if (list.Count == 0)
		{
			return;
		}

		ActionQueue.Node targetNode2 = Facade.Instance.actionQueue.PushNode(new ActionQueue.Node());
		int firstDiamond = -1;
		int lastDiamond = -1;
		Vector3 targetPos = new Vector3(0f, -48f, 0f);
		Vector3 startPos = new Vector3(0f, -48f - 432f, 0f);
		List<ActionQueue.Node> fewDiamondDatas = new List<ActionQueue.Node>();
		for (int j = 0; j != finalRewardCount; j++)
		{
			if (list[0] == j)
			{
				firstDiamond = j;
			}
			if (list[list.Count - 1] == j)
			{
				lastDiamond = j;
			}

			if (firstDiamond != -1)
			{
				Transform hintTransform = finalRewardDiamondHint[j].transform;
				// lastDiamond is still -1 before the last listed slot and equals j on it, so this
				// branch covers the listed range.
				if (lastDiamond == -1 || lastDiamond == j)
				{
					Transform diamondIcon = hintTransform.Find("Diamond");
					diamondIcon.gameObject.SetActive(value: true);
					MoveAction moveAction = new MoveAction();
					moveAction.Init(hintTransform, rewardDimaondHintMoveTime, startPos, targetPos, backward: false, delegate
					{
                        diamondIcon.gameObject.SetActive(value: false);
					});
					CanvasGroupAlphaAction canvasGroupAlphaAction = new CanvasGroupAlphaAction(finalRewardDiamondHint[j], diamondRewardShowGradient, rewardDimaondHintMoveTime, 0f);
					ActionQueue.Node node = new ActionQueue.Node().PushAction(moveAction.Update).PushAction(canvasGroupAlphaAction.Update);
					targetNode2.Attacth2SelfNextNode(node);
					Vector3 flyTargetPos = canvasGroup.transform.Find("flyDiamondTarget").localPosition;
					GameObjectPool flyDiamondPool = Facade.Instance.GetFlyDiamondPool();
					// list is read as consecutive slot indices, so list[j - firstDiamond] is slot
					// j's entry. For list {2,3}, slot 3 reads list[1].
					int reward = StageManager.rewardDiamond[list[j - firstDiamond]];
					// The reward splits into four shares, with the remainder on the last one: 10
					// gives 2, 2, 2, 4 and 3 gives 0, 0, 0, 3.
					int remainder = reward % 4;
					int[] shares = new int[4]
					{
						reward / 4,
						reward / 4,
						reward / 4,
						reward / 4 + remainder
					};
					for (int k = 0; k != 4; k++)
					{
						GameObject ori = flyDiamondPool.AllocateDontActive();
						ori.transform.localScale = AnimElementPanel.diamondSize[k];
						MoveAction moveAction2 = new MoveAction();
						// Each diamond starts at the hint's resting point plus the icon offset,
						// then spreads by its own disperseOffset.
						Vector3 disperseFrom = targetPos + diamondIcon.localPosition;
						Vector3 targetPos2 = disperseFrom + AnimElementPanel.disperseOffset[k];
						moveAction2.Init(ori.transform, flyDiamondDisperseTime, disperseFrom, targetPos2, backward: false, null, ignoreTimeScale: false);
						ActionQueue.Node targetNode3 = new ActionQueue.Node();
						targetNode3.PushAction(moveAction2.Update);
						node.Attacth2SelfNextNode(targetNode3);
						MoveAction moveAction3 = new MoveAction();
						// Flight time is distance divided by speed, so every diamond flies at the
						// same speed: 600 units at 1200 takes 0.5 s.
						float time = Vector3.Distance(targetPos2, flyTargetPos) / flyDiamondMoveSpeed;
						// Copied per iteration so each landing callback credits its own share
						// before recycling its object.
						int gotRewardCount = shares[k];
						moveAction3.Init(ori.transform, time, targetPos2, flyTargetPos, backward: false, delegate
                        {
                            Facade.Instance.DiamondUP(gotRewardCount);
                            flyDiamondPool.Recycle(ori);
                            Facade.Instance.PlaySound("ManyDiamond");
                        }, ignoreTimeScale: false, AnimElementPanel.flyMove2PlayerItemDelay[k]);
						ActionQueue.Node node2 = new ActionQueue.Node();
						node2.PushAction(moveAction3.Update);
						targetNode3.Attacth2SelfNextNode(node2);
						ScaleAction scaleAction = new ScaleAction();
						scaleAction.Init(0.15f, diamondAnimCurve, diamondAnimCurve, null, Facade.Instance.PlayerItemPanelDiamondImageTransf);
						node2.Attacth2SelfNextNode(new ActionQueue.Node().PushAction(scaleAction.Update));
						MoveAction moveAction4 = new MoveAction();
						moveAction4.Init(hintTransform, 0.5f, targetPos, targetPos + new Vector3(-1000f, 0f), backward: true, null, ignoreTimeScale: false, 0.4f);
						CanvasGroupAlphaAction canvasGroupAlphaAction2 = new CanvasGroupAlphaAction(finalRewardDiamondHint[j], diamondRewardHideGradient, 0.5f, 0.4f);
						targetNode3.Attacth2SelfNextNode(new ActionQueue.Node().PushAction(moveAction4.Update).PushAction(canvasGroupAlphaAction2.Update));
						// The next slot's animation attaches to this dispersal node, which keeps
						// slots in a chain.
						targetNode2 = targetNode3;
					}
					continue;
				}
				Transform hintIcon = hintTransform.Find("Diamond");
				hintIcon.gameObject.SetActive(value: true);
				// Slots after the last listed one stack 140 apart below -48: the first rests at
				// -48 and the second at -188. Rise time is distance over 500, so (-48 + 480) / 500
				// gives 0.864 s.
				Vector3 restPos = new Vector3(0f, -48 - (j - lastDiamond - 1) * 140);
				float riseTime = (restPos.y - startPos.y) / 500f;
				MoveAction moveAction5 = new MoveAction();
				moveAction5.Init(hintTransform, riseTime, startPos, restPos, backward: false, null);
				// These hints show at full alpha right away instead of fading in.
				finalRewardDiamondHint[j].alpha = 1f;
				ActionQueue.Node node3 = new ActionQueue.Node().PushAction(moveAction5.Update);
				targetNode2.Attacth2SelfNextNode(node3);
				targetNode2 = node3;
				MoveAction moveAction6 = new MoveAction();
				moveAction6.Init(hintTransform, riseTime, restPos, startPos, backward: true, null, ignoreTimeScale: false, 0.5f);
				// Hide actions are collected and attached after the whole chain, so all trailing
				// hints leave together.
				fewDiamondDatas.Add(new ActionQueue.Node().PushAction(moveAction6.Update).PushAction(new CanvasGroupAlphaAction(finalRewardDiamondHint[j], diamondRewardHideGradient, riseTime, 0.5f).Update));
			}
		}
		foreach (ActionQueue.Node item in fewDiamondDatas)
		{
			targetNode2.Attacth2SelfNextNode(item);
		}
	}

	/// <summary>
	/// The listeners read m_NextStageID and bShowDoublePanel when clicked, so they see whatever the
	/// latest Show set.
	/// </summary>
	private void Start()
	{
		nextStageButtonGO.GetComponent<Button>().onClick.AddListener(delegate
		{
            Facade.Instance.OnGameStageClickNextStage(m_NextStageID);
            PushEventButton.PushEvent("207_P_" + m_NextStageID, "1", string.Empty, PushEventButton.PushEventType.Play.ToString());
        });
		doubleRewardButtonGO.GetComponent<Button>().onClick.AddListener(delegate
		{
            PushEventButton.PushEvent("207", "410", "506", PushEventButton.PushEventType.AD.ToString());
            doubleRewardButtonGO.SetActive(value: false);
            bShowDoublePanel = false;
            doubleRewardHintPanel.SetActive(value: false);
            // Looks up the next stage again and shows next-stage or restart in place of the double
            // reward button.
            m_NextStageID = Facade.Instance.GetNextStageID();
            if (m_NextStageID == -1)
            {
                restartButtonGO.SetActive(value: true);
            }
            else
            {
                nextStageButtonGO.SetActive(value: true);
            }
        });
		restartButtonGO.GetComponent<Button>().onClick.AddListener(delegate
		{
            Facade.Instance.actionQueue.PushTime(10000f);
            bool restarted = Facade.Instance.TryRestartStage();
            // The reported value records whether the restart went through: "1" on success, "0"
            // otherwise.
            PushEventButton.PushEvent("207_P_" + Facade.Instance.NowStageID, restarted ? "1" : "0", string.Empty, PushEventButton.PushEventType.Play.ToString());
        });
		freeDiamondButton.GetComponent<Button>().onClick.AddListener(delegate
		{
            PushEventButton.PushEvent("207", "410", "520", PushEventButton.PushEventType.AD.ToString());
        });
		quitButton.onClick.AddListener(delegate
		{
            // The first press while the double reward is offered only opens the hint panel, so a
            // second press goes to the menu.
            if (bShowDoublePanel)
            {
                bShowDoublePanel = false;
                doubleRewardHintPanel.gameObject.SetActive(value: true);
            }
            else
            {
                Facade.Instance.Stage2MenuScene();
            }
        });
		quitButton.GetComponent<EscapeListener>().action.AddListener(delegate
		{
            // The escape key follows the same two-step exit as the quit button.
            if (bShowDoublePanel)
            {
                bShowDoublePanel = false;
                doubleRewardHintPanel.gameObject.SetActive(value: true);
            }
            else
            {
                Facade.Instance.Stage2MenuScene();
            }
        });
	}
}
