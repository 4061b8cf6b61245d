/*
 * Routes server-to-client messages to game controllers and models, and forwards client-to-server
 * requests to the server handler. OnInstance calls RegisterMessageHandler, which scans this
 * class's public methods for MessageHandler attributes and fills dicMsgEvent, mapping each message
 * id to a delegate bound to this instance. GetMsg then looks up an incoming message by its msgId
 * and invokes the matching GetMsg_ method. That method casts the message to its concrete type and
 * passes it, or some of its fields, to a controller or model singleton. Every SendMsg_ method
 * funnels into the private SendMsg, which hands the request straight to ServerMsgHandler in the
 * same process.
 */
using System; using System.Collections.Generic; using System.Reflection;
using FakeServer;
namespace FakeClient {
	public class ClientMsgHandler : SingletonInstance<ClientMsgHandler> {
		#region ad
		/// <summary>
		/// The attribute's id is the key GetMsg dispatches on, so an incoming message with msgId
		/// 20003 reaches this method; that message must be an S2CPushAdReward, otherwise the
		/// as-cast leaves ms null before it is passed on.
		/// </summary>
		[MessageHandler(20003, typeof(S2CPushAdReward))]
		public void GetMsg_PushAdReward(S2CMessgeBase msg) {
			S2CPushAdReward ms = msg as S2CPushAdReward;
			SingletonInstance<AdCtrl>.GetInstance().AdReward(ms);
		}
		/// <summary>
		/// Like every SendMsg_ method, this only narrows the accepted request type and forwards it
		/// to SendMsg; nothing is returned to the caller.
		/// </summary>
		public void SendMsg_WatchAd(C2SWatchAd msg) {
			SendMsg(msg);
		}
		#endregion
		#region bag
		/// <summary>
		/// The marbles field is handed to BagCtrl.GetMarbles, not the whole message.
		/// </summary>
		[MessageHandler(20042, typeof(S2CPushGetMarbles))]
		public void GetMsg_PushGetMarbles(S2CMessgeBase msg) {
			S2CPushGetMarbles m = msg as S2CPushGetMarbles;
			SingletonInstance<BagCtrl>.GetInstance().GetMarbles(m.marbles);
		}
		/// <summary>
		/// The marble id and count go to BagCtrl.UseMarbles as separate arguments, so no other
		/// field of the message reaches it.
		/// </summary>
		[MessageHandler(20043, typeof(S2CPushUseMarbles))]
		public void GetMsg_PushUseMarbles(S2CMessgeBase msg) {
			S2CPushUseMarbles m = msg as S2CPushUseMarbles;
			SingletonInstance<BagCtrl>.GetInstance().UseMarbles(m.marbleId, m.count);
		}
		#endregion

		#region	books
		/// <summary>
		/// The books answers 20009 to 20014 each forward a single id field, marbleId or gloveId, to
		/// the matching BooksCtrl method; the rest of each message is not read here.
		/// </summary>
		[MessageHandler(20009, typeof(S2CAnsUnlockMarble))]
		public void GetMsg_AnsUnlockMarble(S2CMessgeBase msg) {
			S2CAnsUnlockMarble m = msg as S2CAnsUnlockMarble;
			SingletonInstance<BooksCtrl>.GetInstance().Get_UnlockMarble(m.marbleId);
		}
		[MessageHandler(20010, typeof(S2CAnsUpgradeMarble))]
		public void GetMsg_AnsUpgradeMarble(S2CMessgeBase msg) {
			S2CAnsUpgradeMarble m = msg as S2CAnsUpgradeMarble;
			SingletonInstance<BooksCtrl>.GetInstance().Get_UpgradeMarble(m.marbleId);
		}
		[MessageHandler(20011, typeof(S2CAnsAdUpgradeMarble))]
		public void GetMsg_AnsAdUpgradeMarble(S2CMessgeBase msg) {
			S2CAnsAdUpgradeMarble m = msg as S2CAnsAdUpgradeMarble;
			SingletonInstance<BooksCtrl>.GetInstance().Get_AdUpgradeMarble(m.marbleId);
		}
		[MessageHandler(20012, typeof(S2CAnsFindGlove))]
		public void GetMsg_AnsFindGlove(S2CMessgeBase msg) {
			S2CAnsFindGlove m = msg as S2CAnsFindGlove;
			SingletonInstance<BooksCtrl>.GetInstance().Get_FindGlove(m.gloveId);
		}
		[MessageHandler(20013, typeof(S2CAnsUnlockGlove))]
		public void GetMsg_AnsUnlockGlove(S2CMessgeBase msg) {
			S2CAnsUnlockGlove m = msg as S2CAnsUnlockGlove;
			SingletonInstance<BooksCtrl>.GetInstance().Get_UnlockGlove(m.gloveId);
		}
		[MessageHandler(20014, typeof(S2CAnsSetUseGlove))]
		public void GetMsg_AnsSetUseGlove(S2CMessgeBase msg) {
			S2CAnsSetUseGlove m = msg as S2CAnsSetUseGlove;
			SingletonInstance<BooksCtrl>.GetInstance().Get_UseGlove(m.gloveId);
		}

