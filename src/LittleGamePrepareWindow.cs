/*
 * Lets the player fill a little-game team from a grid of marbles before play. The team slots show
 * LittleGamePrepareModel.TeamDetail. Tapping a grid marble asks LittleGamePrepareCtrl to place it,
 * and the model's onSetPos event then redraws that slot; tapping a slot asks the controller to
 * clear it. Start proceeds only when the controller reports the team full: it stores the team in
 * GamePlayCenter, spends energy and enters LittleGameStatus, or for a wall replay just continues
 * the level. Events are subscribed in OnOpen and removed in OnHide, and slot and grid model use is
 * released on hide.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 小游戏准备界面
/// </summary>
public class LittleGamePrepareWindow : UIWindowBase
{
	/// <summary>
	/// Each grid row item initialised since the last hide, added once so ClearAllModelUse can
	/// release their marble models.
	/// </summary>
	private List<UIItemSelectMarbleArray> needClearModelItems = new List<UIItemSelectMarbleArray>();
	private List<int> showNewMarbles = new List<int>();
	/// <summary>
	/// Maps a marble's index in totalMarbles to the grid cell last used to show it; recycled cells
	/// overwrite entries.
	/// </summary>
	private Dictionary<int, UIItemSelectMarble_Rect> itemDic = new Dictionary<int, UIItemSelectMarble_Rect>();
	/// <summary>
	/// Marble ids in grid order; index i lands in row i / 3, slot i % 3.
	/// </summary>
	private List<int> totalMarbles = new List<int>();

	private UIWarpContent warpMarble;
	private UIItemMarbleTeam[] selfTeam;

	private UIData_PrepareGame myUIData;

	/// <summary>
	/// Marbles per grid row; every row item needs at least this many marbleItems.
	/// </summary>
	private int eachLineCount = 3;

	public override void OnOpen()
	{
		// Lowered again in OnHide, so opens and hides must stay paired.
		RenderImageItem.GetInstance().ChangeRenderUseCount(1);
		RegisteredEvent();
		InitData();
		InitView();
		UITools.PopUIVIew_Open(transform);
	}

	public override void OnInit()
	{
		base.OnInit();
		InitUIField();
	}

	public override void OnHide()
	{
		base.OnHide();
		UnregisteredEvent();
		ClearAllModelUse();
		RenderImageItem.GetInstance().ChangeRenderUseCount(-1);
	}


	public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
	{
		base.EnterAnim(animComplete, callBack, objs);
		yield break;
	}

	public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
	{
		base.ExitAnim(animComplete, callBack, objs);
		yield break;
	}

	//===========================================================================================================逻辑

	//清除数据应用
	private void ClearAllModelUse()
	{
		for (int i = 0; i < selfTeam.Length; i++)
		{
			selfTeam[i].ClearModelUse("");
		}
		for (int i = 0; i < needClearModelItems.Count; i++)
		{
			for (int j = 0; j < needClearModelItems[i].marbleItems.Count; j++)
			{
				needClearModelItems[i].marbleItems[j].ClearModelUse("");
			}

		}
		// Emptied so the next open collects rows again as they are initialised.
		needClearModelItems.Clear();
	}

	//---------------------------------------------UI组件初始化
	private void InitUIField()
	{
		warpMarble = GetRectTransform("warpMarble").GetComponent<UIWarpContent>();
		selfTeam = GetRectTransform("tranSelfTeam").GetComponentsInChildren<UIItemMarbleTeam>();
		ComponentAssertion.ResetBtnEventAndSound(GetButton("btnStartGame"), StartGame);
		ComponentAssertion.ResetBtnEventAndSound(GetButton("btnBack"), Back);
	}

	//数据初始化
	private void InitData()
	{
		showNewMarbles.Clear();
		if (uiData == null)
		{
			myUIData = null;
		}
		else
		{
			myUIData = uiData as UIData_PrepareGame;
		}
	}

	//界面创建初始化
	private void InitView()
	{
		ComponentAssertion.SetText(GetText("txtEnergyUse"), SingletonInstance<AppCenter>.GetInstance().config.energyCost_littleGame.ToString());
		InitTeam();
		InitMarbleBag();
		InitLevelGoal();
		OnUpdateCurrency(null);
		// During a wall replay the back button is disabled and its notice hidden, leaving start as
		// the way forward.
		GetButton("btnBack").enabled = !SingletonInstance<GamePlayCenter>.GetInstance().isWallReplay;
		ComponentAssertion.SetGameObjectActive(GetGameObject("tranBackNotice"), !SingletonInstance<GamePlayCenter>.GetInstance().isWallReplay);
	}

	//---------------------------------------------事件
	private void RegisteredEvent()
	{
		SingletonInstance<CurrencyCtrl>.GetInstance().onCurrencyUpdate += OnUpdateCurrency;//资源更新
		SingletonInstance<LittleGamePrepareModel>.GetInstance().onSetPos += OnSelfSelectMarbleToPos;
		SingletonInstance<LittleGamePrepareCtrl>.GetInstance().onMarbleSelectedChange += OnMarbleSelectedChange;
	}

	private void UnregisteredEvent()
	{
		SingletonInstance<CurrencyCtrl>.GetInstance().onCurrencyUpdate -= OnUpdateCurrency;
		SingletonInstance<LittleGamePrepareModel>.GetInstance().onSetPos -= OnSelfSelectMarbleToPos;
		SingletonInstance<LittleGamePrepareCtrl>.GetInstance().onMarbleSelectedChange -= OnMarbleSelectedChange;
	}

	//---------------------------------------------视图

	private void InitTeam()
	{
		ShowTeamDetail(selfTeam, SingletonInstance<LittleGamePrepareModel>.GetInstance().TeamDetail, true);
	}

	/// <summary>
	/// 展示队伍细节
	/// </summary>
	/// <param name="team"></param>
	private void ShowTeamDetail(UIItemMarbleTeam[] team, int[] data, bool isSelf)
	{
		for (int i = 0; i < team.Length; i++)
		{
			// Slots past the team length are hidden. For the player's own team, each shown slot
			// gets its book level and a tap that removes it.
			ComponentAssertion.SetGameObjectActive(team[i], i < data.Length);
			if (i < data.Length)
			{
				team[i].ShowMarble(data[i]);
				if (isSelf)
				{
					PlayerData_Books_MarbleDetail marbleDetail = SingletonInstance<BooksModel>.GetInstance().GetMarbleDetail(data[i]);
					if (marbleDetail != null)
					{
						team[i].SetLevel(marbleDetail.level);
					}
					// Copies i so each delegate removes its own slot instead of the loop's final
					// value.
					int index = i;
					ComponentAssertion.ResetBtnEventAndSound(team[i].btnThis, delegate () { RemoveFromTeam(index); });
				}
			}
		}
		// Centres the slot row by 62.5 per missing slot out of 5. Three marbles give (5 - 3) *
		// 62.5 = 125; a full team gives 0.
		Vector3 pos = team[0].transform.parent.localPosition;
		(team[0].transform.parent as RectTransform).anchoredPosition3D = new Vector3((5 - data.Length) * 62.5f, pos.y, 0);
	}

	private void RemoveFromTeam(int pos)
	{
		SingletonInstance<LittleGamePrepareCtrl>.GetInstance().DeselectPos(pos);
	}

	//初始化弹药背包
	private void InitMarbleBag()
	{
		totalMarbles = SingletonInstance<BooksCtrl>.GetInstance().GetSortMarbles_Select();
		itemDic.Clear();
		warpMarble.arrangement = UIWarpContent.Arrangement.Vertical;
		warpMarble.scrollRect=GetScrollRect("scrollMarble");
		warpMarble.content = GetRectTransform("tranScrollContent");
		warpMarble.cellHeight = 373f;
		warpMarble.cellHeightSpace = 10f;
		warpMarble.scrollRect.StopMovement();
		warpMarble.content.anchoredPosition3D = Vector3.zero;
		warpMarble.goItemPrefabName = "UIItemSelectMarbleArray";
		warpMarble.onInitializeItem = InitMarbleItem;
		warpMarble.viewCount = 4;
		// Row count rounds up: 7 marbles give 7 / 3 = 2 with remainder 1, so 3 rows.
		int viewCount = totalMarbles.Count / eachLineCount;
		if (totalMarbles.Count % eachLineCount > 0)
		{
			viewCount++;
		}
		warpMarble.Init(viewCount);
		// The slider is shown and linked to the scroll only when the content is taller than the
		// scroll view.
		if (GetRectTransform("tranScrollContent").sizeDelta.y>((GetScrollRect("scrollMarble").transform as RectTransform).sizeDelta.y))
		{
			ComponentAssertion.SetGameObjectActive(GetSlider("sliderMarble"), true);
			GetScrollRect("scrollMarble").onValueChanged.AddListener(OnScrollValueChage);
		}
		else
		{
			ComponentAssertion.SetGameObjectActive(GetSlider("sliderMarble"), false);
		}
		ShowStartButton();
	}

	private PlayerData_Books_MarbleDetail GetMarbleByIndex(int index)
	{
		// Returns null for an index past the end.
		if (totalMarbles.Count > index)
		{
			return SingletonInstance<BooksModel>.GetInstance().GetMarbleDetail(totalMarbles[index]);
		}
		return null;
	}

	private int GetMarbleIndexById(int id)
	{
		// An id not in the list yields 0, the same as the first position.
		for (int i = 0; i < totalMarbles.Count; i++)
		{
			if (totalMarbles[i] == id)
			{
				return i;
			}
		}
		return 0;
	}

	/// <summary>
	/// 初始化弹药背包物品（已解锁的）
	/// </summary>
	/// <param name="go"></param>
	/// <param name="dataIndex"></param>
	private void InitMarbleItem(GameObject go, int dataIndex)
	{
		UIItemSelectMarbleArray item = go.GetComponent<UIItemSelectMarbleArray>();
		if (item != null)
		{
			if (!needClearModelItems.Contains(item))
			{
				needClearModelItems.Add(item);
			}
			for (int i = 0; i < eachLineCount; i++)
			{
				// Maps row and slot to a marble index: row 2, slot 1 gives 2 * 3 + 1 = 7. Slots
				// past the end on the last row are hidden.
				int realIndex = dataIndex * eachLineCount + i;
				ComponentAssertion.SetGameObjectActive(item.marbleItems[i], realIndex < totalMarbles.Count);
				if (realIndex < totalMarbles.Count)
				{
					item.marbleItems[i].ShowMarble(totalMarbles[realIndex]);
					// realIndex is declared inside the loop, so each delegate keeps its own index.
					ComponentAssertion.ResetBtnEventAndSound(item.marbleItems[i].btnThis, delegate () { ClickMarble(realIndex); });
					if (itemDic.ContainsKey(realIndex))
					{
						itemDic[realIndex] = item.marbleItems[i];
					}
					else
					{
						itemDic.Add(realIndex, item.marbleItems[i]);
					}
				}
			}
		}
	}

	private void ShowStartButton()
	{
		// The notice shows while the team is not full and hides once it is.
		ComponentAssertion.SetGameObjectActive(GetGameObject("tranNotice"), !SingletonInstance<LittleGamePrepareCtrl>.GetInstance().IsTeamFull());
	}
	
	//---------------------------------------------响应

	/// <summary>
	/// 玩家选择弹药物品
	/// </summary>
	/// <param name="index"></param>
	private void ClickMarble(int index)
	{
		// Ignores indexes past the end of the current marble list.
		if(index >= totalMarbles.Count)
		{
			return;
		}
		// Only the request is sent here; the slot view changes when the model raises onSetPos.
		SingletonInstance<LittleGamePrepareCtrl>.GetInstance().SelectMarbleToPos(totalMarbles[index]);
	}

	private void OnSelfSelectMarbleToPos(int marbleId,int pos)
	{
		// pos must be a valid index into selfTeam.
		selfTeam[pos].ShowMarble(marbleId);
		PlayerData_Books_MarbleDetail data= SingletonInstance<BooksModel>.GetInstance().GetMarbleDetail(marbleId);
		if(data!=null)
		{
			selfTeam[pos].SetLevel(data.level);
		}
		ShowStartButton();
	}

	private void OnMarbleSelectedChange(int marbleId)
	{
	}
	private void OnScrollValueChage(Vector2 value)
	{
		// A vertical scroll position of 1 means the top, so the slider is inverted: the top gives
		// 0 and the bottom gives 1. SetValueWithoutNotify keeps the slider's own change event from
		// firing.
		GetSlider("sliderMarble").SetValueWithoutNotify(1f-value.y);
	}

	/// <summary>
	/// 初始化关卡目标
	/// </summary>
	private void InitLevelGoal()
	{
		string desc = "";
		// The goal text comes from whichever of the three modes GamePlayCenter reports; if none
		// matches, it stays empty.
		if (SingletonInstance<GamePlayCenter>.GetInstance().IsJumpPlay)
		{
			desc = SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.targetDesc2;
		}
		else if (SingletonInstance<GamePlayCenter>.GetInstance().IsCirclePlay)
		{
			desc = SingletonInstance<GamePlayCenter>.GetInstance().CircleRegionLevel.targetDesc2;
		}
		else if (SingletonInstance<GamePlayCenter>.GetInstance().IsWallPlay)
		{
			desc = SingletonInstance<GamePlayCenter>.GetInstance().WallRegionLevel.targetDesc2;
		}
		ComponentAssertion.SetText(GetText("txtLevelGoal"), desc);
	}

	private void StartGame()
	{
		if (SingletonInstance<LittleGamePrepareCtrl>.GetInstance().IsTeamFull())
		{
			// The team is copied into GamePlayCenter before the battle state is entered.
			SingletonInstance<GamePlayCenter>.GetInstance().SetSelfPlayerMarble(SingletonInstance<LittleGamePrepareModel>.GetInstance().TeamDetail);
			ToBattle();
		}
		else
		{
			// Otherwise a prompt text from CFG_PromptInfo is shown and the window stays open.
			SingletonInstance<NoticeCtrl>.GetInstance().BeginNotice(new UIData_Notice(SuperConfig.ConfigDataBase<CFG_PromptInfo>.Get(1211).description));
		}
	}

	/// <summary>
	/// 去进游戏吧！
	/// </summary>
	private void ToBattle()
	{
		// A wall replay skips the energy cost and the state change and just continues the level.
		if (SingletonInstance<GamePlayCenter>.GetInstance().isWallReplay)
		{
			UIManager.HideUI(this);
			SingletonInstance<WallPlayCtrl>.GetInstance().ContinueLevel();
			return;
		}
		// Energy is deducted before entering LittleGameStatus; the map, list and this window are
		// hidden afterwards.
		SingletonInstance<FakeServer.S_CurrencyCtrl>.GetInstance().ReduceEnergy(SingletonInstance<AppCenter>.GetInstance().config.energyCost_littleGame, UseGameResourceWay.UseMarbleToLevel);
		ApplicationStatusManager.EnterStatus<LittleGameStatus>(true);
		UIManager.HideUI(nameof(WorldMapWindow));
		UIManager.HideUI(nameof(LittleGameListWindow));
		UIManager.HideUI(this);
	}

	/// <summary>
	/// 资源变化
	/// </summary>
	/// <param name="before"></param>
	private void OnUpdateCurrency(PlayerData_Currency before)
	{
		if(before == null)
		{
			// A null argument, as passed on open, sets the energy text directly; a previous value
			// instead animates from the old energy to the current one.
			ComponentAssertion.SetText(GetText("txtEnergyCount"), SingletonInstance<CurrencyModel>.GetInstance().Currency.energy.ToString());
		}
		else
		{
			UITools.TextEffect_NumChange(GetText("txtEnergyCount"), before.energy, SingletonInstance<CurrencyModel>.GetInstance().Currency.energy);
		}
	}

	/// <summary>
	/// 点击返回按钮
	/// </summary>
	private void Back()
	{
		// The hide and onClose run only after the pop-out animation finishes, with onClose after
		// the hide.
		UITools.PopUIVIew_Close(transform, () =>
		{
			UIManager.HideUI(this);
			myUIData?.onClose?.Invoke();
		});
	}
}
