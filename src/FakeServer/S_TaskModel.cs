/*
 * Holds two task slots for one player, in the "Task" archive: a standing task and a main task.
 * Each slot records a CFG_Task id, its progress and the target. A new player starts with standing
 * task 1000 and main task 2000, each only if that id exists in the config. Setting a task reads
 * the target from para1 according to its TaskDataType. Ending a task clears its slot to null, and
 * after that updates are ignored and the task does not count as done.
 */
using GlobalDefine;
using System;

namespace FakeServer
{
    public class S_TaskModel : SingletonInstance<S_TaskModel>
    {
        public override void OnInstance()
        {
            base.OnInstance();
            LoadData();
        }
        private string fileName = "Task";
        private void LoadData()
        {
            LocalData = SingletonInstance<GameArchiveManager>.GetInstance().GetJsonData<PlayerData_Task>(fileName);
            if (LocalData == null)
            {
                LocalData = new PlayerData_Task();
                SetConstTask(1000);
                SetMainTask(2000);
                SaveData();
            }
        }
        private void SaveData()
        {
            SingletonInstance<GameArchiveManager>.GetInstance().SaveLocalData(LocalData, fileName);
        }
        public PlayerData_Task LocalData { get; private set; }
        public PlayerData_Task GetData()
        {
            return PlayerData_Task.CopyData(LocalData);
        }
        /// <summary>
        /// 任务是否完成
        /// </summary>
        public bool IsConstTaskDone
        {
            get
            {
                // A cleared slot counts as not done rather than throwing.
                if (LocalData.constTask == null) return false;

                return LocalData.constTask.curr >= LocalData.constTask.need;
            }
        }
        public bool IsMainTaskDone
        {
            get
            {
                if (LocalData.mainTask == null) return false;

                return LocalData.mainTask.curr >= LocalData.mainTask.need;
            }
        }

        /// <summary>
        /// 设置当前的常驻任务
        /// </summary>
        /// <param name="id"></param>
        public void SetConstTask(int id)
        {
            // An id that is not in the config leaves the current task unchanged, without saving.
            if (!SuperConfig.ConfigDataBase<CFG_Task>.Contains(id))
                return;
            // Progress carries over from the previous standing task. Example: curr 7 moved onto a
            // Win task with para1[0]=5 gives 7/5, which is done at once.
            int curr = 0;
            if (LocalData.constTask != null)
            {
                curr = LocalData.constTask.curr;
            }


            LocalData.constTask = new PlayerData_TaskDetail();
            LocalData.constTask.taskId = id;
            LocalData.constTask.curr = curr;

            var cfg = SuperConfig.ConfigDataBase<CFG_Task>.Get(id);
            switch ((TaskDataType)cfg.taskType)
            {
                case TaskDataType.KillMarble:
                    LocalData.constTask.need = cfg.para1[0];
                    break;
                case TaskDataType.OutMarble:
                    LocalData.constTask.need = cfg.para1[0];
                    break;
                case TaskDataType.RewardUnit:
                    LocalData.constTask.need = cfg.para1[0];
                    break;
                case TaskDataType.Win:
                    LocalData.constTask.need = cfg.para1[0];
                    break;
                // For these types the target comes from para1[1] instead of para1[0].
                case TaskDataType.KillMarbleByQuality:
                    LocalData.constTask.need = cfg.para1[1];
                    break;
                case TaskDataType.UnlockMarble:
                    // Unlock tasks, and any type not listed, need a single completion.
                    LocalData.constTask.need = 1;
                    break;
                case TaskDataType.UpgradeMarble:
                    LocalData.constTask.need = cfg.para1[1];
                    break;
                default:
                    LocalData.constTask.need = 1;
                    break;
            }
            SaveData();
        }
        public void SetConstTaskEnd()
        {
            LocalData.constTask = null;
            SaveData();
        }
        public void UpdateConstTask(int value, bool isSet)
        {
            if (LocalData.constTask == null)
                return;

            if (isSet)
            {
                LocalData.constTask.curr = value;
            }
            else
            {
                LocalData.constTask.curr += value;
            }

            // Progress is floored at 0 but not capped at need, unlike the main task.
            if (LocalData.constTask.curr < 0)
            {
                LocalData.constTask.curr = 0;
            }
            SaveData();
        }
        /// <summary>
        /// 设置当前的主线任务
        /// </summary>
        /// <param name="id"></param>
        public void SetMainTask(int id)
        {
            if (!SuperConfig.ConfigDataBase<CFG_Task>.Contains(id))
                return;

            LocalData.mainTask = new PlayerData_TaskDetail();
            LocalData.mainTask.taskId = id;
            // Unlike the standing task, a new main task always starts from zero.
            LocalData.mainTask.curr = 0;

            var cfg = SuperConfig.ConfigDataBase<CFG_Task>.Get(id);
            switch ((TaskDataType)cfg.taskType)
            {
                case TaskDataType.KillMarble:
                    LocalData.mainTask.need = cfg.para1[0];
                    break;
                case TaskDataType.OutMarble:
                    LocalData.mainTask.need = cfg.para1[0];
                    break;
                case TaskDataType.RewardUnit:
                    LocalData.mainTask.need = cfg.para1[0];
                    break;
                case TaskDataType.Win:
                    LocalData.mainTask.need = cfg.para1[0];
                    break;
                case TaskDataType.KillMarbleByQuality:
                    LocalData.mainTask.need = cfg.para1[1];
                    break;
                case TaskDataType.UnlockMarble:
                    LocalData.mainTask.need = 1;
                    break;
                case TaskDataType.UpgradeMarble:
                    LocalData.mainTask.need = cfg.para1[1];
                    break;
                default:
                    LocalData.mainTask.need = 1;
                    break;
            }

            SaveData();
        }
        public void UpdateMainTask(int value, bool isSet)
        {
            if (LocalData.mainTask == null)
                return;

            if (isSet)
            {
                LocalData.mainTask.curr = value;
            }
            else
            {
                LocalData.mainTask.curr += value;
            }

            if (LocalData.mainTask.curr < 0)
            {
                LocalData.mainTask.curr = 0;
            }
            // Progress is kept within 0..need. Example: need 10, curr 8 plus 5 gives 10.
            if (LocalData.mainTask.curr > LocalData.mainTask.need)
            {
                LocalData.mainTask.curr = LocalData.mainTask.need;
            }
            SaveData();
        }
        public void SetMainTaskEnd()
        {
            LocalData.mainTask = null;
            SaveData();
        }
    }
}