		public void SendMsg_UnlockMarble(C2SUnlockMarble msg) {
			SendMsg(msg);
		}
		public void SendMsg_UpgradeMarble(C2SUpgradeMarble msg) {
			SendMsg(msg);
		}
		public void SendMsg_FindGlove(C2SFindGlove msg) {
			SendMsg(msg);
		}
		public void SendMsg_UnlockGlove(C2SUnlockGlove msg) {
			SendMsg(msg);
		}
		public void SendMsg_SetUseGlove(C2SSetUseGlove msg) {
			SendMsg(msg);
		}
		#endregion

		/// <summary>
		/// Maps message id to the bound handler; it is filled by RegisterMessageHandler and read by
		/// GetMsg, and it holds one entry per distinct id because AddToMsgEvent refuses duplicates.
		/// </summary>
		private Dictionary<ushort, ClientMsgHandleEvent> dicMsgEvent = new Dictionary<ushort, ClientMsgHandleEvent>();
		/// <summary>
		/// base.OnInstance runs before the table is built; handlers become reachable through GetMsg
		/// only once RegisterMessageHandler has run here.
		/// </summary>
		public override void OnInstance() {
			base.OnInstance();
			this.RegisterMessageHandler();
		}
		/// <summary>
		/// On a duplicate id the first registration is kept and the later one is only logged, so of
		/// two methods sharing an id, one is never called through GetMsg.
		/// </summary>
		private void AddToMsgEvent(ushort id, ClientMsgHandleEvent msgEvent) {
			if (dicMsgEvent.ContainsKey(id)) {
				CustomDebug.LogError("the msgId is already exist in dic : " + id);
				return;
			}
			dicMsgEvent.Add(id, msgEvent);
		}
		public void RegisterMessageHandler() {
			// GetMethods returns only public methods, inherited ones included, so a handler must
			// be public to be registered; their order is not guaranteed, and that order decides
			// which of two duplicate ids wins.
			MethodInfo[] methodInfos = this.GetType().GetMethods();
			for (int i = 0; i < methodInfos.Length; i++) {
				// Inherited attributes are not searched, and when several MessageHandler
				// attributes sit on one method, only the first one returned is used.
				object[] attrs = methodInfos[i].GetCustomAttributes(typeof(MessageHandlerAttribute), false);
				if (attrs != null && attrs.Length > 0) {
					MessageHandlerAttribute attr = attrs[0] as MessageHandlerAttribute;
					if (attr != null) {
						// The delegate is bound to this instance by method name, so the method
						// must match the ClientMsgHandleEvent signature, taking one S2CMessgeBase
						// as every handler here does; a mismatched signature makes CreateDelegate
						// throw ArgumentException.
						ClientMsgHandleEvent msgEvent = Delegate.CreateDelegate(typeof(ClientMsgHandleEvent), this, methodInfos[i].Name) as ClientMsgHandleEvent;
						AddToMsgEvent(attr.msgId, msgEvent);
					}
				}
			}
		}
		/// <summary>
		/// Unknown ids are logged and dropped rather than thrown, so a message with no registered
		/// handler leaves the caller running normally.
		/// </summary>
		public void GetMsg(S2CMessgeBase msg) {
			if (dicMsgEvent.ContainsKey(msg.msgId)) {
				dicMsgEvent[msg.msgId].Invoke(msg);
			}
			else {
				CustomDebug.LogError("can not find msgId : " + msg.msgId);
			}
		}
		/// <summary>
		/// This is a direct call to ServerMsgHandler's GetMsg, so whatever it does runs before
		/// SendMsg returns; this class performs no serialization or network transport.
		/// </summary>
		private void SendMsg(C2SMessageBase msg) {
			ServerMsgHandler.GetInstance().GetMsg(msg);
		}
		#region currency
		/// <summary>
		/// The whole cast message goes to CurrencyCtrl, as it does for the energy-recovery and
		/// extra-level updates below.
		/// </summary>
		[MessageHandler(20004, typeof(S2CUpdateCurrency))]
		public void GetMsg_UpdateCurrency(S2CMessgeBase msg) {
			S2CUpdateCurrency ms = msg as S2CUpdateCurrency;
			SingletonInstance<CurrencyCtrl>.GetInstance().UpdateCurrency(ms);
		}
		#endregion currency

