/*
 * An in-process router between the fake client and the fake server, with no network or
 * serialization between them. RegisterMessageHandler scans this class's public methods for
 * MessageHandler attributes and fills a dictionary from message id to delegate. GetMsg looks up
 * each client message by its msgId and calls the matching GetMsg_* method. That method casts the
 * message to its concrete type and forwards it, or a field from it, to a server controller
 * singleton. Replies and pushes come back through the SendMsg_* wrappers, which pass each message
 * straight to FakeClient.ClientMsgHandler.GetMsg on the same call stack.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
namespace FakeServer
{
    /// <summary>
    /// As a SingletonInstance, one shared handler serves every controller. Its dispatch table is
    /// built once, in OnInstance.
    /// </summary>
    class ServerMsgHandler : SingletonInstance<ServerMsgHandler>
    {
        /// <summary>
        /// Only the attribute's msgId is read when building the table. The method must be public
        /// and match the ServerMsgHandleEvent delegate's signature, or registration either skips it
        /// or fails to bind it.
        /// </summary>
        [MessageHandler((ushort)MessageIds.C2SWatchAd, typeof(C2SWatchAd))]
        public void GetMsg_WatchAd(C2SMessageBase msg)
        {
            // An `as` cast yields null rather than throwing when the registered id does not match
            // the message's runtime type. The whole message, possibly null, is then forwarded.
            var watchAdMsg = msg as C2SWatchAd;

            // Ad handling lives in the S_AdCtrl singleton; this method only routes to it.
            SingletonInstance<S_AdCtrl>.GetInstance().WatchAd(watchAdMsg);
        }

        /// <summary>
        /// Each SendMsg_* wrapper gives callers a typed entry point for one server-to-client
        /// message. All of them funnel into the private SendMsg, so the client receives the message
        /// before the call returns.
        /// </summary>
        public void SendMsg_PushAdReward(S2CPushAdReward msg)
        {
            SendMsg(msg);
        }

        public void SendMsg_PushGetMarbles(S2CPushGetMarbles msg)
        {
            SendMsg(msg);
        }


        public void SendMsg_PushUseMarbles(S2CPushUseMarbles msg)
        {
            SendMsg(msg);
        }

        [MessageHandler((ushort)MessageIds.C2SUnlockMarble, typeof(C2SUnlockMarble))]
        public void GetMsg_UnlockMarble(C2SMessageBase msg)
        {
            // This cast must succeed, because the next line reads marbleId from the result. A
            // message registered under this id with another type would make that field read throw
            // NullReferenceException.
            var unlockMarbleMsg = msg as C2SUnlockMarble;

            // Only the marble id reaches S_BooksCtrl, not the message object. The book-style
            // collection controller owns both the marble and the glove state changed by the
            // handlers below.
            SingletonInstance<S_BooksCtrl>.GetInstance().UnlockMarble(unlockMarbleMsg.marbleId);
        }

        [MessageHandler((ushort)MessageIds.C2SUpgradeMarble, typeof(C2SUpgradeMarble))]
        public void GetMsg_UpgradeMarble(C2SMessageBase msg)
        {
            var upgradeMarbleMsg = msg as C2SUpgradeMarble;

            // Calls UpgradekMarble by that exact name on S_BooksCtrl.
            SingletonInstance<S_BooksCtrl>.GetInstance().UpgradekMarble(upgradeMarbleMsg.marbleId);
        }

        [MessageHandler((ushort)MessageIds.C2SFindGlove, typeof(C2SFindGlove))]
        public void GetMsg_FindGlove(C2SMessageBase msg)
        {
            var findGloveMsg = msg as C2SFindGlove;

            // Gloves go through three separate requests, find, unlock and set in use, each passing
            // only gloveId to S_BooksCtrl.
            SingletonInstance<S_BooksCtrl>.GetInstance().FindGlove(findGloveMsg.gloveId);
        }


        [MessageHandler((ushort)MessageIds.C2SUnlockGlove, typeof(C2SUnlockGlove))]
        public void GetMsg_UnlockGlove(C2SMessageBase msg)
        {
            var unlockGloveMsg = msg as C2SUnlockGlove;

            SingletonInstance<S_BooksCtrl>.GetInstance().UnlockGlove(unlockGloveMsg.gloveId);
        }

        [MessageHandler((ushort)MessageIds.C2SSetUseGlove, typeof(C2SSetUseGlove))]
        public void GetMsg_SetUseGlove(C2SMessageBase msg)
        {
            var setUseGloveMsg = msg as C2SSetUseGlove;

            // The client's "set use" request maps to UseGlove on the controller.
            SingletonInstance<S_BooksCtrl>.GetInstance().UseGlove(setUseGloveMsg.gloveId);
        }

        public void SendMsg_AnsUnlockMarble(S2CAnsUnlockMarble msg)
        {
            SendMsg(msg);
        }

        public void SendMsg_AnsUpgradeMarble(S2CAnsUpgradeMarble msg)
        {
            SendMsg(msg);
        }

        /// <summary>
        /// No handler in this class is registered for an ad-driven upgrade, so this reply is sent
        /// only when a server controller calls it directly.
        /// </summary>
        public void SendMsg_AnsAdUpgradeMarble(S2CAnsAdUpgradeMarble msg)
        {
            SendMsg(msg);
        }

        public void SendMsg_AnsFindGlove(S2CAnsFindGlove msg)
        {
            SendMsg(msg);
        }

        public void SendMsg_AnsUnlockGlove(S2CAnsUnlockGlove msg)
        {
            SendMsg(msg);
        }

        public void SendMsg_AnsSetUseGlove(S2CAnsSetUseGlove msg)
        {
            SendMsg(msg);
        }

        /// <summary>
        /// Currency, energy-recovery and extra-level updates are pushes: they are sent from
        /// server-side logic rather than as a direct answer to a handler here.
        /// </summary>
        public void SendMsg_UpdateCurrency(S2CUpdateCurrency msg)
        {
            SendMsg(msg);
        }


        public void SendMsg_UpdateEnergyRecovery(S2CUpdateEnergyRecovery msg)
        {
            SendMsg(msg);
        }

        public void SendMsg_UpdateExtraLevel(S2CUpdateExtraLevel msg)
        {
            SendMsg(msg);
        }
        /// <summary>
        /// The login message carries nothing that is read. Receiving it simply triggers
        /// FakeServerCenter.WantLogin, which answers through SendMsg_AnsLogin.
        /// </summary>
        [MessageHandler((ushort)MessageIds.C2SLogin, typeof(C2SLogin))]
        public void GetMsg_Login(C2SMessageBase msg)
        {
            SingletonInstance<FakeServerCenter>.GetInstance().WantLogin();
        }

        public void SendMsg_AnsLogin(S2CAnsLogin msg)
        {
            SendMsg(msg);
        }
        [MessageHandler((ushort)MessageIds.C2SStartPVE, typeof(C2SStartPVE))]
        public void GetMsg_StartPVE(C2SMessageBase msg)
        {
            var watchAdMsg = msg as C2SStartPVE;
            // The full C2SStartPVE message is forwarded so S_PrepareGameCtrl can read whatever
            // fields it needs.
            SingletonInstance<S_PrepareGameCtrl>.GetInstance().WantStartPVE(watchAdMsg);
        }
        [MessageHandler((ushort)MessageIds.C2SPVELevelError, typeof(C2SPVELevelError))]
        public void GetMsg_PVELevelError(C2SMessageBase msg)
        {
            var watchAdMsg = msg as C2SPVELevelError;

            // Level errors and game-over for PVE both go to S_GamePlayCtrl, the same controller
            // that handles revives.
            SingletonInstance<S_GamePlayCtrl>.GetInstance().StartPVELevelError(watchAdMsg);
        }
        [MessageHandler((ushort)MessageIds.C2SGameOverPVE, typeof(C2SGameOverPVE))]
        public void GetMsg_GameOverPVE(C2SMessageBase msg)
        {
            var watchAdMsg = msg as C2SGameOverPVE;

            SingletonInstance<S_GamePlayCtrl>.GetInstance().WantGameOverPVE(watchAdMsg);
        }

        [MessageHandler((ushort)MessageIds.C2SReliveLevel, typeof(C2SReliveLevel))]
        public void GetMsg_ReliveLevel(C2SMessageBase msg)
        {
            var reliveLevelMsg = msg as C2SReliveLevel;

            // Only the message's marbles field reaches ReliveLevel.
            SingletonInstance<S_GamePlayCtrl>.GetInstance().ReliveLevel(reliveLevelMsg.marbles);
        }



        public void SendMsg_AnsStartPVE(S2CAnsStartPVE msg)
        {
            SendMsg(msg);
        }

        public void SendMsg_AnsGameOverPVE(S2CAnsGameOverPVE msg)
        {
            SendMsg(msg);
        }

        /// <summary>
        /// Continue-level and replay-reward-level messages have no matching request handler in this
        /// class, so server logic sends them on its own initiative.
        /// </summary>
        public void SendMsg_PushContinueLevel(S2CPushContinueLevel msg)
        {
            SendMsg(msg);
        }

        public void SendMsg_PushReplayRewardLevel(S2CPushReplayRewardLevel msg)
        {
            SendMsg(msg);
        }

        public void SendMsg_AnsReliveLevel(S2CAnsReliveLevel msg)
        {
            SendMsg(msg);
        }
        [MessageHandler((ushort)MessageIds.C2SCompleteGuide, typeof(C2SCompleteGuide))]
        public void GetMsg_CompleteGuide(C2SMessageBase msg)
        {
            var watchAdMsg = msg as C2SCompleteGuide;

            // Completing a guide step is reported back through SendMsg_UpdateGuide rather than a
            // dedicated answer message.
            SingletonInstance<S_GuideCtrl>.GetInstance().CompleteGuide(watchAdMsg);
        }

        public void SendMsg_UpdateGuide(S2CUpdateGuide msg)
        {
            SendMsg(msg);
        }
        [MessageHandler((ushort)MessageIds.C2SGetPVESettleReward, typeof(C2SGetPVESettleReward))]
        public void GetMsg_PVESettleReward(C2SMessageBase msg)
        {
            var watchAdMsg = msg as C2SGetPVESettleReward;
            // Settle rewards are handled by S_LevelCtrl. It may reply with an answer plus several
            // pushes: pass level, add zone, big reward point and reward level.
            SingletonInstance<S_LevelCtrl>.GetInstance().GetLevelSettleReward(watchAdMsg);
        }

        public void SendMsg_PushPassLevel(S2CPushPassLevel msg)
        {
            SendMsg(msg);
        }

        public void SendMsg_PushAddZone(S2CPushAddZone msg)
        {
            SendMsg(msg);
        }


        public void SendMsg_AnsGetPVESettleReward(S2CAnsGetPVESettleReward msg)
        {
            SendMsg(msg);
        }

        public void SendMsg_UpdateSettleBigRewardPoint(S2CUpdateSettleBigRewardPoint msg)
        {
            SendMsg(msg);
        }

        public void SendMsg_UpdateRewardLevel(S2CUpdateRewardLevel msg)
        {
            SendMsg(msg);
        }

        [MessageHandler((ushort)MessageIds.C2SOpenLittleGame, typeof(C2SOpenLittleGame))]
        public void GetMsg_OpenLittleGame(C2SMessageBase msg)
        {
            var unlockMarbleMsg = msg as C2SOpenLittleGame;

            // Only the playType field is forwarded, together with a fixed true second argument to
            // OpenLittleGame.
            SingletonInstance<S_LittleGameCtrl>.GetInstance().OpenLittleGame(unlockMarbleMsg.playType, true);
        }

        [MessageHandler((ushort)MessageIds.C2SStartJump, typeof(C2SStartJump))]
        public void GetMsg_StartJump(C2SMessageBase msg)
        {
            var unlockMarbleMsg = msg as C2SStartJump;

            // Jump, circle and wall each have their own start and game-over messages. All six go
            // to S_LittleGameCtrl with the full typed message.
            SingletonInstance<S_LittleGameCtrl>.GetInstance().StartJump(unlockMarbleMsg);
        }

        [MessageHandler((ushort)MessageIds.C2SStartCircle, typeof(C2SStartCircle))]
        public void GetMsg_StartCircle(C2SMessageBase msg)
        {
            var unlockMarbleMsg = msg as C2SStartCircle;

            SingletonInstance<S_LittleGameCtrl>.GetInstance().StartCircle(unlockMarbleMsg);
        }

        [MessageHandler((ushort)MessageIds.C2SStartWall, typeof(C2SStartWall))]
        public void GetMsg_StartWall(C2SMessageBase msg)
        {
            var unlockMarbleMsg = msg as C2SStartWall;

            SingletonInstance<S_LittleGameCtrl>.GetInstance().StartWall(unlockMarbleMsg);
        }


        [MessageHandler((ushort)MessageIds.C2SGameOverJump, typeof(C2SGameOverJump))]
        public void GetMsg_GameOverJump(C2SMessageBase msg)
        {
            var unlockMarbleMsg = msg as C2SGameOverJump;

            SingletonInstance<S_LittleGameCtrl>.GetInstance().GameOverJump(unlockMarbleMsg);
        }

        [MessageHandler((ushort)MessageIds.C2SGameOverCircle, typeof(C2SGameOverCircle))]
        public void GetMsg_GameOverCircle(C2SMessageBase msg)
        {
            var unlockMarbleMsg = msg as C2SGameOverCircle;

            SingletonInstance<S_LittleGameCtrl>.GetInstance().GameOverCircle(unlockMarbleMsg);
        }

        [MessageHandler((ushort)MessageIds.C2SGameOverWall, typeof(C2SGameOverWall))]
        public void GetMsg_GameOverWall(C2SMessageBase msg)
        {
            var unlockMarbleMsg = msg as C2SGameOverWall;

            SingletonInstance<S_LittleGameCtrl>.GetInstance().GameOverWall(unlockMarbleMsg);
        }

        /// <summary>
        /// Unlock and continue messages for little games have no request handler here, so they come
        /// from server logic.
        /// </summary>
        public void SendMsg_PushUnlockLittleGame(S2CPushUnlockLittleGame msg)
        {
            SendMsg(msg);
        }

        public void SendMsg_AnsContinueLittleGame(S2CAnsContinueLittleGame msg)
        {
            SendMsg(msg);
        }

        public void SendMsg_AnsOpenLittleGame(S2CAnsOpenLittleGame msg)
        {
            SendMsg(msg);
        }

        public void SendMsg_AnsStartLittleGame(S2CAnsStartLittleGame msg)
        {
            SendMsg(msg);
        }

        public void SendMsg_AnsGameOverJump(S2CAnsGameOverJump msg)
        {
            SendMsg(msg);
        }

        public void SendMsg_AnsGameOverCircle(S2CAnsGameOverCircle msg)
        {
            SendMsg(msg);
        }

        public void SendMsg_AnsGameOverWall(S2CAnsGameOverWall msg)
        {
            SendMsg(msg);
        }

        public void SendMsg_UpdateRank(S2CUpdateRank msg)
        {
            SendMsg(msg);
        }

        [MessageHandler((ushort)MessageIds.C2SPlayFruitGame, typeof(C2SPlayFruitGame))]
        public void GetMsg_PlayFruitGame(C2SMessageBase msg)
        {
            // The request's contents are ignored; PlayFruitGame is always called with false from
            // this path.
            SingletonInstance<S_NPCHawkerCtrl>.GetInstance().PlayFruitGame(false);
        }

        public void SendMsg_PushHawkerDayRefresh(S2CPushHawkerDayRefresh msg)
        {
            SendMsg(msg);
        }

        public void SendMsg_PushFruitGameAutoRefresh(S2CPushFruitGameAutoRefresh msg)
        {
            SendMsg(msg);
        }

        public void SendMsg_AnsFruitGameAdRefresh(S2CAnsFruitGameAdRefresh msg)
        {
            SendMsg(msg);
        }

        public void SendMsg_AnsPlayFruitGame(S2CAnsPlayFruitGame msg)
        {
            SendMsg(msg);
        }
        [MessageHandler((ushort)MessageIds.C2SOneNoticeZoneUnlock, typeof(C2SOneNoticeZoneUnlock))]
        public void GetMsg_OneNoticeZoneUnlock(C2SMessageBase msg)
        {
            var unlockMarbleMsg = msg as C2SOneNoticeZoneUnlock;

            // The zone id is passed to NoticeZoneUnlcok, spelled as the controller declares it.
            SingletonInstance<S_OneNoticeCtrl>.GetInstance().NoticeZoneUnlcok(unlockMarbleMsg.zoneId);
        }

        [MessageHandler((ushort)MessageIds.C2SOneNoticeNewGlove, typeof(C2SOneNoticeNewGlove))]
        public void GetMsg_OneNoticeNewGlove(C2SMessageBase msg)
        {
            var unlockMarbleMsg = msg as C2SOneNoticeNewGlove;

            SingletonInstance<S_OneNoticeCtrl>.GetInstance().NoticeNewGlove(unlockMarbleMsg.gloveId);
        }

        [MessageHandler((ushort)MessageIds.C2SOneNoticeNewMarbleQuality, typeof(C2SOneNoticeNewMarbleQuality))]
        public void GetMsg_OneNoticeNewMarbleQuality(C2SMessageBase msg)
        {
            var unlockMarbleMsg = msg as C2SOneNoticeNewMarbleQuality;

            // Each one-time notice handler forwards a single field (zone id, glove id or marble
            // quality) to S_OneNoticeCtrl. The resulting state is sent back through
            // SendMsg_UpdateOneNotice.
            SingletonInstance<S_OneNoticeCtrl>.GetInstance().NoticeNewMarbleQuality(unlockMarbleMsg.quality);
        }

        public void SendMsg_UpdateOneNotice(S2CUpdateOneNotice msg)
        {
            SendMsg(msg);
        }



        public void SendMsg_PushGetDoubleReward(S2CPushGetDoubleReward msg)
        {
            SendMsg(msg);
        }


        /// <summary>
        /// The gift-girl and hawker-gift messages are all server-originated. No request handler in
        /// this class feeds them.
        /// </summary>
        public void SendMsg_PushGiftGirlBeginWork(S2CPushGiftGirlBeginWork msg)
        {
            SendMsg(msg);
        }

        public void SendMsg_AnsGiftGirlGetGift(S2CAnsGiftGirlGetGift msg)
        {
            SendMsg(msg);
        }


        public void SendMsg_PushGiftGirlRefreshGift(S2CPushGiftGirlRefreshGift msg)
        {
            SendMsg(msg);
        }

        public void SendMsg_PushGiftGitlEndWork(S2CPushGiftGitlEndWork msg)
        {
            SendMsg(msg);
        }

        public void SendMsg_PushHawkerGiftAddGift(S2CPushHawkerGiftAddGift msg)
        {
            SendMsg(msg);
        }

        public void SendMsg_AnsOpenHawkerGift(S2CAnsOpenHawkerGift msg)
        {
            SendMsg(msg);
        }



        /// <summary>
        /// Carries the S2CPlayerData type even though the method is named as a push.
        /// </summary>
        public void SendMsg_PushPlayerData(S2CPlayerData msg)
        {
            SendMsg(msg);
        }

        public void SendMsg_UpdatePlayerMonitor(S2CUpdatePlayerMonitor msg)
        {
            SendMsg(msg);
        }
        [MessageHandler((ushort)MessageIds.C2SReadStoryOver, typeof(C2SReadStoryOver))]
        public void GetMsg_ReadStoryOver(C2SMessageBase msg)
        {
            var unlockMarbleMsg = msg as C2SReadStoryOver;
            // Finishing a story sends beginStoryId, while the story-event handler below sends
            // storyId.
            SingletonInstance<S_StoryCtrl>.GetInstance().ReadStoryOver(unlockMarbleMsg.beginStoryId);
        }
        [MessageHandler((ushort)MessageIds.C2SDoStoryEvent, typeof(C2SDoStoryEvent))]
        public void GetMsg_DoStoryEventr(C2SMessageBase msg)
        {
            var unlockMarbleMsg = msg as C2SDoStoryEvent;
            SingletonInstance<S_StoryCtrl>.GetInstance().DoStoryEvent(unlockMarbleMsg.storyId);
        }

        public void SendMsg_AnsReadStoryOver(S2CAnsReadStoryOver msg)
        {
            SendMsg(msg);
        }

        public void SendMsg_AnsDoStoryEvent(S2CAnsDoStoryEvent msg)
        {
            SendMsg(msg);
        }
        [MessageHandler((ushort)MessageIds.C2SGetConstTaskReward, typeof(C2SGetConstTaskReward))]
        public void GetMsg_GetConstTaskReward(C2SMessageBase msg)
        {
            // The message body is ignored, and both task-reward handlers pass a fixed false.
            SingletonInstance<S_TaskCtrl>.GetInstance().GetConstTaskReward(false);
        }
        [MessageHandler((ushort)MessageIds.C2SGetMainTaskReward, typeof(C2SGetMainTaskReward))]
        public void GetMsg_GetMainTaskReward(C2SMessageBase msg)
        {
            SingletonInstance<S_TaskCtrl>.GetInstance().GetMainTaskReward(false);
        }

        public void SendMsg_UpdateTask(S2CUpdateTask msg)
        {
            SendMsg(msg);
        }

        public void SendMsg_AnsGetConstTaskReward(S2CAnsGetConstTaskReward msg)
        {
            SendMsg(msg);
        }

        public void SendMsg_AnsGetMainTaskReward(S2CAnsGetMainTaskReward msg)
        {
            SendMsg(msg);
        }

        /// <summary>
        /// The base initialization runs first, then the dispatch table is filled. GetMsg only finds
        /// handlers after this has run.
        /// </summary>
        public override void OnInstance()
        {
            base.OnInstance();
            RegisterMessageHandler();
        }
        /// <summary>
        /// Maps each message id to exactly one handler bound to this instance.
        /// </summary>
        Dictionary<ushort, ServerMsgHandleEvent> dicMsgEvent = new Dictionary<ushort, ServerMsgHandleEvent>();
        void AddToMsgEvent(ushort id, ServerMsgHandleEvent msgEvent)
        {
            // A duplicate id keeps the first registration and logs the later one. Reflection does
            // not guarantee method order, so with duplicates the one that wins is not fixed.
            if (dicMsgEvent.ContainsKey(id))
            {
                CustomDebug.LogError("the msgId is already exist in dic : " + id);
                return;
            }
            dicMsgEvent.Add(id, msgEvent);
        }

        public void RegisterMessageHandler()
        {
            MethodInfo md = null;
            // GetMethods() returns only public methods, including inherited ones such as
            // OnInstance and GetMsg. Those without the attribute are skipped below.
            MemberInfo[] mreInfos = this.GetType().GetMethods();
            for (int i = 0; i < mreInfos.Length; ++i)
            {
                md = mreInfos[i] as MethodInfo;

                // Passing false ignores attributes inherited from overridden base methods; only
                // attributes declared on this class's methods count.
                object[] attrArr = md.GetCustomAttributes(typeof(MessageHandlerAttribute), false);
                if (attrArr == null || attrArr.Length == 0)
                {
                    continue;
                }

                // Only the first MessageHandler attribute on a method is used.
                MessageHandlerAttribute attr = attrArr[0] as MessageHandlerAttribute;
                if (attr == null) continue;

                // The delegate is bound by method name to this instance, so it invokes the handler
                // on the singleton. Binding throws ArgumentException when no method of that name
                // matches the delegate's signature.
                ServerMsgHandleEvent serverMsgHandleEvent = System.Delegate.CreateDelegate(typeof(ServerMsgHandleEvent), this, md.Name) as ServerMsgHandleEvent;
                // For example, GetMsg_Login is stored under the ushort value of
                // MessageIds.C2SLogin.
                AddToMsgEvent(attr.msgId, serverMsgHandleEvent);
            }
        }
        /// <summary>
        /// Entry point for every client-to-server message. A null msg throws when msgId is read,
        /// and an id without a handler is logged and dropped.
        /// </summary>
        public void GetMsg(C2SMessageBase msg)
        {
            if (dicMsgEvent.ContainsKey(msg.msgId))
            {
                // The handler runs synchronously. Any SendMsg_* it triggers reaches the client
                // before this call returns, so client and server handlers can nest on one stack.
                dicMsgEvent[msg.msgId](msg);
            }
            else
            {
                CustomDebug.LogError("can not find msgId : " + msg.msgId);
            }
        }

        void SendMsg(S2CMessgeBase msg)
        {
            // The message is handed to the client handler by direct call, with no queue or copy
            // here, on the caller's thread.
            FakeClient.ClientMsgHandler.GetInstance().GetMsg(msg);
        }
    }
}
