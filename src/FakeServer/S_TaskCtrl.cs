/*
 * Turns gameplay events into progress on the two current tasks in S_TaskModel, the constTask and
 * mainTask slots, and runs their reward claims. Each event method reads each non-null slot's
 * CFG_Task and adds progress only when its taskType matches the event. It then sends one
 * S2CUpdateTask if any slot changed. A claim requires the slot to be done. It grants the task's
 * reward, answers the client, and then advances the slot to taskId + 1, or ends the slot when
 * CFG_Task lacks that id.
 */
using System.Collections.Generic;

namespace FakeServer
{
    //任务逻辑
    public class S_TaskCtrl : SingletonInstance<S_TaskCtrl>
    {
        //出球
        public void OutMarble(List<int> marbles)
        {
            bool isUpdate = false;
            // Any launched marble counts, so launching three adds 3. The second argument is false
            // for counts from events. It is true in UpgradeMarble and in the catch-up inside
            // NextConstTask and NextMainTask.
            if (SingletonInstance<S_TaskModel>.GetInstance().LocalData.constTask != null && SuperConfig.ConfigDataBase<CFG_Task>.Get(SingletonInstance<S_TaskModel>.GetInstance().LocalData.constTask.taskId).taskType == (int)TaskDataType.OutMarble)
            {
                SingletonInstance<S_TaskModel>.GetInstance().UpdateConstTask(marbles.Count, false);
                isUpdate = true;
            }

            if (SingletonInstance<S_TaskModel>.GetInstance().LocalData.mainTask != null && SuperConfig.ConfigDataBase<CFG_Task>.Get(SingletonInstance<S_TaskModel>.GetInstance().LocalData.mainTask.taskId).taskType == (int)TaskDataType.OutMarble)
            {
                SingletonInstance<S_TaskModel>.GetInstance().UpdateMainTask(marbles.Count, false);
                isUpdate = true;
            }

            // Gathering the send here means an event that matches both slots still sends one
            // update message.
            if (isUpdate)
            {
                UpdateTask();
            }
        }

        //消除球
        public void KillMarble(List<int> marbles)
        {
            bool isUpdate = false;
            if (SingletonInstance<S_TaskModel>.GetInstance().LocalData.constTask != null)
            {
                // A slot has one taskType, so at most one of the two kill branches applies. Plain
                // kills add every marble; quality kills add only marbles whose marbleQuality is at
                // or above para1[0].
                if (SuperConfig.ConfigDataBase<CFG_Task>.Get(SingletonInstance<S_TaskModel>.GetInstance().LocalData.constTask.taskId).taskType == (int)TaskDataType.KillMarble)
                {
                    SingletonInstance<S_TaskModel>.GetInstance().UpdateConstTask(marbles.Count, false);
                    isUpdate = true;
                }

                if (SuperConfig.ConfigDataBase<CFG_Task>.Get(SingletonInstance<S_TaskModel>.GetInstance().LocalData.constTask.taskId).taskType == (int)TaskDataType.KillMarbleByQuality)
                {
                    var count = 0;
                    for (int i = 0; i < marbles.Count; i++)
                    {
                        // Example: a para1[0] of 3 and marbles of quality 2, 3 and 5 add 2. When
                        // none qualify, the slot is left untouched.
                        if (SuperConfig.ConfigDataBase<CFG_Marble>.Get(marbles[i]).marbleQuality >= SuperConfig.ConfigDataBase<CFG_Task>.Get(SingletonInstance<S_TaskModel>.GetInstance().LocalData.constTask.taskId).para1[0])
                        {
                            count++;
                        }
                    }

                    if (count > 0)
                    {
                        SingletonInstance<S_TaskModel>.GetInstance().UpdateConstTask(count, false);
                        isUpdate = true;
                    }
                }
            }

            if (SingletonInstance<S_TaskModel>.GetInstance().LocalData.mainTask != null)
            {
                // The main slot follows the same rules, using its own task's para1.
                if (SuperConfig.ConfigDataBase<CFG_Task>.Get(SingletonInstance<S_TaskModel>.GetInstance().LocalData.mainTask.taskId).taskType == (int)TaskDataType.KillMarble)
                {
                    SingletonInstance<S_TaskModel>.GetInstance().UpdateMainTask(marbles.Count, false);
                    isUpdate = true;
                }

                if (SuperConfig.ConfigDataBase<CFG_Task>.Get(SingletonInstance<S_TaskModel>.GetInstance().LocalData.mainTask.taskId).taskType == (int)TaskDataType.KillMarbleByQuality)
                {
                    var count = 0;
                    for (int i = 0; i < marbles.Count; i++)
                    {
                        if (SuperConfig.ConfigDataBase<CFG_Marble>.Get(marbles[i]).marbleQuality >= SuperConfig.ConfigDataBase<CFG_Task>.Get(SingletonInstance<S_TaskModel>.GetInstance().LocalData.mainTask.taskId).para1[0])
                        {
                            count++;
                        }
                    }

                    if (count > 0)
                    {
                        SingletonInstance<S_TaskModel>.GetInstance().UpdateMainTask(count, false);
                        isUpdate = true;
                    }
                }
            }

            if (isUpdate)
            {
                UpdateTask();
            }
        }