		#region energyRecovery
		[MessageHandler(20050, typeof(S2CUpdateEnergyRecovery))]
		public void GetMsg_UpdateEnergyRecovery(S2CMessgeBase msg) {
			S2CUpdateEnergyRecovery ms = msg as S2CUpdateEnergyRecovery;
			SingletonInstance<EnergyRecoveryCtrl>.GetInstance().UpdateData(ms);
		}
		#endregion

		#region extra level
		[MessageHandler(20048, typeof(S2CUpdateExtraLevel))]
		public void GetMsg_UpdateExtraLevel(S2CMessgeBase msg) {
			S2CUpdateExtraLevel ms = msg as S2CUpdateExtraLevel;
			SingletonInstance<ExtraLevelCtrl>.GetInstance().UpdateData(ms);
		}
		#endregion

		#region login
		/// <summary>
		/// The login answer's contents are not read; receiving id 20001 alone triggers
		/// AppInitCtrl.LoginSuccess.
		/// </summary>
		[MessageHandler(20001, typeof(S2CAnsLogin))]
		public void GetMsg_AnsLogin(S2CMessgeBase msg) {
			SingletonInstance<AppInitCtrl>.GetInstance().LoginSuccess();
		}
		public void SendMsg_Login(C2SLogin msg) {
			SendMsg(msg);
		}
		#endregion

		#region level
		[MessageHandler(20005, typeof(S2CAnsStartPVE))]
		public void GetMsg_AnsStartPVE(S2CMessgeBase msg) {
			//允许进入pve
		}
		[MessageHandler(20015, typeof(S2CAnsGameOverPVE))]
		public void GetMsg_AnsGameOverPVE(S2CMessgeBase msg) {
			S2CAnsGameOverPVE ms = msg as S2CAnsGameOverPVE;
			PVEPlayCtrl.GetInstance().GameOver(ms);
		}
		/// <summary>
		/// Pushes 20022 and 20023 act only as signals: their contents are ignored, and PVEPlayCtrl
		/// is called with no arguments.
		/// </summary>
		[MessageHandler(20022, typeof(S2CPushContinueLevel))]
		public void GetMsg_PushContinueLevel(S2CMessgeBase msg) {
			PVEPlayCtrl.GetInstance().ContinueLevel();
		}
		[MessageHandler(20023, typeof(S2CPushReplayRewardLevel))]
		public void GetMsg_PushReplayRewardLevel(S2CMessgeBase msg) {
			PVEPlayCtrl.GetInstance().QuickReplay();
		}
		/// <summary>
		/// Relive answers go to PrepareGameCtrl, while the other level answers in this region go to
		/// PVEPlayCtrl.
		/// </summary>
		[MessageHandler(20016, typeof(S2CAnsReliveLevel))]
		public void GetMsg_AnsReliveLevel(S2CMessgeBase msg) {
			S2CAnsReliveLevel m = msg as S2CAnsReliveLevel;
			SingletonInstance<PrepareGameCtrl>.GetInstance().GetReliveLevel(m);
		}
		
