/*
 * Tracks which feature modules are still locked. On creation and on each UpdateLockModule call it
 * rebuilds the list from the CFG_LockModule config, adding every module whose required level
 * LevelModel reports as not passed. IsModuleLocked answers from that list unless AppCenter's
 * isAllUnlock flag is set. GetLockNotice looks up the prompt text for a module.
 */
using SuperConfig;
using System;
using System.Collections.Generic;

public class LockModuleModel : SingletonInstance<LockModuleModel>
{
    public override void OnInstance()
    {
        base.OnInstance();
        LockModules = new List<LockModule>();

        UpdateLockModule();
    }

    public List<LockModule> LockModules { get; private set; }

    public bool IsModuleLocked(LockModule module)
    {
        if (SingletonInstance<AppCenter>.GetInstance().isAllUnlock)
        {
            return false;
        }
        return LockModules.Contains(module);
    }

    public string GetLockNotice(LockModule module)
    {
        // This fallback text is returned when the module or its notice id has no config entry.
        string result = "功能未解锁";
        int id = (int)module;
        if (ConfigDataBase<CFG_LockModule>.Contains(id))
        {
            int noticeId = ConfigDataBase<CFG_LockModule>.Get(id).notice;
            if (ConfigDataBase<CFG_PromptInfo>.Contains(noticeId))
            {
                result = ConfigDataBase<CFG_PromptInfo>.Get(noticeId).description;
            }
        }
        return result;
    }

    public void UpdateLockModule()
    {
        LockModules.Clear();
        for (int i = 0; i < ConfigDataBase<CFG_LockModule>.All.Count; i++)
        {
            LockModule aLockModule = (LockModule)ConfigDataBase<CFG_LockModule>.All[i].id;
            // None and Max are skipped, so they never appear as locked.
            if (aLockModule == LockModule.None || aLockModule == LockModule.Max)
            {
                continue;
            }
            if (SingletonInstance<LevelModel>.GetInstance().IsLevelPass(ConfigDataBase<CFG_LockModule>.All[i].levelId) == false)
            {
                LockModules.Add(aLockModule);
            }
        }
    }
}