        //领取大奖
        public void GetHoleRewardUnit(int count)
        {
            bool isUpdate = false;
            // count comes from the caller and is added unchanged.
            if (SingletonInstance<S_TaskModel>.GetInstance().LocalData.constTask != null && SuperConfig.ConfigDataBase<CFG_Task>.Get(SingletonInstance<S_TaskModel>.GetInstance().LocalData.constTask.taskId).taskType == (int)TaskDataType.RewardUnit)
            {
                SingletonInstance<S_TaskModel>.GetInstance().UpdateConstTask(count, false);
                isUpdate = true;
            }

            if (SingletonInstance<S_TaskModel>.GetInstance().LocalData.mainTask != null && SuperConfig.ConfigDataBase<CFG_Task>.Get(SingletonInstance<S_TaskModel>.GetInstance().LocalData.mainTask.taskId).taskType == (int)TaskDataType.RewardUnit)
            {
                SingletonInstance<S_TaskModel>.GetInstance().UpdateMainTask(count, false);
                isUpdate = true;
            }

            if (isUpdate)
            {
                UpdateTask();
            }
        }

        //胜利一关
        public void WinLevel()
        {
            bool isUpdate = false;
            // Each win adds exactly 1 to a matching slot.
            if (SingletonInstance<S_TaskModel>.GetInstance().LocalData.constTask != null && SuperConfig.ConfigDataBase<CFG_Task>.Get(SingletonInstance<S_TaskModel>.GetInstance().LocalData.constTask.taskId).taskType == (int)TaskDataType.Win)
            {
                SingletonInstance<S_TaskModel>.GetInstance().UpdateConstTask(1, false);
                isUpdate = true;
            }

            if (SingletonInstance<S_TaskModel>.GetInstance().LocalData.mainTask != null && SuperConfig.ConfigDataBase<CFG_Task>.Get(SingletonInstance<S_TaskModel>.GetInstance().LocalData.mainTask.taskId).taskType == (int)TaskDataType.Win)
            {
                SingletonInstance<S_TaskModel>.GetInstance().UpdateMainTask(1, false);
                isUpdate = true;
            }

            if (isUpdate)
            {
                UpdateTask();
            }
        }

        //解锁球
        public void UnlockMarble(int id)
        {
            bool isUpdate = false;
            // para1[0] holds the required marble id. Unlocking any other marble adds nothing, and
            // a match adds 1.
            if (SingletonInstance<S_TaskModel>.GetInstance().LocalData.constTask != null && SuperConfig.ConfigDataBase<CFG_Task>.Get(SingletonInstance<S_TaskModel>.GetInstance().LocalData.constTask.taskId).taskType == (int)TaskDataType.UnlockMarble && id == SuperConfig.ConfigDataBase<CFG_Task>.Get(SingletonInstance<S_TaskModel>.GetInstance().LocalData.constTask.taskId).para1[0])
            {
                SingletonInstance<S_TaskModel>.GetInstance().UpdateConstTask(1, false);
                isUpdate = true;
            }

            if (SingletonInstance<S_TaskModel>.GetInstance().LocalData.mainTask != null && SuperConfig.ConfigDataBase<CFG_Task>.Get(SingletonInstance<S_TaskModel>.GetInstance().LocalData.mainTask.taskId).taskType == (int)TaskDataType.UnlockMarble && id == SuperConfig.ConfigDataBase<CFG_Task>.Get(SingletonInstance<S_TaskModel>.GetInstance().LocalData.mainTask.taskId).para1[0])
            {
                SingletonInstance<S_TaskModel>.GetInstance().UpdateMainTask(1, false);
                isUpdate = true;
            }

            if (isUpdate)
            {
                UpdateTask();
            }
        }