		public void SendMsg_StartPVE(C2SStartPVE msg) {
			SendMsg(msg);
		}
		public void SendMsg_PVELevelError(C2SPVELevelError msg) {
			SendMsg(msg);
		}
		public void SendMsg_GameOverPVE(C2SGameOverPVE msg) {
			SendMsg(msg);
		}
		public void SendMsg_ReliveMarble(C2SReliveLevel msg) {
			SendMsg(msg);
		}
		#endregion

		#region	newbie
		//更新
		[MessageHandler(20041, typeof(S2CUpdateGuide))]
		public void GetMsg_UpdateGuide(S2CMessgeBase msg) {
			// Only the data field of the guide update reaches GuideModel, which is written
			// directly rather than through a controller.
			S2CUpdateGuide m = msg as S2CUpdateGuide;
			SingletonInstance<GuideModel>.GetInstance().UpdateData(m.data);
		}
		//发送
		public void SendMsg_CompleteGuide(C2SCompleteGuide msg) {
			SendMsg(msg);
		}
		#endregion

		#region newLevel
		/// <summary>
		/// Passing a level sends the zone and level ids separately, whereas push 20025 hands over a
		/// whole zone data object for LevelCtrl to add.
		/// </summary>
		[MessageHandler(20024, typeof(S2CPushPassLevel))]
		public void GetMsg_PushPassLevel(S2CMessgeBase msg) {
			S2CPushPassLevel m = msg as S2CPushPassLevel;
			SingletonInstance<LevelCtrl>.GetInstance().PassLevel(m.zoneId, m.levelId);
		}
		[MessageHandler(20025, typeof(S2CPushAddZone))]
		public void GetMsg_PushAddZone(S2CMessgeBase msg) {
			S2CPushAddZone m = msg as S2CPushAddZone;
			SingletonInstance<LevelCtrl>.GetInstance().AddLevelZone(m.zoneData);
		}
		#endregion
		#region settleMent
		[MessageHandler(20017, typeof(S2CAnsGetPVESettleReward))]
		public void GetMsg_AnsGetPVESettleReward(S2CMessgeBase msg) {
			S2CAnsGetPVESettleReward m = msg as S2CAnsGetPVESettleReward;
			SingletonInstance<SettlementCtrl>.GetInstance().Get_GetSettleReward(m);
		}
		/// <summary>
		/// The big-reward point is written straight into LevelModel without going through a
		/// controller.
		/// </summary>
		[MessageHandler(20044, typeof(S2CUpdateSettleBigRewardPoint))]
		public void GetMsg_UpdateSettleBigRewardPoint(S2CMessgeBase msg) {
			S2CUpdateSettleBigRewardPoint m = msg as S2CUpdateSettleBigRewardPoint;
			SingletonInstance<LevelModel>.GetInstance().UpdateBigRewardPoint(m.point);
		}
		[MessageHandler(20049, typeof(S2CUpdateRewardLevel))]
		public void GetMsg_UpdateRewardLevel(S2CMessgeBase msg) {
			S2CUpdateRewardLevel m = msg as S2CUpdateRewardLevel;
			SingletonInstance<RewardLevelCtrl>.GetInstance().UpdateData(m);
		}
		public void SendMsg_GetPVESettleReward(C2SGetPVESettleReward msg) {
			SendMsg(msg);
		}

		#endregion

		#region histephone
		/// <summary>
		/// Unlocks pass only the play type, while the open, game-over and continue answers below
		/// pass their whole messages to LittleGameCtrl.
		/// </summary>
		[MessageHandler(20006, typeof(S2CPushUnlockLittleGame))]
		public void GetMsg_PushUnlockLittleGame(S2CMessgeBase msg) {
			S2CPushUnlockLittleGame m = msg as S2CPushUnlockLittleGame;
			SingletonInstance<LittleGameCtrl>.GetInstance().GetUnlockLittleGame(m.playType);
		}
		[MessageHandler(20007, typeof(S2CAnsOpenLittleGame))]
		public void GetMsg_AnsOpenLittleGame(S2CMessgeBase msg) {
			S2CAnsOpenLittleGame m = msg as S2CAnsOpenLittleGame;
			SingletonInstance<LittleGameCtrl>.GetInstance().GetOpenLittleGame(m);
		}
		[MessageHandler(20018, typeof(S2CAnsGameOverJump))]
		public void GetMsg_AnsGameOverJump(S2CMessgeBase msg) {
			S2CAnsGameOverJump m = msg as S2CAnsGameOverJump;
			SingletonInstance<LittleGameCtrl>.GetInstance().GetGameOverJump(m);
		}

