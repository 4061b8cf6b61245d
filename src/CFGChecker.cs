/*
 * Validates the loaded configuration tables against each other and against level scene data, and
 * reports problems through CustomDebug. Each public method runs on its own: it reads rows from
 * SuperConfig.ConfigDataBase<T>.All and checks referenced ids with Contains or the
 * LevelSceneDataMgr singleton. Each method also logs a blue marker when it starts and when it
 * ends. Three of the four checks collect every problem into a tips list and write them as one
 * LogError joined by newlines, so a clean run prints only the markers. CheckNormalLevel instead
 * logs the first problem it finds and returns. The tables and level files must already be loaded
 * before any check is called, because nothing here loads them.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static and stateless: every method reads global config state and writes only to the log, so the
/// checks can run in any order and more than once.
/// </summary>
public static class CFGChecker
{
    //@ 检查关卡弹珠数量配置
    public static void CheckNormalLevelMarbleCount()
    {
        CustomDebug.LogBlue("开始__检测常规玩法关卡上阵弹珠数量");

        // Problems are collected here instead of being logged one at a time, so the whole table is
        // scanned and reported in a single error entry.
        List<string> tips = new List<string>();
        string markLevelId = "";
        for (int i = 0; i < SuperConfig.ConfigDataBase<CFG_MainLine>.All.Count; i++)
        {
            CFG_MainLine currCFG = SuperConfig.ConfigDataBase<CFG_MainLine>.All[i];

            // The prefix is rebuilt for each row so every message names the main-line row id, not
            // the level file id.
            markLevelId = "出错关卡ID ： " + currCFG.id;
            // currCFG.level is the key of the level scene file, separate from the row's own id. A
            // null result means no such file, so the row is reported and skipped, because the
            // later checks need its position lists.
            LevelSceneData_Normal levelData = SingletonInstance<LevelSceneDataMgr>.GetInstance().GetNormalLevel(currCFG.level);
            if (levelData == null)
            {
                tips.Add(markLevelId + "_关卡文件不存在,关卡文件id为 " + currCFG.level);
                continue;
            }
            // marbleTran01 and marbleTran02 hold placement positions for player 1 and player 2. A
            // level needs at least as many positions as marbles it deploys, so 3 positions with
            // marbleCount1 = 4 is reported.
            if (levelData.marbleTran01.Count < currCFG.marbleCount1)
                tips.Add(markLevelId + "_玩家1_配置的弹珠坐标小于上阵弹珠数量");
            // The limit of 5 applies to marbleCount1. marbleCount2 is checked only against its
            // positions.
            if (currCFG.marbleCount1 > 5)
                tips.Add(markLevelId + "_玩家1_上阵弹珠数量大于5");
            if (levelData.marbleTran02.Count < currCFG.marbleCount2)
                tips.Add(markLevelId + "_玩家2_配置的弹珠坐标小于上阵弹珠数量");
        }

        // An empty tips list means no error entry at all, only the two blue markers.
        if (tips.Count > 0)
        {
            string strLog = "";
            for (int i = 0; i < tips.Count; i++)
                strLog += tips[i] + "\n";
            CustomDebug.LogError(strLog);
        }

        CustomDebug.LogBlue("结束__检测常规玩法关卡上阵弹珠数量");
    }

    //@ 普通关卡配置规则检查
    public static void CheckNormalLevel()
    {
        CustomDebug.LogBlue("开始__检测常规玩法关卡目标是否合理");
        string markLevelId = "";
        for (int i = 0; i < SuperConfig.ConfigDataBase<CFG_MainLine>.All.Count; i++)
        {
            CFG_MainLine currCFG = SuperConfig.ConfigDataBase<CFG_MainLine>.All[i];
            // The message prefix is rebuilt for each row so the first failing row can be
            // identified from the single error logged.
            markLevelId = string.Format("id为{0}的常规关卡出错：", currCFG.id);
            LevelSceneData_Normal levelData = SingletonInstance<LevelSceneDataMgr>.GetInstance().GetNormalLevel(currCFG.level);
            if (levelData == null)
            {
                CustomDebug.LogError(markLevelId + string.Format("不存在关卡配置表数据，关卡配置表id为{1}", currCFG.id, currCFG.level));
                // Unlike the count check, a missing level file ends the whole scan. Later rows go
                // unchecked and the closing marker at the bottom is never logged; the same holds
                // for the two returns below.
                return;
            }

            // For any goal type other than LevelFailType.Lose, levelGoalPara is compared as a
            // count of enemy marbles and may not exceed the enemy positions in marbleTran02. For
            // example, a goal of 4 against 3 positions is an error.
            if (currCFG.levelGoalType != LevelFailType.Lose)
            {
                if (currCFG.levelGoalPara > levelData.marbleTran02.Count)
                {
                    CustomDebug.LogError(markLevelId + "关卡目标需要淘汰/击杀的弹珠数量，大于关卡配置的敌方弹珠数量");
                    return;
                }
            }

            //@ 必定上阵弹珠检测
            List<int> marbles = new List<int>();
            // Weight and Marbles are read as parallel lists: a weight of -1 marks the marble at
            // the same index as one that must always be deployed. Marbles therefore needs at least
            // as many entries as Weight, or the index lookup throws.
            for (int j = 0; j < currCFG.Weight.Count; j++)
            {
                if (currCFG.Weight[j] == -1)
                {
                    marbles.Add(currCFG.Marbles[j]);
                }
            }
            // The must-deploy marbles need their own enemy positions, so 3 of them with only 2
            // entries in marbleTran02 fails.
            if (marbles.Count > levelData.marbleTran02.Count)
            {
                CustomDebug.LogError(markLevelId + "关卡上阵弹珠数量 小于 必定上阵弹珠数量!");
                return;
            }
        }
        // Reached only when every row passed all three checks.
        CustomDebug.LogBlue("结束__检测常规玩法关卡目标是否合理");
    }

    //@ 奖励检查
    public static void CheckReward()
    {
        CustomDebug.LogBlue("开始__检测奖励配置");
        // One tips list is shared by every table below, so all reward problems across tables come
        // out in one combined log entry.
        List<string> tips = new List<string>();


        //@ 关卡奖励配置检查
        string markErrorTip = "主线关卡奖励配置出错：";
        for (int i = 0; i < SuperConfig.ConfigDataBase<CFG_MainLine>.All.Count; i++)
        {
            CFG_MainLine cfg = SuperConfig.ConfigDataBase<CFG_MainLine>.All[i];
            // A reward id of 0 means the row gives no reward and is skipped. Any other id must be
            // a key of CFG_Reward. The next four loops apply the same rule to their tables.
            if (cfg.levelReward != 0 && !SuperConfig.ConfigDataBase<CFG_Reward>.Contains(cfg.levelReward))
            {
                tips.Add(string.Format("{0}关卡id为{1},配置的关卡奖励不存在奖励表中", markErrorTip, cfg.id));
            }
        }
        //@ 跳一跳关卡奖励配置检查
        markErrorTip = "跳一跳关卡奖励配置出错：";
        for (int i = 0; i < SuperConfig.ConfigDataBase<CFG_LittleGameJump>.All.Count; i++)
        {
            CFG_LittleGameJump cfg = SuperConfig.ConfigDataBase<CFG_LittleGameJump>.All[i];
            if (cfg.reward != 0 && !SuperConfig.ConfigDataBase<CFG_Reward>.Contains(cfg.reward))
            {
                tips.Add(string.Format("{0}关卡id为{1},配置的关卡奖励不存在奖励表中", markErrorTip, cfg.id));
            }
        }
        //@ 圆圈挑战关卡奖励配置检查
        markErrorTip = "圆圈挑战关卡奖励配置出错：";
        for (int i = 0; i < SuperConfig.ConfigDataBase<CFG_LittleGameCircle>.All.Count; i++)
        {
            CFG_LittleGameCircle cfg = SuperConfig.ConfigDataBase<CFG_LittleGameCircle>.All[i];
            if (cfg.reward != 0 && !SuperConfig.ConfigDataBase<CFG_Reward>.Contains(cfg.reward))
            {
                tips.Add(string.Format("{0}关卡id为{1},配置的关卡奖励不存在奖励表中", markErrorTip, cfg.id));
            }
        }
        //@ 朝墙射击关卡奖励配置检查
        markErrorTip = "朝墙射击关卡奖励配置出错：";
        for (int i = 0; i < SuperConfig.ConfigDataBase<CFG_LittleGameWall>.All.Count; i++)
        {
            CFG_LittleGameWall cfg = SuperConfig.ConfigDataBase<CFG_LittleGameWall>.All[i];
            if (cfg.reward != 0 && !SuperConfig.ConfigDataBase<CFG_Reward>.Contains(cfg.reward))
            {
                tips.Add(string.Format("{0}关卡id为{1},配置的关卡奖励不存在奖励表中", markErrorTip, cfg.id));
            }
        }

        //@ 任务表奖励配置检查
        markErrorTip = "任务表奖励配置出错：";
        for (int i = 0; i < SuperConfig.ConfigDataBase<CFG_Task>.All.Count; i++)
        {
            CFG_Task cfg = SuperConfig.ConfigDataBase<CFG_Task>.All[i];
            if (cfg.reward != 0 && !SuperConfig.ConfigDataBase<CFG_Reward>.Contains(cfg.reward))
            {
                tips.Add(string.Format("{0}任务id为{1},配置的关卡奖励不存在奖励表中", markErrorTip, cfg.id));
            }
        }

        //@ 水果机表奖励配置检查
        markErrorTip = "水果机表奖励配置出错：";
        for (int i = 0; i < SuperConfig.ConfigDataBase<CFG_Trader_fruit>.All.Count; i++)
        {
            CFG_Trader_fruit cfg = SuperConfig.ConfigDataBase<CFG_Trader_fruit>.All[i];

            // markField is set just before each list is scanned so the message names the field
            // that holds the bad id.
            string markField = "marbles_Lib1";
            // List fields get no exemption for 0: every entry must exist in CFG_Reward, and each
            // bad entry produces its own line with the field name and the offending id.
            for (int j = 0; j < cfg.marbles_Lib1.Count; j++)
            {
                if (!SuperConfig.ConfigDataBase<CFG_Reward>.Contains(cfg.marbles_Lib1[j]))
                {
                    tips.Add(string.Format("{0}水果机id为{1},字段名称为{2},配置的奖励不存在奖励表中，异常奖励id为{3}", markErrorTip,
                        cfg.id, markField, cfg.marbles_Lib1[j]));
                }
            }
            markField = "marbles_Lib2";
            for (int j = 0; j < cfg.marbles_Lib2.Count; j++)
            {
                if (!SuperConfig.ConfigDataBase<CFG_Reward>.Contains(cfg.marbles_Lib2[j]))
                {
                    tips.Add(string.Format("{0}水果机id为{1},字段名称为{2},配置的奖励不存在奖励表中，异常奖励id为{3}", markErrorTip,
                        cfg.id, markField, cfg.marbles_Lib2[j]));
                }
            }
            markField = "marbles_Lib3";
            for (int j = 0; j < cfg.marbles_Lib3.Count; j++)
            {
                if (!SuperConfig.ConfigDataBase<CFG_Reward>.Contains(cfg.marbles_Lib3[j]))
                {
                    tips.Add(string.Format("{0}水果机id为{1},字段名称为{2},配置的奖励不存在奖励表中，异常奖励id为{3}", markErrorTip,
                        cfg.id, markField, cfg.marbles_Lib3[j]));
                }
            }
        }
        //@ 福袋表奖励配置检查
        markErrorTip = "福袋表奖励配置出错：";
        for (int i = 0; i < SuperConfig.ConfigDataBase<CFG_Hawker_Gift>.All.Count; i++)
        {
            CFG_Hawker_Gift cfg = SuperConfig.ConfigDataBase<CFG_Hawker_Gift>.All[i];

            // The gift-bag rows check three reward lists with the same entry-by-entry rule as the
            // fruit machine.
            string markField = "marblePrizePool";
            for (int j = 0; j < cfg.marblePrizePool.Count; j++)
            {
                if (!SuperConfig.ConfigDataBase<CFG_Reward>.Contains(cfg.marblePrizePool[j]))
                {
                    tips.Add(string.Format("{0}福袋id为{1},字段名称为{2},配置的奖励不存在奖励表中，异常奖励id为{3}", markErrorTip,
                        cfg.id, markField, cfg.marblePrizePool[j]));
                }
            }
            markField = "marblesNormal";
            for (int j = 0; j < cfg.marblesNormal.Count; j++)
            {
                if (!SuperConfig.ConfigDataBase<CFG_Reward>.Contains(cfg.marblesNormal[j]))
                {
                    tips.Add(string.Format("{0}福袋id为{1},字段名称为{2},配置的奖励不存在奖励表中，异常奖励id为{3}", markErrorTip,
                        cfg.id, markField, cfg.marblesNormal[j]));
                }
            }
            markField = "marblesGood";
            for (int j = 0; j < cfg.marblesGood.Count; j++)
            {
                if (!SuperConfig.ConfigDataBase<CFG_Reward>.Contains(cfg.marblesGood[j]))
                {
                    tips.Add(string.Format("{0}福袋id为{1},字段名称为{2},配置的奖励不存在奖励表中，异常奖励id为{3}", markErrorTip,
                        cfg.id, markField, cfg.marblesGood[j]));
                }
            }
        }
        //@ 妞妞机表奖励配置检查
        markErrorTip = "妞妞奖励配置出错：";
        for (int i = 0; i < SuperConfig.ConfigDataBase<CFG_GiftGirl>.All.Count; i++)
        {
            CFG_GiftGirl cfg = SuperConfig.ConfigDataBase<CFG_GiftGirl>.All[i];
            // The gift-girl rows check only the normal and good lists, with the same rule as
            // above.
            string markField = "marblesNormal";
            for (int j = 0; j < cfg.marblesNormal.Count; j++)
            {
                if (!SuperConfig.ConfigDataBase<CFG_Reward>.Contains(cfg.marblesNormal[j]))
                {
                    tips.Add(string.Format("{0}妞妞id为{1},字段名称为{2},配置的奖励不存在奖励表中，异常奖励id为{3}", markErrorTip,
                        cfg.id, markField, cfg.marblesNormal[j]));
                }
            }
            markField = "marblesGood";
            for (int j = 0; j < cfg.marblesGood.Count; j++)
            {
                if (!SuperConfig.ConfigDataBase<CFG_Reward>.Contains(cfg.marblesGood[j]))
                {
                    tips.Add(string.Format("{0}妞妞id为{1},字段名称为{2},配置的奖励不存在奖励表中，异常奖励id为{3}", markErrorTip,
                        cfg.id, markField, cfg.marblesGood[j]));
                }
            }
        }

        // As in the other collecting checks, nothing is logged as an error when every reference
        // resolved.
        if (tips.Count > 0)
        {
            string strLog = "";
            for (int i = 0; i < tips.Count; i++)
                strLog += tips[i] + "\n";
            CustomDebug.LogError(strLog);
        }
        CustomDebug.LogBlue("结束__检测奖励配置");
    }

    //@ 检测各个配置表中的弹珠id
    public static void CheckMarbleIdIsExist()
    {
        CustomDebug.LogBlue("开始__检测各个配置表中的弹珠id是否存在");

        // The table name, field name and bad id are scratch values, overwritten just before each
        // message is built.
        List<string> tips = new List<string>();
        string markTableName = "";
        string markFiledName = "";
        int errorMarbleId = 0;
        //@ 奖励表
        for (int i = 0; i < SuperConfig.ConfigDataBase<CFG_Reward>.All.Count; i++)
        {
            markTableName = nameof(CFG_Reward);
            CFG_Reward cfg = SuperConfig.ConfigDataBase<CFG_Reward>.All[i];
            // A null marbles list is skipped. A list holding exactly one 0 means no marbles and is
            // skipped too. Any other list is checked entry by entry, so [0] passes but in [0,
            // 1001] the 0 is checked and reported if it is not a marble id.
            if (cfg.marbles != null)
            {
                if (!(cfg.marbles.Count == 1 && cfg.marbles[0] == 0))
                {
                    for (int j = 0; j < cfg.marbles.Count; j++)
                    {
                        if (!SuperConfig.ConfigDataBase<CFG_Marble>.Contains(cfg.marbles[j]))
                        {
                            markFiledName = nameof(cfg.marbles);
                            errorMarbleId = cfg.marbles[j];
                            tips.Add(string.Format("弹珠id不存在：表名称_{0},字段名称_{1},出错id_{2}", markTableName, markFiledName, errorMarbleId));
                        }
                    }
                }
            }
        }
        //@ 活动任务表
        for (int i = 0; i < SuperConfig.ConfigDataBase<CFG_Task>.All.Count; i++)
        {
            markTableName = nameof(CFG_Task);
            CFG_Task cfg = SuperConfig.ConfigDataBase<CFG_Task>.All[i];
            //@ 任务类型: 使用指定类型弹珠玩游戏n次(拉珠过关) || 使用指定类型弹珠淘汰n个：淘汰
            if (cfg.taskType == 6 || cfg.taskType == 7)
            {
                // For task types 6 and 7, only the first element of para1 is read as a marble id,
                // so those rows need a non-empty para1. Rows of other task types are not checked.
                if (!SuperConfig.ConfigDataBase<CFG_Marble>.Contains(cfg.para1[0]))
                {
                    markFiledName = nameof(cfg.para1);
                    errorMarbleId = cfg.para1[0];
                    tips.Add(string.Format("弹珠id不存在：表名称_{0},字段名称_{1},出错id_{2}", markTableName, markFiledName, errorMarbleId));
                }
            }
        }

        // All missing marble ids from both tables come out as one error entry, one per line.
        if (tips.Count > 0)
        {
            string strLog = "";
            for (int i = 0; i < tips.Count; i++)
                strLog += tips[i] + "\n";
            CustomDebug.LogError(strLog);
        }
        CustomDebug.LogBlue("结束__检测各个配置表中的弹珠id是否存在");
    }

}