        //升级球
        public void UpgradeMarble(int  id)
        {
            bool isUpdate = false;
            if (SingletonInstance<S_TaskModel>.GetInstance().LocalData.constTask != null && SuperConfig.ConfigDataBase<CFG_Task>.Get(SingletonInstance<S_TaskModel>.GetInstance().LocalData.constTask.taskId).taskType == (int)TaskDataType.UpgradeMarble && id == SuperConfig.ConfigDataBase<CFG_Task>.Get(SingletonInstance<S_TaskModel>.GetInstance().LocalData.constTask.taskId).para1[0])
            {
                // Progress is the marble's level − 1, the upgrades made since unlock at level 1,
                // so level 4 passes 3. The level is read from S_BooksModel, so the upgrade must be
                // recorded there before this call.
                SingletonInstance<S_TaskModel>.GetInstance().UpdateConstTask(SingletonInstance<S_BooksModel>.GetInstance().GetMarbleDetail(id).level - 1, true);
                isUpdate = true;
            }

            if (SingletonInstance<S_TaskModel>.GetInstance().LocalData.mainTask != null && SuperConfig.ConfigDataBase<CFG_Task>.Get(SingletonInstance<S_TaskModel>.GetInstance().LocalData.mainTask.taskId).taskType == (int)TaskDataType.UpgradeMarble && id == SuperConfig.ConfigDataBase<CFG_Task>.Get(SingletonInstance<S_TaskModel>.GetInstance().LocalData.mainTask.taskId).para1[0])
            {
                SingletonInstance<S_TaskModel>.GetInstance().UpdateMainTask(SingletonInstance<S_BooksModel>.GetInstance().GetMarbleDetail(id).level - 1, true);
                isUpdate = true;
            }

            if (isUpdate)
            {
                UpdateTask();
            }
        }
        
        /// <summary>
        /// Sends whatever S_TaskModel.GetData returns at the moment of the call, so it belongs
        /// after all changes from one event.
        /// </summary>
        public void UpdateTask()
        {
            //发消息推数据
            S2CUpdateTask msg = new S2CUpdateTask();
            msg.data = SingletonInstance<S_TaskModel>.GetInstance().GetData();
            SingletonInstance<ServerMsgHandler>.GetInstance().SendMsg_UpdateTask(msg);
        }

        //领取长期任务奖励
        public void GetConstTaskReward(bool isMulti)
        {
            //发放当前长期任务奖励
            if (!SingletonInstance<S_TaskModel>.GetInstance().IsConstTaskDone)
            {
                // A claim on an unfinished task grants nothing and sends no answer.
                return;
            }

            //发放奖励
            if (isMulti)
            {
                // isMulti grants the reward with a multiplier of 2 and reports multi 2; otherwise
                // the plain reward is granted and multi 1 is reported.
                SingletonInstance<S_PlayerDataCtrl>.GetInstance().GetRewardWithMulti(SuperConfig.ConfigDataBase<CFG_Task>.Get(SingletonInstance<S_TaskModel>.GetInstance().LocalData.constTask.taskId).reward, GetGameResourceWay.Task, 2);
            }
            else
            {
                SingletonInstance<S_PlayerDataCtrl>.GetInstance().GetReward(SuperConfig.ConfigDataBase<CFG_Task>.Get(SingletonInstance<S_TaskModel>.GetInstance().LocalData.constTask.taskId).reward, GetGameResourceWay.Task);
            }

            S2CAnsGetConstTaskReward msg = new S2CAnsGetConstTaskReward();
            // constTask.taskId is read before NextConstTask replaces it, so the answer names the
            // reward just granted. Calling NextConstTask earlier would report the next task's
            // reward.
            msg.rewardId = SuperConfig.ConfigDataBase<CFG_Task>.Get(SingletonInstance<S_TaskModel>.GetInstance().LocalData.constTask.taskId).reward;
            msg.multi = isMulti ? 2 : 1;
            SingletonInstance<ServerMsgHandler>.GetInstance().SendMsg_AnsGetConstTaskReward(msg);

            NextConstTask();
        }