		[MessageHandler(20019, typeof(S2CAnsGameOverCircle))]
		public void GetMsg_AnsGameOverCircle(S2CMessgeBase msg) {
			S2CAnsGameOverCircle m = msg as S2CAnsGameOverCircle;
			SingletonInstance<LittleGameCtrl>.GetInstance().GetGameOverCircle(m);
		}
		[MessageHandler(20020, typeof(S2CAnsGameOverWall))]
		public void GetMsg_AnsGameOverWall(S2CMessgeBase msg) {
			S2CAnsGameOverWall m = msg as S2CAnsGameOverWall;
			SingletonInstance<LittleGameCtrl>.GetInstance().GetGameOverWall(m);
		}
		[MessageHandler(20021, typeof(S2CAnsContinueLittleGame))]
		public void GetMsg_AnsContinueLittleGame(S2CMessgeBase msg) {
			S2CAnsContinueLittleGame m = msg as S2CAnsContinueLittleGame;
			SingletonInstance<LittleGameCtrl>.GetInstance().GetContinueLittleGame(m);
		}
		/// <summary>
		/// Rank updates are registered in this region but go to RankCtrl.
		/// </summary>
		[MessageHandler(20051, typeof(S2CUpdateRank))]
		public void GetMsg_UpdateRank(S2CMessgeBase msg) {
			S2CUpdateRank m = msg as S2CUpdateRank;
			SingletonInstance<RankCtrl>.GetInstance().UpdateData(m);
		}
		/// <summary>
		/// Each of the three little-game modes has its own start and game-over request, all
		/// forwarded unchanged.
		/// </summary>
		public void SendMsg_OpenLittleGame(C2SOpenLittleGame msg) {
			SendMsg(msg);
		}
		public void SendMsg_StartJump(C2SStartJump msg) {
			SendMsg(msg);
		}
		public void SendMsg_StartCircle(C2SStartCircle msg) {
			SendMsg(msg);
		}
		public void SendMsg_StartWall(C2SStartWall msg) {
			SendMsg(msg);
		}
		public void SendMsg_GameOverJump(C2SGameOverJump msg) {
			SendMsg(msg);
		}
		public void SendMsg_GameOverCircle(C2SGameOverCircle msg) {
			SendMsg(msg);
		}
		public void SendMsg_GameOverWall(C2SGameOverWall msg) {
			SendMsg(msg);
		}
		#endregion

		#region	npcHawker
		/// <summary>
		/// The day-refresh push carries nothing used here; NPCHawkerCtrl.Get_RefreshDay is called
		/// with no arguments.
		/// </summary>
		[MessageHandler(20030, typeof(S2CPushHawkerDayRefresh))]
		public void GetMsg_PushHawkerDayRefresh(S2CMessgeBase msg) {
			SingletonInstance<NPCHawkerCtrl>.GetInstance().Get_RefreshDay();
		}
		[MessageHandler(20031, typeof(S2CPushFruitGameAutoRefresh))]
		public void GetMsg_PushFruitGameAutoRefresh(S2CMessgeBase msg) {
			S2CPushFruitGameAutoRefresh m = msg as S2CPushFruitGameAutoRefresh;
			SingletonInstance<NPCHawkerCtrl>.GetInstance().Get_AutoToRefreshFruitGame(m);
		}
		[MessageHandler(20032, typeof(S2CAnsFruitGameAdRefresh))]
		public void GetMsg_AnsFruitGameAdRefresh(S2CMessgeBase msg) {
			S2CAnsFruitGameAdRefresh m = msg as S2CAnsFruitGameAdRefresh;
			SingletonInstance<NPCHawkerCtrl>.GetInstance().Get_AdToRefreshFruitGame(m);
		}
		[MessageHandler(20033, typeof(S2CAnsPlayFruitGame))]
		public void GetMsg_AnsPlayFruitGame(S2CMessgeBase msg) {
			S2CAnsPlayFruitGame m = msg as S2CAnsPlayFruitGame;
			SingletonInstance<NPCHawkerCtrl>.GetInstance().Get_PlayFruitGame(m);
		}

