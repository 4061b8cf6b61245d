/*
 * Lists three little games in a recycled vertical scroll list. For each one, the lock state, open
 * flag and used free and ad tries decide what the start button says and does. A start press either
 * launches a game already open, asks for it to be opened for free or through an ad, or shows the
 * lock notice. When the open answer arrives through onGetOpenLittleGame, the list is rebuilt and
 * the game is started. Starting sets up LittleGamePrepareCtrl with a marble count and opens
 * LittleGamePrepareWindow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 小游戏列表
/// </summary>
public class LittleGameListWindow : UIWindowBase
{
	private UIWarpContent warpLittleGame;
	/// <summary>
	/// Set to the cell showing each game as cells are initialised, so these point at recycled list
	/// cells.
	/// </summary>
	public UIItemLittleGame wallItem;
	public UIItemLittleGame circleItem;
	public UIItemLittleGame jumpItem;

	/// <summary>
	/// Config rows in display order, refilled by GetTotalData each time the list is built.
	/// </summary>
	private List<CFG_LittleGameSetting> totalData = new List<CFG_LittleGameSetting>();
	public override void OnOpen()
	{
		RegisteredEvent();
		InitData();
		InitView();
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
		// Clearing uiData stops the onlyPreLoad flag of one open from carrying into the next.
		uiData = null;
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

	//---------------------------------------------UI组件初始化
	private void InitUIField()
	{
		warpLittleGame = GetGameObject("warpGameList").GetComponent<UIWarpContent>();
		ComponentAssertion.SetBgImgSize(GetRectTransform("tranBg"));
	}


	//数据初始化
	private bool OnlyPreLoad
	{
		// True only when window data exists and requests preload only; in that case InitView does
		// not report entering the module.
		get
		{
			if (uiData != null && uiData.onlyPreLoad)
			{
				return true;
			}
			return false;
		}
	}

	private void InitData()
	{
	}

	private void RegisteredEvent()
	{
		// Paired with the removal in OnHide, so the handler is attached only while the window is
		// open.
		SingletonInstance<LittleGameCtrl>.GetInstance().onGetOpenLittleGame += OnOpenLittleGame;
	}

	private void UnregisteredEvent()
	{
		SingletonInstance<LittleGameCtrl>.GetInstance().onGetOpenLittleGame -= OnOpenLittleGame;
	}


	//界面创建初始化
	private void InitView()
	{
		InitLittleGameList();

		//进入小游戏入口界面
		if (!OnlyPreLoad)
		{
			SingletonInstance<FakeServer.S_PlayerMonitorCtrl>.GetInstance().EnterModule(GameModule.View_LittleGameList);
		}
	}

	//获取总数据
	private void GetTotalData()
	{
		totalData.Clear();
		// Ids are added as 3, 2, 1, so the wall game is listed first and the jump game last;
		// InitLittleGameItem switches on these three ids.
		totalData.Add(SuperConfig.ConfigDataBase<CFG_LittleGameSetting>.Get(3));
		totalData.Add(SuperConfig.ConfigDataBase<CFG_LittleGameSetting>.Get(2));
		totalData.Add(SuperConfig.ConfigDataBase<CFG_LittleGameSetting>.Get(1));
	}

	private void InitLittleGameList()
	{
		GetTotalData();
		warpLittleGame.arrangement = UIWarpContent.Arrangement.Vertical;
		warpLittleGame.cellHeight = 630f;
		warpLittleGame.cellHeightSpace = 10f;
		// Stopping motion and zeroing the content shows the list from the top each time it is
		// rebuilt, including after an open answer.
		warpLittleGame.scrollRect.StopMovement();
		warpLittleGame.content.anchoredPosition3D = Vector3.zero;
		warpLittleGame.goItemPrefabName = "UIItemLittleGame";
		warpLittleGame.onInitializeItem = InitLittleGameItem;
		warpLittleGame.viewCount = 4;
		// Creates one row per entry in totalData (three here); each visible cell is filled by
		// InitLittleGameItem.
		warpLittleGame.Init(totalData.Count);
	}

	private void InitLittleGameItem(GameObject go, int dataIndex)
	{
		UIItemLittleGame item = go.GetComponent<UIItemLittleGame>();
		if (item != null)
		{
			CFG_LittleGameSetting data = totalData[dataIndex];
			GamePlayType playType = GamePlayType.PVE;
			LockModule module = LockModule.LittleGame_Jump;
			int id = data.id;
			// An unknown id logs an error and keeps the PVE play type and jump lock module
			// defaults.
			switch (id)
			{
				case 1:
					playType = GamePlayType.Jump;
					module = LockModule.LittleGame_Jump;
					jumpItem = item;
					break;
				case 2:
					playType = GamePlayType.Circle;
					module = LockModule.LittleGame_Circle;
					circleItem = item;
					break;
				case 3:
					playType = GamePlayType.Wall;
					module = LockModule.LittleGame_Wall;
					wallItem = item;
					break;
				default:
					CustomDebug.LogError("unknow little game id is : " + id);
					break;
			}
			item.SetName(data.name);
			item.SetVideo(data);
			PlayerData_LittleGameDetail playTypeDetail = SingletonInstance<LittleGameModel>.GetInstance().GetPlayTypeDetail(playType);
			int adleftTimes = 0;
			int freeLeftTimes=0;
			// Remaining tries are computed only for unlocked games; for a locked game both stay 0.
			// Each is the configured count minus the used count, e.g. 3 free allowed and 1 used
			// leaves 2; negative results are clamped to 0.
			if (!SingletonInstance<LockModuleModel>.GetInstance().IsModuleLocked(module))
			{
				if (playType == GamePlayType.Jump)
				{
					freeLeftTimes = SingletonInstance<PeripheralCenter>.GetInstance().JumpPlayCfg.freeTimes - playTypeDetail.freeTimes;
					adleftTimes = SingletonInstance<PeripheralCenter>.GetInstance().JumpPlayCfg.ADTimes - playTypeDetail.adTimes;
				}
				else if (playType == GamePlayType.Circle)
				{
					freeLeftTimes = SingletonInstance<PeripheralCenter>.GetInstance().CirclePlayCfg.freeTimes - playTypeDetail.freeTimes;
					adleftTimes = SingletonInstance<PeripheralCenter>.GetInstance().CirclePlayCfg.ADTimes - playTypeDetail.adTimes;
				}
				else if (playType == GamePlayType.Wall)
				{
					freeLeftTimes = SingletonInstance<PeripheralCenter>.GetInstance().WallPlayCfg.freeTimes - playTypeDetail.freeTimes;
					adleftTimes = SingletonInstance<PeripheralCenter>.GetInstance().WallPlayCfg.ADTimes - playTypeDetail.adTimes;
				}
				if (freeLeftTimes < 0)
				{
					freeLeftTimes = 0;
				}
				if (adleftTimes < 0)
				{
					adleftTimes = 0;
				}
			}
			// 0 means the game is already open. For a game not yet open, a free try is preferred
			// over an ad, and 3 means none are left.
			int nextPlayWay = 0;
			if (!playTypeDetail.open)
			{
				if (freeLeftTimes > 0)
				{
					nextPlayWay = 1;//免费
				}
				else if (adleftTimes > 0)
				{
					nextPlayWay = 2;//广告
				}
				else
				{
					nextPlayWay = 3;//用完
				}
			}
			// The start button is disabled only once all tries are used, unless the game is locked.
			item.btnStart.enabled = nextPlayWay != 3 || SingletonInstance<LockModuleModel>.GetInstance().IsModuleLocked(module);
			// An ad play shows the ad mark and moves the start text 25 units right; otherwise the
			// text sits at zero.
			bool isAd = (nextPlayWay == 2);
			string leftTimes = "";
			string btnStr = "";
			string progress = "";
			switch (nextPlayWay)
			{
				// For an open game the text shows whichever tries remain and the current level
				// reached; the other cases leave the progress text empty.
				case 0:
					if (freeLeftTimes > 0)
					{
						leftTimes = "剩余免费次数:" + freeLeftTimes.ToString();
					}
					else if (adleftTimes > 0)
					{
						leftTimes = "剩余广告次数:" + adleftTimes.ToString();
					}
					else
					{
						leftTimes = "每天6点刷新";
					}
					btnStr = "继续挑战";
					progress = "当前：关卡" + playTypeDetail.passLevelIndex.ToString() ;
					break;
				case 1:
					leftTimes = "剩余免费次数:" + freeLeftTimes.ToString();
					btnStr = "开始挑战";
					break;
				case 2:
					leftTimes = "剩余广告次数:" + adleftTimes.ToString();
					btnStr = "开始挑战";
					break;
				case 3:
					leftTimes = "每天6点刷新";
					btnStr = "明日再来";
					break;
			}
			item.SetStart(btnStr);
			item.SetProgress(progress);
			item.SetLeftTimes(leftTimes);
			item.SetAd(isAd);
			item.SetMaxProgress(string.Format("纪录：关卡{0}",playTypeDetail.maxPassLevelIndex));
			item.txtStart.transform.localPosition = isAd?new Vector3(25f,0f,0f):Vector3.zero;
			// playType is local to this call, so each lambda captures the type of its own cell.
			ComponentAssertion.ResetBtnEventAndSound(item.btnRank, ()=>
			{
				ShowRank(playType);
			});
			// A locked game binds the start button to the lock notice and returns. If it is not
			// open, its tries stayed 0, so it shows the no-tries texts while the button stays
			// enabled.
			if (SingletonInstance<LockModuleModel>.GetInstance().IsModuleLocked(module))
			{
				ComponentAssertion.ResetBtnEventAndSound(item.btnStart, delegate ()
				{
					SingletonInstance<NoticeCtrl>.GetInstance().BeginNotice(new UIData_Notice(SingletonInstance<LockModuleModel>.GetInstance().GetLockNotice(module)));
				});

				return;
			}
			// An open game starts directly. Otherwise the press requests opening, and the game
			// starts later in OnOpenLittleGame when the answer arrives.
			if (SingletonInstance<LittleGameModel>.GetInstance().IsOpen(playType))
			{
					ComponentAssertion.ResetBtnEventAndSound(item.btnStart, delegate ()
					{
						StartLittleGame(playType);
					});
				
			}
			else
			{
				ComponentAssertion.ResetBtnEventAndSound(item.btnStart, delegate ()
				{
					OpenLittleGame(playType);
				});
			}
		}
	}

	private void OpenLittleGame(GamePlayType type)
	{
		// A free open is sent straight to LittleGameCtrl; an ad open goes through AdCtrl with the
		// play type as its only int parameter.
		if (SingletonInstance<LittleGameModel>.GetInstance().CanOpenPlay_Free(type))
		{
			SingletonInstance<LittleGameCtrl>.GetInstance().SendOpenLittleGame_Free(type);
		}
		if (SingletonInstance<LittleGameModel>.GetInstance().CanOpenPlay_Ad(type))
		{
			C2SWatchAd.C2SWatchAd_Para para = new C2SWatchAd.C2SWatchAd_Para();
			para.intParas.Add((int)type);
			SingletonInstance<AdCtrl>.GetInstance().WatchAd(WatchAdType.LittleGameOpen,para);
		}
	}
	private void OnOpenLittleGame(S2CAnsOpenLittleGame msg)
	{
		// Rebuilding first refreshes every cell's tries, texts and button bindings with the
		// now-open state.
		InitLittleGameList();
		StartLittleGame(msg.playType);
	}

	private void  StartLittleGame(GamePlayType type)
	{
		// Returns unless the model reports the type open; this guards both the button path and the
		// open-answer path.
		if (!SingletonInstance<LittleGameModel>.GetInstance().IsOpen(type))
		{
			return;
		}
		PlayerData_LittleGameDetail detail = SingletonInstance<LittleGameModel>.GetInstance().GetPlayTypeDetail(type);
		if (detail != null)
		{
			// Plays the level after the last passed one, e.g. passLevelIndex 4 creates level 5.
			SingletonInstance<GamePlayCenter>.GetInstance().CreateGamePlay(detail.passLevelIndex + 1, type, false);
			// Jump uses one marble. Circle and wall take the player marble count from their region
			// level, read after CreateGamePlay has run.
			int marbleCount = 1;
			if (type == GamePlayType.Jump)
			{
				marbleCount = 1;
			}
			else if (type == GamePlayType.Circle)
			{
				marbleCount = SingletonInstance<GamePlayCenter>.GetInstance().CircleRegionLevel.playerMarbleCount;
			}
			else if (type == GamePlayType.Wall)
			{
				marbleCount = SingletonInstance<GamePlayCenter>.GetInstance().WallRegionLevel.playerMarbleCount;
			}
			// The prepare controller receives the count before LittleGamePrepareWindow is opened.
			SingletonInstance<LittleGamePrepareCtrl>.GetInstance().Init(marbleCount);
			UIManager.OpenUIWindow<LittleGamePrepareWindow>();
		}
	}

	private void ShowRank(GamePlayType playType)
	{
		UIManager.OpenUIWindow<LittleGameRankWindow>(new UIData_LittleGameRank() { playType = playType });
	}
}
