/*
 * Keeps shared resources for the little games and a counter that suppresses main-menu notices. The
 * three play settings are read once at instancing, from CFG_LittleGameSetting ids 1 to 3. Video
 * clip and render texture pairs are cached per setting id. GetVideo fills that cache lazily, while
 * the preload coroutine fills all of it at once. The coroutine spreads marble models, the resource
 * cache and a fixed series of UI windows over many frames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class PeripheralCenter : SingletonInstance<PeripheralCenter> {
    private Dictionary<int, LittleGameResources> littleGameResources = new Dictionary<int, LittleGameResources>();

    public override void OnInstance() {
        base.OnInstance();

        JumpPlayCfg = SuperConfig.ConfigDataBase<CFG_LittleGameSetting>.Get(1);
        CirclePlayCfg = SuperConfig.ConfigDataBase<CFG_LittleGameSetting>.Get(2);
        WallPlayCfg = SuperConfig.ConfigDataBase<CFG_LittleGameSetting>.Get(3);
    }

    private int ignoreMainMenuNoticeCount = 0;
    public bool NeedIgnoreMainMenuNotice {
        get => ignoreMainMenuNoticeCount > 0;
    }

    /// <summary>
    /// Counts are summed, so balanced +1 and -1 calls nest: +1, +1, -1 leaves 1, and notices stay
    /// ignored. The floor at 0 stops surplus negative calls from cancelling later +1 calls.
    /// </summary>
    public void ChangeIgnoreMainMenuNoticeCount(int count) {
        ignoreMainMenuNoticeCount += count;
        if (ignoreMainMenuNoticeCount < 0)
            ignoreMainMenuNoticeCount = 0;
    }

    //---------------------------------
    public CFG_LittleGameSetting JumpPlayCfg {
        get;
        private set;
    }

    public CFG_LittleGameSetting CirclePlayCfg {
        get;
        private set;
    }

    public CFG_LittleGameSetting WallPlayCfg {
        get;
        private set;
    }

    /// <summary>
    /// Loads the pair on the first request for an id and returns the cached pair afterwards.
    /// </summary>
    public LittleGameResources GetVideo(int id) {
        if (!littleGameResources.ContainsKey(id))
            littleGameResources.Add(id, new LittleGameResources(SuperConfig.ConfigDataBase<CFG_LittleGameSetting>.Get(id)));

        return littleGameResources[id];
    }

    /// <summary>
    /// Runs as a coroutine: each yield return 0 waits one frame, so the loading is spread out
    /// instead of stalling a single frame.
    /// </summary>
    public IEnumerator AnsyPreLoadResource() {
        int delFrame = 1;

        //marble
        delFrame = 3;
        // Adds models for at most the first 30 marbles of the sorted bag, waiting 3 frames after
        // each one. With 12 marbles, the loop adds 12 and passes over the other 18 indices without
        // waiting.
        int maxCount = 30;
        List<int> marbles = SingletonInstance<BooksCtrl>.GetInstance().GetSortMarbles_Bag();
        for (int i = 0; i < maxCount; i++) {
            if (marbles.Count > i) {
                RenderImageItem.GetInstance().AddModel(marbles[i], null);
                for (int j = 0; j < delFrame; j++)
                    yield return 0;
            }
        }
        RenderImageItem.GetInstance().ChangeRenderUseCount(0);

        delFrame = 5;
        // The cache is cleared and rebuilt from every config row. A row whose id was already added
        // is skipped without waiting.
        littleGameResources.Clear();
        maxCount = 0;
        while (maxCount < SuperConfig.ConfigDataBase<CFG_LittleGameSetting>.All.Count) {
            CFG_LittleGameSetting cfg = SuperConfig.ConfigDataBase<CFG_LittleGameSetting>.All[maxCount];
            if (!littleGameResources.ContainsKey(cfg.id)) {
                littleGameResources.Add(cfg.id, new LittleGameResources(cfg));
                for (int i = 0; i < delFrame; i++)
                    yield return 0;
            }

            maxCount++;
        }

        // Windows are created one per frame, in this fixed order.
        yield return 0;
        UIManager.CreateUIWindow<LittleGameListWindow>();

        yield return 0;
        UIManager.CreateUIWindow<TaskWindow>();

        yield return 0;
        UIManager.CreateUIWindow<NoticeWindow>();

        yield return 0;
        UIManager.CreateUIWindow<NPCHawkerGiftWindow>();

        yield return 0;
        UIManager.CreateUIWindow<NPCHawkerWindow>();

        yield return 0;
        UIManager.CreateUIWindow<NPCGiftGirlWindow>();

        yield return 0;
        UIManager.CreateUIWindow<BagWindow>();

        yield return 0;
        UIManager.CreateUIWindow<PrepareGameWindow>();

        yield return 0;
        UIManager.CreateUIWindow<LittleGamePrepareWindow>();

        yield return 0;
        UIManager.CreateUIWindow<GuideWindow>();

        yield return 0;
        UIManager.CreateUIWindow<StoryWindow>();

        yield return 0;
        UIManager.CreateUIWindow<NavigationWindow>();

        yield return 0;
        UIManager.CreateUIWindow<WorldMapWindow>();

        yield return 0;
        UIManager.CreateUIWindow<RewardWindow>();

        yield return 0;
    }

    //-----
    public struct LittleGameResources {
        public VideoClip vc;
        public RenderTexture rt;

        public LittleGameResources(CFG_LittleGameSetting data) {
            vc = ResourceManager.Load<VideoClip>(data.video);
            rt = ResourceManager.Load<RenderTexture>(data.renderImg);
        }
    }
}