		public void SendMsg_PlayFruitGame(C2SPlayFruitGame msg) {
			SendMsg(msg);
		}
		#endregion
		#region oneNotice
		[MessageHandler(20040, typeof(S2CUpdateOneNotice))]
		public void GetMsg_UpdateOneNotice(S2CMessgeBase msg) {
			S2CUpdateOneNotice m = msg as S2CUpdateOneNotice;
			SingletonInstance<OneNoticeCtrl>.GetInstance().GetUpdateData(m);
		}
		#endregion

		#region unionReward
		[MessageHandler(20026, typeof(S2CPushGetDoubleReward))]
		public void GetMsg_PushGetDoubleReward(S2CMessgeBase msg) {
			S2CPushGetDoubleReward m = msg as S2CPushGetDoubleReward;
			// Only the two little-game outcomes are handled, both by the same call. intArrayPara
			// must hold at least one element or indexing it throws. Any other DoubleRewardType is
			// only logged.
			switch (m.from) {
				case DoubleRewardType.LittleGame_Win:
				case DoubleRewardType.LittleGame_Lose:
					SingletonInstance<LittleGameCtrl>.GetInstance().GetLittleGameDoubleReward(m.intArrayPara[0]);
					break;
				default:
					CustomDebug.LogError("undefined DoubleRewardType is : " + m.from);
					break;
			}
		}
		#endregion

		#region npcGiftGirl
		[MessageHandler(20036, typeof(S2CPushGiftGirlBeginWork))]
		public void GetMsg_PushGiftGirlBeginWork(S2CMessgeBase msg) {
			S2CPushGiftGirlBeginWork m = msg as S2CPushGiftGirlBeginWork;
			SingletonInstance<NPCGiftGirlCtrl>.GetInstance().BeginWork(m);
		}
		/// <summary>
		/// The gift answer and the end-work push 20038 carry nothing used here; only begin-work and
		/// refresh pass their messages on.
		/// </summary>
		[MessageHandler(20037, typeof(S2CAnsGiftGirlGetGift))]
		public void GetMsg_AnsGiftGirlGetGift(S2CMessgeBase msg) {
			SingletonInstance<NPCGiftGirlCtrl>.GetInstance().GetGift();
		}
		[MessageHandler(20039, typeof(S2CPushGiftGirlRefreshGift))]
		public void GetMsg_PushGiftGirlRefreshGift(S2CMessgeBase msg) {
			S2CPushGiftGirlRefreshGift m = msg as S2CPushGiftGirlRefreshGift;
			SingletonInstance<NPCGiftGirlCtrl>.GetInstance().RefreshGift(m);
		}
		[MessageHandler(20038, typeof(S2CPushGiftGitlEndWork))]
		public void GetMsg_PushGiftGitlEndWork(S2CMessgeBase msg) {
			SingletonInstance<NPCGiftGirlCtrl>.GetInstance().EndWork();
		}
		#endregion

		#region npcHawkerGift
		/// <summary>
		/// The added count and refresh time go to NPCHawkerCtrl.AddGift as separate arguments.
		/// </summary>
		[MessageHandler(20034, typeof(S2CPushHawkerGiftAddGift))]
		public void GetMsg_PushHawkerGiftAddGift(S2CMessgeBase msg) {
			S2CPushHawkerGiftAddGift m = msg as S2CPushHawkerGiftAddGift;
			SingletonInstance<NPCHawkerCtrl>.GetInstance().AddGift(m.addCount, m.refreshTime);
		}
		[MessageHandler(20035, typeof(S2CAnsOpenHawkerGift))]
		public void GetMsg_AnsOpenHawkerGift(S2CMessgeBase msg) {
			S2CAnsOpenHawkerGift m = msg as S2CAnsOpenHawkerGift;
			SingletonInstance<NPCHawkerCtrl>.GetInstance().Get_OpenGift(m);
		}
		#endregion