        private void NextConstTask()
        {
            // Chains advance by id: task 12 is followed by task 13 if CFG_Task holds it. Otherwise
            // the slot is ended with SetConstTaskEnd.
            int nextId = SingletonInstance<S_TaskModel>.GetInstance().LocalData.constTask.taskId + 1;
            if (SuperConfig.ConfigDataBase<CFG_Task>.Contains(nextId))
            {
                //开启下一个长期任务
                SingletonInstance<S_TaskModel>.GetInstance().SetConstTask(nextId);

                CFG_Task next = SuperConfig.ConfigDataBase<CFG_Task>.Get(nextId);

                //如果开启之时即满足了任务条件，下一个任务应该立刻完成
                switch (next.taskType)
                {
                    // Only unlock and upgrade tasks are caught up on opening, from S_BooksModel.
                    // An already unlocked target marble credits 1, and an upgrade task gets the
                    // target's level − 1. Other types get nothing here.
                    case (int)TaskDataType.UnlockMarble:
                        if (SingletonInstance<S_BooksModel>.GetInstance().IsUnlockMarble(next.para1[0]))
                        {
                            SingletonInstance<S_TaskModel>.GetInstance().UpdateConstTask(1, true);
                        }
                        break;
                    case (int)TaskDataType.UpgradeMarble:
                        if (SingletonInstance<S_BooksModel>.GetInstance().IsUnlockMarble(next.para1[0]))
                        {
                            SingletonInstance<S_TaskModel>.GetInstance().UpdateConstTask(SingletonInstance<S_BooksModel>.GetInstance().GetMarbleDetail(next.para1[0]).level - 1, true);
                        }
                        break;
                }
            }
            else
            {
                SingletonInstance<S_TaskModel>.GetInstance().SetConstTaskEnd();
            }

            // One update covers the new task, its catch-up, or the ended slot.
            UpdateTask();
        }

        //领取主线任务奖励
        public void GetMainTaskReward(bool isMulti)
        {
            //发放当前主线任务奖励
            if (!SingletonInstance<S_TaskModel>.GetInstance().IsMainTaskDone)
            {
                return;
            }

            // Follows the same claim flow as GetConstTaskReward, but for the main slot.
            if (isMulti)
            {
                SingletonInstance<S_PlayerDataCtrl>.GetInstance().GetRewardWithMulti(SuperConfig.ConfigDataBase<CFG_Task>.Get(SingletonInstance<S_TaskModel>.GetInstance().LocalData.mainTask.taskId).reward, GetGameResourceWay.Task, 2);
            }
            else
            {
                SingletonInstance<S_PlayerDataCtrl>.GetInstance().GetReward(SuperConfig.ConfigDataBase<CFG_Task>.Get(SingletonInstance<S_TaskModel>.GetInstance().LocalData.mainTask.taskId).reward, GetGameResourceWay.Task);
            }

            S2CAnsGetMainTaskReward msg = new S2CAnsGetMainTaskReward();
            msg.multi = isMulti ? 2 : 1;
            // mainTask.taskId is read before NextMainTask changes it, so the answer names the
            // reward just granted.
            msg.rewardId = SuperConfig.ConfigDataBase<CFG_Task>.Get(SingletonInstance<S_TaskModel>.GetInstance().LocalData.mainTask.taskId).reward;
            SingletonInstance<ServerMsgHandler>.GetInstance().SendMsg_AnsGetMainTaskReward(msg);

            NextMainTask();
        }

        private void NextMainTask()
        {
            // Uses the same id-plus-one chain and catch-up as NextConstTask, ending with
            // SetMainTaskEnd when the next id is missing.
            int nextId = SingletonInstance<S_TaskModel>.GetInstance().LocalData.mainTask.taskId + 1;
            if (SuperConfig.ConfigDataBase<CFG_Task>.Contains(nextId))
            {
                //开启下一个主线任务
                SingletonInstance<S_TaskModel>.GetInstance().SetMainTask(nextId);

                CFG_Task next = SuperConfig.ConfigDataBase<CFG_Task>.Get(nextId);

                //如果开启之时即满足了任务条件，下一个任务应该立刻完成
                switch (next.taskType)
                {
                    case (int)TaskDataType.UnlockMarble:
                        if (SingletonInstance<S_BooksModel>.GetInstance().IsUnlockMarble(next.para1[0]))
                        {
                            SingletonInstance<S_TaskModel>.GetInstance().UpdateMainTask(1, true);
                        }
                        break;
                    case (int)TaskDataType.UpgradeMarble:
                        if (SingletonInstance<S_BooksModel>.GetInstance().IsUnlockMarble(next.para1[0]))
                        {
                            SingletonInstance<S_TaskModel>.GetInstance().UpdateMainTask(SingletonInstance<S_BooksModel>.GetInstance().GetMarbleDetail(next.para1[0]).level - 1, true);
                        }
                        break;
                }
            }
            else
            {
                SingletonInstance<S_TaskModel>.GetInstance().SetMainTaskEnd();
            }

            UpdateTask();
        }
    }
}