		#region newbie
		public void SendMsg_OneNoticeZoneUnlock(C2SOneNoticeZoneUnlock msg) {
			SendMsg(msg);
		}
		public void SendMsg_OneNoticeNewGlove(C2SOneNoticeNewGlove msg) {
			SendMsg(msg);
		}
		public void SendMsg_OneNoticeNewMarbleQuality(C2SOneNoticeNewMarbleQuality msg) {
			SendMsg(msg);
		}
		#endregion newbie

		#region PlayerData
		/// <summary>
		/// The parameter name ms does not affect registration, because the delegate is created from
		/// the method name and signature.
		/// </summary>
		[MessageHandler(20002, typeof(S2CPlayerData))]
		public void GetMsg_PushPlayerData(S2CMessgeBase ms) {
			S2CPlayerData m = ms as S2CPlayerData;
			SingletonInstance<PlayerDataCtrl>.GetInstance().GetPushPlayerData(m);
		}
		#endregion PlayerData

		#region PlayerMonitor
		/// <summary>
		/// Only the data field reaches PlayerMonitorModel, which is written directly.
		/// </summary>
		[MessageHandler(20029, typeof(S2CUpdatePlayerMonitor))]
		public void GetMsg_UpdatePlayerMonitor(S2CMessgeBase msg) {
			S2CUpdatePlayerMonitor m = msg as S2CUpdatePlayerMonitor;
			SingletonInstance<PlayerMonitorModel>.GetInstance().UpdateData(m.data);
		}
		#endregion PlayerMonitor

		#region storyLevel
		/// <summary>
		/// Story answers forward one id each: beginStoryId when reading is over, storyId for a
		/// finished story event.
		/// </summary>
		[MessageHandler(20027, typeof(S2CAnsReadStoryOver))]
		public void GetMsg_AnsReadStoryOver(S2CMessgeBase msg) {
			S2CAnsReadStoryOver m = msg as S2CAnsReadStoryOver;
			SingletonInstance<StoryCtrl>.GetInstance().ReadStoryOver(m.beginStoryId);
		}
		[MessageHandler(20028, typeof(S2CAnsDoStoryEvent))]
		public void GetMsg_AnsDoStoryEvent(S2CMessgeBase msg) {
			S2CAnsDoStoryEvent m = msg as S2CAnsDoStoryEvent;
			SingletonInstance<StoryCtrl>.GetInstance().DoneStoryEvent(m.storyId);
		}
		public void SendMsg_ReadStoryOver(C2SReadStoryOver msg) {
			SendMsg(msg);
		}
		public void SendMsg_DoStoryEvent(C2SDoStoryEvent msg) {
			SendMsg(msg);
		}
		#endregion
		#region task
		/// <summary>
		/// Task answers and task updates all pass their whole messages to TaskCtrl.
		/// </summary>
		[MessageHandler(20045, typeof(S2CAnsGetConstTaskReward))]
		public void GetMsg_AnsGetConstTaskReward(S2CMessgeBase msg) {
			S2CAnsGetConstTaskReward m = msg as S2CAnsGetConstTaskReward;
			SingletonInstance<TaskCtrl>.GetInstance().Get_GetConstTaskReward(m);
		}
		[MessageHandler(20046, typeof(S2CAnsGetMainTaskReward))]
		public void GetMsg_AnsGetMainTaskReward(S2CMessgeBase msg) {
			S2CAnsGetMainTaskReward m = msg as S2CAnsGetMainTaskReward;
			SingletonInstance<TaskCtrl>.GetInstance().Get_GetMainTaskReward(m);
		}
		[MessageHandler(20047, typeof(S2CUpdateTask))]
		public void GetMsg_UpdateTask(S2CMessgeBase msg) {
			S2CUpdateTask m = msg as S2CUpdateTask;
			SingletonInstance<TaskCtrl>.GetInstance().Get_UpdateTask(m);
		}
		public void SendMsg_GetConstTaskReward(C2SGetConstTaskReward msg) {
			SendMsg(msg);
		}
		public void SendMsg_GetMainTaskReward(C2SGetMainTaskReward msg) {
			SendMsg(msg);
		}
		#endregion
	}
}
