/*
 * Runs one round-based session of a marble game in which the player's marble jumps from pad to
 * pad. It sets up the JumpPlayModel, builds pads, background tiles, side walls, obstacles and
 * opponent marbles a few jumps ahead, turns a mouse drag into a shot, judges where marbles stopped
 * and reports the result. Control goes StartGame → CheckLevelNotice → FirstRound → PlayerCtrl,
 * then mouse down/axis/up → PlayerPushMarble → WaitResult → CheckEndWait → CheckMarbleState, which
 * calls NextRound or SendGameOver. The server's answer comes back through GameOver, then Back,
 * Next or Relive. Unit data lives in the model's shared unit dictionaries.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps the generation cursors, spawn counters, round counter and drag state for one session;
/// StartGame resets the generation fields, so it must run before any other method of a new session.
/// </summary>
public class JumpPlayCtrl : SingletonInstance<JumpPlayCtrl>
{
    /// <summary>
    /// Opponent marble static ids, paired by index with otherMarblesLevel; one random index picks
    /// from both lists, so they must be the same length and must not be empty when an opponent
    /// marble is spawned, or the lookup throws.
    /// </summary>
    private List<int> otherMarbles = new List<int>();
    private List<int> otherMarblesLevel = new List<int>();
    /// <summary>
    /// Jump index of the last pad generated; -1 means nothing is built yet, which makes
    /// CreateLevelMap lay the bottom background tile and side walls first.
    /// </summary>
    private int createSafeMapIndex = -1;
    /// <summary>
    /// Y cursors kept in pixel units; world positions are these values × 0.01, and results are
    /// turned back with × 100. safeMapY tracks the top pad or exit, bgMapY and obstacleY the top of
    /// the background tiles and of the side walls.
    /// </summary>
    private float safeMapY = 0f;
    private float bgMapY = 0f;
    private float obstacleY = 0f;
    private bool isCreateExitArea = false;
    /// <summary>
    /// Scale index → pad scale, built by InitScaleDic; scaleCount is the number of steps between
    /// the configured min and max pad scale.
    /// </summary>
    private Dictionary<int, float> scaleDic = new Dictionary<int, float>();
    private int scaleCount = 4;
    /// <summary>
    /// lastScaleIndex remembers the previous pick; disableScaleIndex is an edge index barred from
    /// the next pick only, and -1 means none is barred.
    /// </summary>
    private int lastScaleIndex = -1;
    private int disableScaleIndex = -1;
    /// <summary>
    /// Local position of pad 0; UpdateCameraPos subtracts it so that the camera follows the current
    /// pad relative to the start.
    /// </summary>
    private Vector3 originSafeAraePos = Vector3.zero;
    /// <summary>
    /// Jump indices at which the next opponent marble and the next obstacle are placed; both are
    /// pushed forward each time one is placed.
    /// </summary>
    private int nextMarbleIndex = 0;
    private int nextObstacleIndex = 0;
    /// <summary>
    /// Count of control turns given to the player; FirstRound resets it to 0 and PlayerCtrl
    /// increments it before raising onPlayerCtrl, so the first turn reports 1.
    /// </summary>
    private int roundIndex = 0;
    public System.Action<int> onPlayerCtrl;
    /// <summary>
    /// Collects BeAtkByTime of obstacles whose beAtkType is 1 or 2; NextRound raises it once per
    /// round, and StartGame clears it so obstacles from an earlier session stay unsubscribed.
    /// </summary>
    private System.Action onNextRound;
    /// <summary>
    /// Raised by GetPoint with a label and the point amount after the model's score has changed.
    /// </summary>
    public System.Action<string, int> onGetPoint;
    
    /// <summary>
    /// Builds the two player records from GamePlayCenter's current selection, caches the opponent
    /// marble pool for later spawns, starts the game and sends a level-begin statistic of the
    /// matching kind.
    /// </summary>
    public void FakeStart()
    {
        List<GamePlay_PlayerInfo> players = new List<GamePlay_PlayerInfo>();

        // The self player gets one marble detail for each selected marble id; MarbleRelive and
        // CreateLevelMap later place TotalMarbles[0] as the playable marble.
        GamePlay_PlayerInfo gPlayer = new GamePlay_PlayerInfo();
        gPlayer.playerId = SingletonInstance<GamePlayCenter>.GetInstance().selfId;
        for (int i = 0, count = SingletonInstance<GamePlayCenter>.GetInstance().SelfPlayerMarbles.Count; i < count; i++)
        {
            gPlayer.marbles.Add(GamePlay_MarbleDetail.CreateNewData(SingletonInstance<BooksModel>.GetInstance().GetMarbleDetail(SingletonInstance<GamePlayCenter>.GetInstance().SelfPlayerMarbles[i])));
        }
        players.Add(gPlayer);

        // Opponent marbles are not added to gPlayer2 up front; CreateLevelMap draws from these
        // cached lists and adds each marble to OtherPlayer when it spawns.
        otherMarbles.Clear();
        otherMarbles.AddRange(SingletonInstance<GamePlayCenter>.GetInstance().OtherPlayerMarbles);
        otherMarblesLevel.Clear();
        otherMarblesLevel.AddRange(SingletonInstance<GamePlayCenter>.GetInstance().OtherPlayerMarblesLevel);
        GamePlay_PlayerInfo gPlayer2 = new GamePlay_PlayerInfo();
        gPlayer2.playerId = SingletonInstance<GamePlayCenter>.GetInstance().otherId;
        players.Add(gPlayer2);

        StartGame(SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId, players);

        // Level play logs with the region level id; any other play logs with the model's level
        // index, which InitData has just set inside StartGame.
        if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrLevelPlay)
        {
            SingletonInstance<DataStatisticsMgr>.GetInstance().Branch_LevelBegin(SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId, SingletonInstance<GamePlayCenter>.GetInstance().CurrGamePlayType, SingletonInstance<GamePlayCenter>.GetInstance().SelfPlayerMarbles);
        }
        else
        {
            SingletonInstance<DataStatisticsMgr>.GetInstance().LittleGame_LevelBegin(SingletonInstance<GamePlayCenter>.GetInstance().CurrGamePlayType, SingletonInstance<JumpPlayModel>.GetInstance().CurrLevelIndex, SingletonInstance<GamePlayCenter>.GetInstance().SelfPlayerMarbles);
        }
    }

    /// <summary>
    /// Resets session state, lets the model initialize from the level and players, builds the first
    /// stretch of map and the aiming UI, opens the game window, then waits on a level notice or
    /// goes straight to the first round.
    /// </summary>
    public void StartGame(int regionLevelId, List<GamePlay_PlayerInfo> players)
    {
        SingletonInstance<GamePlayCenter>.GetInstance().isJumpQuit = false;

        SingletonInstance<GamePlayCenter>.GetInstance().isJumpReplay = false;


        // InitData must run before CreateLevelMap, which reads the model's CurrJumpIndex and unit
        // dictionaries.
        SingletonInstance<JumpPlayModel>.GetInstance().InitData(regionLevelId, players);

        InitScaleDic();

        // Generation cursors go back to their start values; without this, a second session would
        // continue from the previous map's heights and indices.
        createSafeMapIndex = -1;
        safeMapY = 0;
        bgMapY = 0;
        obstacleY = 0;
        isCreateExitArea = false;
        onNextRound = null;

        // First opponent marble pad index: an int Random.Range, so it lies in [delIndex[0],
        // delIndex[1]) with the upper bound excluded.
        nextMarbleIndex = Random.Range(SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.delIndex[0], SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.delIndex[1]);
        // First obstacle lands on pad 2 or 3, so an obstacle always has a previous pad to be
        // placed halfway to.
        nextObstacleIndex = Random.Range(2, 4);

        PlayerInputInit();
        // The map is built before the round starts so that pad 0 and the player marble exist when
        // PlayerCtrl looks them up.
        CreateLevelMap();
        CreateCtrlInfoItem();

        UIManager.OpenUIWindow<JumpPlayWindow>();

        // Runs last, after the window is open, because both branches can start the first round at
        // once.
        CheckLevelNotice();

    }

    void CheckLevelNotice()
    {
        // GamePlayCenter maps the level id to a notice id; only an id present in the
        // CFG_LevelNotice table shows a notice.
        int noticeId = SingletonInstance<GamePlayCenter>.GetInstance().CheckLevelNotice(SingletonInstance<GamePlayCenter>.GetInstance().JumpLevelData.levelId);

        if (SuperConfig.ConfigDataBase< CFG_LevelNotice>.Contains(noticeId))
        {
            ShowLevelNotice(noticeId);
        }
        else
        {
            FirstRound();
        }
    }

    #region 关卡地图和阻碍生成
    /// <summary>
    /// The notice window calls FirstRound when it closes, so play starts only after the notice is
    /// dismissed.
    /// </summary>
    void ShowLevelNotice(int id)
    {
        UIManager.OpenUIWindow<LevelNoticeWindow>(new UIData_LevelNotice()
        {
            id = id, 
            onClose=FirstRound
        });
    }

    /// <summary>
    /// Builds pads up to four jump indices past the player's current one, adding opponent marbles,
    /// obstacles and the start marble as needed, then stacks background tiles and side walls to
    /// cover the top pad and moves the camera. Once the exit has been placed it does nothing more.
    /// </summary>
    void CreateLevelMap()
    {
        // After the exit area exists no further pads, tiles or camera moves come from here.
        if (isCreateExitArea)
        {
            return;
        }

        Vector3 pos = Vector3.zero;
        Vector3 euler = Vector3.zero;
        Vector3 scale = Vector3.one;
        // Refills only when four or fewer pads are built past the current jump. Example: at
        // CurrJumpIndex 0 with createSafeMapIndex -1 the loop builds pads 0–4; after landing on
        // pad 2, 4 - 2 = 2 passes and pads 5–6 are added.
        if (createSafeMapIndex - SingletonInstance<JumpPlayModel>.GetInstance().CurrJumpIndex <= 4)
        {
            // First build only: one background tile is placed one tile height below the origin,
            // with a wall on each side, under the tiles that the later loop stacks from y = 0.
            if (createSafeMapIndex == -1)
            {
                var rect = ResourceManager.Load<SpriteRenderer>(SuperConfig.ConfigDataBase< CFG_MapPart>.Get(SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.bgMap).img).sprite.rect;
                pos = Vector3.zero; pos.y = (bgMapY - rect.height) * 0.01f;
                euler = Vector3.zero;
                scale = Vector3.one;
                AddMapPart(UniqueIdGener.GetUniqueId(), SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.bgMap, new UnitComponent_Transform(pos, euler, scale));

                var obstacleRect = ResourceManager.Load<SpriteRenderer>(SuperConfig.ConfigDataBase< CFG_Obstacle>.Get((int)ObstacleId.Obstacle_351020).img).sprite.rect;
                pos = Vector3.zero; pos.y = (obstacleY - rect.height) * 0.01f;
                euler = Vector3.zero;
                scale = Vector3.one;
                // Walls are stretched vertically to the background tile height (tile height / wall
                // sprite height) and widened 5×, then placed at x = -4.5 and 4.5 world units.
                scale.x = 5; scale.y = rect.height / obstacleRect.height;
                pos.x = -4.5f;
                AddObstacle(UniqueIdGener.GetUniqueId(), (int)ObstacleId.Obstacle_351020, new UnitComponent_Transform(pos, euler, scale));
                pos.x = 4.5f;
                AddObstacle(UniqueIdGener.GetUniqueId(), (int)ObstacleId.Obstacle_351020, new UnitComponent_Transform(pos, euler, scale));
            }
            // Upper bound is CurrJumpIndex + 4, so the window of built pads moves up with the
            // player.
            for (int i = createSafeMapIndex + 1; i <= SingletonInstance<JumpPlayModel>.GetInstance().CurrJumpIndex + 4; i++)
            {
                // Set before the exit check, so when the exit is made, its jump index is this i
                // and no pad is built for it.
                createSafeMapIndex = i;

                if (!isCreateExitArea)
                {
                    bool canCreateExit = false;
                    // The level goal is checked while generating: once IsLevelComplete holds, the
                    // next slot becomes the exit instead of a pad.
                    if (IsLevelComplete())
                    {
                        canCreateExit = true;
                    }

                    if (canCreateExit)
                    {
                        isCreateExitArea = true;
                        // Exit goes 800 pixels (8 world units) above the last pad, and safeMapY
                        // moves there so the background loop covers it.
                        pos = Vector3.zero; pos.y = (safeMapY + 800f) * 0.01f;
                        safeMapY = pos.y * 100;
                        euler = Vector3.zero;
                        scale = Vector3.one;
                        AddMapPart(UniqueIdGener.GetUniqueId(), SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.exitMap, new UnitComponent_Transform(pos, euler, scale)).unitInfo.SetJumpIndex(createSafeMapIndex);
                        // Leaves the pad loop for good; together with isCreateExitArea this makes
                        // the exit the last generated piece.
                        break;
                    }
                }


                pos = Vector3.zero;
                //第一块沙地固定位置
                if (createSafeMapIndex == 0)
                {
                    // Pad 0 is fixed at x = 0, y = -8 world units, so safeMapY becomes -800
                    // pixels.
                    pos.y = -8;
                }
                else
                {
                    // y gets safeMapData[0] plus a random shift within ±safeMapData[2]; x is
                    // random within ±safeMapData[1]. Example: safeMapY -800, data {500, 100, 50}
                    // gives y between -3.5 and -2.5 world units and x between -1 and 1.
                    float offsetXRange = Random.Range(0 - SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.safeMapData[2], SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.safeMapData[2]);
                    float offsetYRange = Random.Range(0 - SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.safeMapData[1], SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.safeMapData[1]);
                    pos.y = (safeMapY + SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.safeMapData[0] + offsetXRange) * 0.01f;
                    pos.x = offsetYRange * 0.01f;
                }
                // Stores the new pad height back in pixels, so each later pad is placed relative
                // to this one.
                safeMapY = pos.y * 100;
                euler = Vector3.zero;
                // Pad size comes from GetScale and is used uniformly in x and y.
                float randomScale = GetScale();
                scale = new Vector3(randomScale, randomScale, 1);
                var safeAreaCtrl = AddMapPart(UniqueIdGener.GetUniqueId(), SafeMapId, new UnitComponent_Transform(pos, euler, scale));
                safeAreaCtrl.unitInfo.SetJumpIndex(createSafeMapIndex);
                // SideDis is half the sprite width in world units times the pad scale (width ×
                // 0.005 = width / 2 × 0.01); NextRound divides landing distance by it. Example:
                // width 200, scale 1.2 → 1.2.
                safeAreaCtrl.unitInfo.SetSideDis(safeAreaCtrl.spriteThis.sprite.rect.width * 0.005f * randomScale);
                
                if (createSafeMapIndex == 0)
                {
                    // Only pad 0 sets the camera reference point; pooled pads that are reused
                    // later never change it.
                    originSafeAraePos = safeAreaCtrl.transform.localPosition;
                }

                // Spawns an opponent marble on this pad once the spawn counter is reached, with ≥
                // so a counter left behind by the exit check still fires.
                if (createSafeMapIndex >= nextMarbleIndex)
                {
                    // Next spawn is 1 + a random step in [delIndex[0], delIndex[1]) further on.
                    // Example: delIndex {1, 3} and a spawn at pad 2 gives the next at pad 4 or 5.
                    nextMarbleIndex += 1 + Random.Range(SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.delIndex[0], SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.delIndex[1]);

                    pos = GetSafeAreaByIndex(createSafeMapIndex).unitInfo.componentTransform.CurrPos;

                    var rect = ResourceManager.Load<SpriteRenderer>(SuperConfig.ConfigDataBase< CFG_MapPart>.Get(SafeMapId).img).sprite.rect;
                    // The marble is pushed randomly up to ±0.35% of the pad sprite width in each
                    // axis, in world units, away from the pad centre.
                    float offsetRange = rect.width * 0.0035f;
                    pos.x += Random.Range(-offsetRange, offsetRange);
                    pos.y += Random.Range(-offsetRange, offsetRange);
                    euler = Vector3.zero;
                    scale = Vector3.one;
                    // Picks one opponent marble at random; the pair of lists must not be empty
                    // here.
                    int otherIndex = Random.Range(0, otherMarbles.Count);
                    MarbleInfo marble = new MarbleInfo(MarbleState.Normal,false,UniqueIdGener.GetUniqueId(), GamePlay_MarbleDetail.CreateNewData(otherMarbles[otherIndex], otherMarblesLevel[otherIndex]));
                    SingletonInstance<JumpPlayModel>.GetInstance().OtherPlayer.AddMarble(marble);
                    // Opponent marbles use player index 1, so they are parented under the second
                    // marble root and linked to the model's other player.
                    AddPlayerMarble(marble.uniqueId, marble.marbleDetail.staticId, 1, new UnitComponent_Transform(pos, euler, scale),marble.marbleDetail).unitInfo.SetJumpIndex(createSafeMapIndex);
                }
                // Uses ==, so an obstacle appears only on the exact scheduled pad, and only when
                // the level lists obstacle ids.
                if (createSafeMapIndex == nextObstacleIndex && SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.obstacles.Count > 0)
                {
                    nextObstacleIndex += Random.Range(2, 4);

                    var currSafeArea = GetSafeAreaByIndex(createSafeMapIndex);
                    var lastSafeArea = GetSafeAreaByIndex(createSafeMapIndex - 1);
                    pos = Vector3.zero;
                    // Obstacle sits halfway in y between this pad and the previous one;
                    // nextObstacleIndex starts at 2 or more, so the previous pad exists.
                    pos.y = (currSafeArea.unitInfo.componentTransform.CurrPos.y + lastSafeArea.unitInfo.componentTransform.CurrPos.y) * 0.5f;
                    pos.x = Random.Range(-4f, 4f);
                    euler = Vector3.zero;
                    // Uniform scale drawn between the two configured obstacle scales; the obstacle
                    // id is a random entry of the level's list.
                    float scaleValue = Random.Range(SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.ObstacleScale[1], SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.ObstacleScale[0]);
                    scale = new Vector3(scaleValue, scaleValue, 1);
                    int currIndex = SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.obstacles[Random.Range(0, SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.obstacles.Count)];
                    AddObstacle(UniqueIdGener.GetUniqueId(), currIndex, new UnitComponent_Transform(pos, euler,scale)).unitInfo.SetJumpIndex(createSafeMapIndex);
                }
                // Pad 0 also gets the player's first marble, centred on it and registered in the
                // model as the controlled marble.
                if (createSafeMapIndex == 0)
                {
                    pos = GetSafeAreaByIndex(0).unitInfo.componentTransform.CurrPos;
                    euler = Vector3.zero;
                    scale = Vector3.one;
                    var playerInfo = SingletonInstance<JumpPlayModel>.GetInstance().SelfPlayer;
                    var currPlayerMarble = AddPlayerMarble(playerInfo.TotalMarbles[0].uniqueId, playerInfo.TotalMarbles[0].marbleDetail.staticId, 0, new UnitComponent_Transform(pos, euler, scale),playerInfo.TotalMarbles[0].marbleDetail);
                    currPlayerMarble.unitInfo.SetJumpIndex(createSafeMapIndex);
                    SingletonInstance<JumpPlayModel>.GetInstance().SetPlayerMarble(currPlayerMarble);
                }
            }
            // Background pass: counts how many tiles are needed from the lowest uncovered height
            // up past safeMapY, adding one extra tile above.
            var bgRect = ResourceManager.Load<SpriteRenderer>(SuperConfig.ConfigDataBase< CFG_MapPart>.Get(SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.bgMap).img).sprite.rect;
            var bgMinY = bgMapY - bgRect.height * 0.5f;
            // bgMinY is half a tile below the top of the stacked tiles, clamped to 0 so the first
            // pass counts from the origin.
            if (bgMinY < 0)
            {
                bgMinY = 0;
            }
            // Returns when tiles already reach well above the top pad; this also skips the
            // UpdateCameraPos call below.
            if (bgMinY > safeMapY + bgRect.height)
            {
                return;
            }
            // Example: tile height 1280, bgMinY 0, safeMapY 2000: (int)(2000/1280) = 1; 1280 + 0 <
            // 2000 so 2; plus the extra one gives 3 tiles at 0, 1280 and 2560.
            int bgCount = (int)((safeMapY - bgMinY) / bgRect.height);
            if (bgRect.height * bgCount + bgMinY < safeMapY)
            {
                bgCount++;
            }
            bgCount += 1;
            for (int i = 0; i < bgCount; i++)
            {
                pos = Vector3.zero;
                pos.y = bgMapY * 0.01f;
                // Each tile is placed at the old cursor, then the cursor moves up one tile height
                // for the next tile.
                bgMapY = bgRect.height + bgMapY;                
                euler = Vector3.zero;
                scale = Vector3.one;
                AddMapPart(UniqueIdGener.GetUniqueId(), SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.bgMap, new UnitComponent_Transform(pos, euler, scale));

                var obstacleRect = ResourceManager.Load<SpriteRenderer>(SuperConfig.ConfigDataBase< CFG_Obstacle>.Get((int)ObstacleId.Obstacle_351020).img).sprite.rect;
                pos = Vector3.zero; 
                pos.y = (obstacleY) * 0.01f;
                euler = Vector3.zero;
                scale = Vector3.one;
                obstacleY = bgRect.height + obstacleY;
                // Side walls move with their own obstacleY cursor, stretched to one tile height
                // and mirrored at x = ±4.5 world units.
                scale.x = 5; scale.y = bgRect.height / obstacleRect.height;
                pos.x = -4.5f;
                AddObstacle(UniqueIdGener.GetUniqueId(), (int)ObstacleId.Obstacle_351020, new UnitComponent_Transform(pos, euler, scale));
                pos.x = -pos.x;
                AddObstacle(UniqueIdGener.GetUniqueId(), (int)ObstacleId.Obstacle_351020, new UnitComponent_Transform(pos, euler, scale));
            }
            // Camera follows the player's current pad after new map has been built.
            UpdateCameraPos();
        }
    }

   

    /// <summary>
    /// Splits the configured scale range into scaleCount equal steps, giving scaleCount + 1
    /// entries. Example: SafeScale {0.8, 1.2} with 4 steps → 0.8, 0.9, 1.0, 1.1, 1.2.
    /// </summary>
    void InitScaleDic()
    {
        scaleDic.Clear();
        float range = (SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.SafeScale[1] - SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.SafeScale[0]) / scaleCount;

        for (int i = 0; i <= scaleCount; i++)
        {
            scaleDic.Add(i, SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.SafeScale[0] + i*range);
        }
    }

    /// <summary>
    /// Picks a random pad scale from indices 0 to scaleCount - 1. If an edge index (0 or scaleCount
    /// - 1) comes up twice in a row, it is barred from the next pick only, so no edge size appears
    /// three times in a row.
    /// </summary>
    float GetScale()
    {
        List<int> scaleIndexs = new List<int>();
        for (int i = 0; i < scaleCount; i++)
        {
            scaleIndexs.Add(i);
        }
        // Removing -1 does nothing, so with no bar all indices stay available; the bar is cleared
        // at once so it lasts one pick.
        scaleIndexs.Remove(disableScaleIndex);
        disableScaleIndex = -1;
        int currScaleIndex = scaleIndexs[Random.Range(0, scaleIndexs.Count)];
        // Example: last pick 0 and pick 0 again: index 0 is barred next time. A repeated middle
        // index (1 or 2) is never barred.
        if (currScaleIndex == lastScaleIndex)
        {
            if (currScaleIndex == 0 || currScaleIndex == scaleCount - 1)
            {
                disableScaleIndex = currScaleIndex;
            }
        }
        lastScaleIndex = currScaleIndex;
        return scaleDic[currScaleIndex];
    }
    
    /// <summary>
    /// Returns an obstacle for the given id and transform, reusing an existing one of the same
    /// static id that is more than 38.4 world units below the current pad, or else creating,
    /// registering and initialising a new one.
    /// </summary>
    ObstacleCtrl AddObstacle(int uniqueId, int staticId, UnitComponent_Transform transformInfo)
    {
        ObstacleCtrl obstacle = null;
        //复用对象池中地图
        var safeArea = GetSafeAreaByIndex(SingletonInstance<JumpPlayModel>.GetInstance().CurrJumpIndex);
        if (safeArea!=null)
        {
            var safeAreaOriginPos = safeArea.transform.localPosition;
            foreach (var unit in SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.TotalGameUnitCtrl.Keys)
            {
                if (SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.TotalGameUnitCtrl[unit].unitInfo.unitType == GameUnitType.Obstacle && SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.TotalGameUnitCtrl[unit].unitInfo.staticId == staticId)
                {
                    // Compared against the current pad's local y; until a pad exists at
                    // CurrJumpIndex (first build) reuse is skipped and new objects are made.
                    if(SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.TotalGameUnitCtrl[unit].transform.localPosition.y - safeAreaOriginPos.y < -38.4f)
                    {
                        obstacle = SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.TotalGameUnitCtrl[unit] as ObstacleCtrl;
                        // A reused obstacle takes the new unique id and transform but is not
                        // subscribed to onNextRound again, so each obstacle object is subscribed
                        // at most once.
                        obstacle.unitInfo.uniqueId = uniqueId;
                        obstacle.unitInfo.componentTransform = transformInfo;
                        SetGameUnitCtrlTransfom(obstacle, transformInfo, LittleGameSceneCtrl.Instance.tranObstacleRoot);
                        return obstacle;
                    }
                }
            }
        }
        
        //创建新对象
        if (obstacle == null)
        {
            //1 创建unitInfo
            ObstacleInfo obstacleInfo = new ObstacleInfo(uniqueId, staticId, transformInfo);

            //2 添加unitInfo
            SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.AddToGameUnitInfoDic(obstacleInfo);

            //3 创建unitctrl
            obstacle = GameObject.Instantiate(ResourceManager.Load<ObstacleCtrl>(obstacleInfo.staticData.prefab));

            SetGameUnitCtrlTransfom(obstacle, obstacleInfo.componentTransform, LittleGameSceneCtrl.Instance.tranObstacleRoot);

            //4 初始化unity信息
            obstacle.Init(obstacleInfo);

            //5 添加ctrl
            SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.AddToGameUnitCtrlDic(obstacle);
            
            //6 注册时间阻碍每轮回调
            if (obstacle.unitInfo.staticData.beAtkType == 1 || obstacle.unitInfo.staticData.beAtkType == 2)
            {
                // Obstacles with beAtkType 1 or 2 get their per-round callback through
                // onNextRound, raised at the end of NextRound.
                onNextRound += obstacle.unitInfo.BeAtkByTime;
            }
        }

        return obstacle;
    }

    /// <summary>
    /// Same reuse-or-create rule as AddObstacle, for map parts (pads, exit, background) matched by
    /// type Map and static id, parented under the map root.
    /// </summary>
    MapPartCtrl AddMapPart(int uniqueId, int staticId, UnitComponent_Transform transformInfo)
    {
        MapPartCtrl mapPart = null;
        //复用对象池中地图
        var safeArea = GetSafeAreaByIndex(SingletonInstance<JumpPlayModel>.GetInstance().CurrJumpIndex);
        if (safeArea != null)
        {
            var safeAreaOriginPos = safeArea.transform.localPosition;
            foreach (var unit in SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.TotalGameUnitCtrl.Keys)
            {
                if (SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.TotalGameUnitCtrl[unit].unitInfo.unitType == GameUnitType.Map && SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.TotalGameUnitCtrl[unit].unitInfo.staticId == staticId)
                {
                    if (SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.TotalGameUnitCtrl[unit].transform.localPosition.y - safeAreaOriginPos.y < -38.4f)
                    {
                        mapPart = SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.TotalGameUnitCtrl[unit] as MapPartCtrl;
                        mapPart.unitInfo.uniqueId = uniqueId;
                        mapPart.unitInfo.componentTransform = transformInfo;
                        SetGameUnitCtrlTransfom(mapPart, transformInfo, LittleGameSceneCtrl.Instance.tranMapRoot);
                        return mapPart;
                    }
                }
            }
        }


        //创建新对象
        if (mapPart == null)
        {
            //1 创建unitInfo
            MapPartInfo mapPartInfo = new MapPartInfo(uniqueId, staticId, transformInfo);

            //2 添加unitInfo
            SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.AddToGameUnitInfoDic(mapPartInfo);

            //3 创建unitctrl
            mapPart = GameObject.Instantiate(ResourceManager.Load<MapPartCtrl>(mapPartInfo.staticData.prefab));

            SetGameUnitCtrlTransfom(mapPart, mapPartInfo.componentTransform, LittleGameSceneCtrl.Instance.tranMapRoot);

            //4 初始化unity信息
            mapPart.Init(mapPartInfo);

            //5 添加ctrl
            SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.AddToGameUnitCtrlDic(mapPart);
        }

        return mapPart;
    }

    /// <summary>
    /// Always creates a new marble: its info is linked to the model player at playerIndex (0 self,
    /// 1 opponent), registered, instantiated from the prefab, placed under that player's marble
    /// root and added to the control dictionary.
    /// </summary>
    PlayerMarbleCtrl AddPlayerMarble(int uniqueId, int staticId, int playerIndex, UnitComponent_Transform transformInfo, GamePlay_MarbleDetail marbleDetail)
    {
        //1 创建unitInfo
        PlayerMarbleInfo marbleInfo = new PlayerMarbleInfo(uniqueId, staticId, transformInfo, SingletonInstance<JumpPlayModel>.GetInstance().GetPlayerByIndex(playerIndex), marbleDetail);

        //2 添加unitInfo
        SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.AddToGameUnitInfoDic(marbleInfo);

        //3 创建unitctrl
        var marbleCtrl = GameObject.Instantiate(ResourceManager.Load<PlayerMarbleCtrl>(marbleInfo.staticData.prefab));

        // Placement, Init and registration of the control happen only when instantiation produced
        // an object; the info is registered either way.
        if (marbleCtrl != null)
        {
            SetGameUnitCtrlTransfom(marbleCtrl, marbleInfo.componentTransform, LittleGameSceneCtrl.Instance.tranMarbleRoot[playerIndex]);

            //4 初始化unity信息
            marbleCtrl.Init(marbleInfo);

            //5 添加ctrl
            SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.AddToGameUnitCtrlDic(marbleCtrl);
        }

        return marbleCtrl;
    }

    /// <summary>
    /// Parents the control first, then applies the local position, rotation from Euler angles and
    /// scale, so all three are relative to the new parent.
    /// </summary>
    void SetGameUnitCtrlTransfom(GameUnitCtrl unitCtrl, UnitComponent_Transform componentTransform,Transform tranParent)
    {
        unitCtrl.transform.SetParent(tranParent);
        unitCtrl.transform.localPosition = componentTransform.CurrPos;
        unitCtrl.transform.localRotation = Quaternion.Euler(componentTransform.CurrEuler);
        unitCtrl.transform.localScale = componentTransform.CurrScale;
    }

    #endregion

    #region 跳一跳游戏逻辑
    /// <summary>
    /// Starts the round count and either runs the first-play guide chain, which ends in PlayerCtrl,
    /// or hands control to the player at once.
    /// </summary>
    void FirstRound()
    {
        roundIndex = 0;

        if (!CheckGuide_PrePlay())
        {
            PlayerCtrl();
        }
    }

    /// <summary>
    /// The guide runs only when it is next in the guide order and has not been recorded as a
    /// one-time guide already.
    /// </summary>
    bool CheckGuide_PrePlay()
    {
        bool guide = CanNextGuide(GuideCtrl.Guide_20001) && !SingletonInstance<GuideModel>.GetInstance().Guide.oneTimeGuide.Contains(GuideCtrl.Guide_20001);
        if (guide)
        {
            Guide_20001();
        }
        return guide;
    }

    /// <summary>
    /// Guides run in order: a guide is next only when the model's current level guide id is the id
    /// just before it.
    /// </summary>
    bool CanNextGuide(int index)
    {
        return SingletonInstance<GuideModel>.GetInstance().CurrLevelGuideId == index - 1;
    }

    /// <summary>
    /// Guide steps chain through ShowGuide callbacks: 20001 → 20002 → 20003 → PlayerCtrl, each
    /// showing only if it is next in order.
    /// </summary>
    void Guide_20001()
    {
        if (CanNextGuide(GuideCtrl.Guide_20001))
        {
            SingletonInstance<GuideCtrl>.GetInstance().ShowGuide(GuideCtrl.Guide_20001, Guide_20002);
        }
    }

    void Guide_20002()
    {
        if (CanNextGuide(GuideCtrl.Guide_20002))
        {
            SingletonInstance<GuideCtrl>.GetInstance().ShowGuide(GuideCtrl.Guide_20002, Guide_20003);
        }
    }

    void Guide_20003()
    {
        if (CanNextGuide(GuideCtrl.Guide_20003))
        {
            // The last guide's callback starts the player's turn.
            SingletonInstance<GuideCtrl>.GetInstance().ShowGuide(GuideCtrl.Guide_20003, PlayerCtrl);
        }
    }

    /// <summary>
    /// Opens a player turn: hands the current pad's id to the marble's SetIgnoreMap, switches the
    /// model to the control state, adds mouse input, refreshes the maximum force and reports the
    /// new round number. Needs a pad at CurrJumpIndex and a player marble.
    /// </summary>
    void PlayerCtrl()
    {
        MapPartCtrl mapPart = GetSafeAreaByIndex(SingletonInstance<JumpPlayModel>.GetInstance().CurrJumpIndex);
        SingletonInstance<JumpPlayModel>.GetInstance().PlayerMarble.unitInfo.SetIgnoreMap(mapPart.unitInfo.uniqueId);

        SingletonInstance<JumpPlayModel>.GetInstance().ChangeGameState(JumpPlayModel.JumpPlayGameState.PlayerCtrl, false);

        AddPlayerCtrlStageInputEvent();

        // Max force follows the current marble's TotalMaxSpeed, so the default of 30 only holds
        // before the first turn.
        maxForceValue = SingletonInstance<JumpPlayModel>.GetInstance().PlayerMarble.unitInfo.componentMarbleMove.TotalMaxSpeed;

        roundIndex += 1;
        onPlayerCtrl?.Invoke(roundIndex);
    }
    /// <summary>
    /// Ends the player's turn after a shot: moves to the waiting state, drops mouse input and
    /// registers CheckEndWait to run when the model reports that the wait is over.
    /// </summary>
    void WaitResult()
    {
        SingletonInstance<JumpPlayModel>.GetInstance().ChangeGameState(JumpPlayModel.JumpPlayGameState.WaitResult, false);

        RemovePlayerCtrlStageInputEvent();

        SingletonInstance<JumpPlayModel>.GetInstance().componentLevelInfo.SetOnWaitResultOver(CheckEndWait, true);
    }

    /// <summary>
    /// Sends the game-over message once; when the model is already in GameOver it returns without
    /// sending. A quit always counts as a loss.
    /// </summary>
    void SendGameOver(bool isQuite = false)
    {
        if (SingletonInstance<JumpPlayModel>.GetInstance().CurrGameState == JumpPlayModel.JumpPlayGameState.GameOver)
        {
            return;
        }

        C2SGameOverJump msg = new C2SGameOverJump();
        if (isQuite)
        {
            msg.isWin = false;
        }
        else
        {
            // Win needs both reaching the exit and meeting the level goal, checked here at send
            // time.
            msg.isWin = SingletonInstance<JumpPlayModel>.GetInstance().IsEnterEixt && IsLevelComplete();
        }

        msg.levelId = SingletonInstance<JumpPlayModel>.GetInstance().CurrLevelIndex;

        msg.playType = SingletonInstance<GamePlayCenter>.GetInstance().CurrGamePlayType;
        
        if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrLevelPlay)
        {
            // Zone id is only set for level play.
            msg.zoneId = SingletonInstance<GamePlayCenter>.GetInstance().ZoneId;
        }

        msg.isQuite = isQuite; 

        SingletonInstance<FakeClient.ClientMsgHandler>.GetInstance().SendMsg_GameOverJump(msg);
    }

    /// <summary>
    /// Marks the quit in GamePlayCenter before sending, so the flag is set even when a game-over
    /// was already sent and nothing goes out.
    /// </summary>
    public void QuitGame()
    {
        SingletonInstance<GamePlayCenter>.GetInstance().isJumpQuit = true;
        SendGameOver(true);
    }

    /// <summary>
    /// Handles the server's game-over answer: stores state and result, then goes back to the menu
    /// on a quit, or opens the result window with goal progress and sends a level-end statistic.
    /// </summary>
    public void GameOver(S2CAnsGameOverJump msg)
    {
        SingletonInstance<JumpPlayModel>.GetInstance().ChangeGameState(JumpPlayModel.JumpPlayGameState.GameOver, false);

        SingletonInstance<JumpPlayModel>.GetInstance().SetIsWin(msg.isWin);

        // A quit skips the result window and statistics.
        if (msg.isQuite)
        {
            Back();
        }
        else
        {
            UIData_JumpGameOver data = new UIData_JumpGameOver();

            data.playType = SingletonInstance<GamePlayCenter>.GetInstance().CurrGamePlayType;
            if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrLevelPlay)
            {
                data.zoneId = SingletonInstance<GamePlayCenter>.GetInstance().ZoneId;
            }
            data.regionId = SingletonInstance<JumpPlayModel>.GetInstance().CurrLevelIndex;
            data.levelId = SingletonInstance<GamePlayCenter>.GetInstance().JumpLevelData.levelId;
            data.isWin = SingletonInstance<JumpPlayModel>.GetInstance().IsWin;
            // Progress is the value that the level's goal type counts: points, opponent marbles
            // knocked out, or jump index; an unknown goal leaves it at its default.
            switch ((JumpLevelGoalType)SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.target1)
            {
                case JumpLevelGoalType.Point:
                    data.progress = SingletonInstance<JumpPlayModel>.GetInstance().CurrPoint;
                    break;
                case JumpLevelGoalType.HitMarbleCount:
                    data.progress = SingletonInstance<JumpPlayModel>.GetInstance().HitMarbleCount;
                    break;
                case JumpLevelGoalType.JumpCount:
                    data.progress = SingletonInstance<JumpPlayModel>.GetInstance().CurrJumpIndex;
                    break;
            }
            


            UIManager.OpenUIWindow<JumpGameOverWindow>(data);
            /* 关卡玩法胜利失败信息 */
            if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrLevelPlay)
            {
                // Level play logs with the region level id, other play with the model's level
                // index; both include goal type, progress and target.
                SingletonInstance<DataStatisticsMgr>.GetInstance().Branch_LevelEnd_Jump(
                   SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId,
                   (JumpLevelGoalType)SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.target1,
                   data.progress,
                   SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.target2);
            }
            else
            {
                SingletonInstance<DataStatisticsMgr>.GetInstance().LittleGame_LevelEnd_Jump(
                    SingletonInstance<JumpPlayModel>.GetInstance().CurrLevelIndex,
                    (JumpLevelGoalType)SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.target1,
                    data.progress,
                    SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.target2);
            }
        }
    }

    /// <summary>
    /// Goes back to the main menu, queuing a scene-init callback first: empty for level play,
    /// switching the navigation window to the little-game view otherwise.
    /// </summary>
    public void Back()
    {
        if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrLevelPlay)
        {
            SingletonInstance<MainMenuModel>.GetInstance().onSceneInit += () =>
            {

            };
        }
        else
        {
            SingletonInstance<MainMenuModel>.GetInstance().onSceneInit += () =>
            {
                UIManager.GetUI<NavigationWindow>().ChangeCurrView(NavigationWindow.ViewType.LittleGame);
            };
        }

        // Raises the ignore count for main-menu notices by 1 before the scene change.
        SingletonInstance<PeripheralCenter>.GetInstance().ChangeIgnoreMainMenuNoticeCount(1);


        BackToMain();
    }

    /// <summary>
    /// Hides both game windows, then enters the main menu status.
    /// </summary>
    void BackToMain()
    {
        UIManager.HideUI(nameof(JumpPlayWindow));
        UIManager.HideUI(nameof(JumpGameOverWindow));
        ApplicationStatusManager.EnterStatus<MainMenuStatus>(true);
    }

    /// <summary>
    /// After the last level behaves like Back. Otherwise it goes through the main menu and queues a
    /// callback that builds the next level's play with the same marbles and enters the little-game
    /// status, with isJumpPlayNextLevel set while that happens.
    /// </summary>
    public void Next()
    {
        if (SingletonInstance<JumpPlayModel>.GetInstance().IsCurrLastLevel)
        {
            Back();
        }
        else
        {
            SingletonInstance<GamePlayCenter>.GetInstance().isJumpPlayNextLevel = true;
            SingletonInstance<MainMenuModel>.GetInstance().onSceneInit += () =>
            {

                UIManager.HideUI(nameof(NavigationWindow));

                // The marble selection is read before CreateGamePlay and written back after it, as
                // an array copy, so the next level starts with these marbles.
                var selfPlayerMarbles = SingletonInstance<GamePlayCenter>.GetInstance().SelfPlayerMarbles;
                int newLevelId = SingletonInstance<JumpPlayModel>.GetInstance().CurrLevelIndex + 1;
                SingletonInstance<GamePlayCenter>.GetInstance().CreateGamePlay(newLevelId, GamePlayType.Jump, false);
                SingletonInstance<GamePlayCenter>.GetInstance().SetSelfPlayerMarble(selfPlayerMarbles.ToArray());
                ApplicationStatusManager.EnterStatus<LittleGameStatus>(true);

                SingletonInstance<GamePlayCenter>.GetInstance().isJumpPlayNextLevel = false;
            };

            SingletonInstance<PeripheralCenter>.GetInstance().ChangeIgnoreMainMenuNoticeCount(1);


            BackToMain();
        }
    }

    /// <summary>
    /// Restarts play after a loss: marks the replay, restores the player marble on the current pad
    /// via MarbleRelive, hides the result window and sends the ad-relive and relive statistics with
    /// the current goal progress.
    /// </summary>
    public void Relive()
    {
        SingletonInstance<GamePlayCenter>.GetInstance().isJumpReplay = true;

        MarbleRelive();

        UIManager.HideUI(nameof(JumpGameOverWindow));

        if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrLevelPlay)
        {
            int levelId = SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId;
            int loseCount = SingletonInstance<PlayerMonitorModel>.GetInstance().GetLevelLoseCount(levelId);
            SingletonInstance<DataStatisticsMgr>.GetInstance().AD_ReliveRegionBranch(levelId, loseCount);
        }
        else
        {
            SingletonInstance<DataStatisticsMgr>.GetInstance().AD_ReliveLittleGame(SingletonInstance<JumpPlayModel>.GetInstance().CurrLevelIndex, SingletonInstance<GamePlayCenter>.GetInstance().CurrGamePlayType);
        }

        // Same progress choice as GameOver: the counter that the level's goal type measures.
        int progress = 0;
        switch ((JumpLevelGoalType)SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.target1)
        {
            case JumpLevelGoalType.Point:
                progress = SingletonInstance<JumpPlayModel>.GetInstance().CurrPoint;
                break;
            case JumpLevelGoalType.HitMarbleCount:
                progress = SingletonInstance<JumpPlayModel>.GetInstance().HitMarbleCount;
                break;
            case JumpLevelGoalType.JumpCount:
                progress = SingletonInstance<JumpPlayModel>.GetInstance().CurrJumpIndex;
                break;
        }
        /* 关卡玩法复活信息 */
        if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrLevelPlay)
        {
            SingletonInstance<DataStatisticsMgr>.GetInstance().Branch_LevelRelive_Jump(
                SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId,
                (JumpLevelGoalType)SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.target1,
                progress,
                SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.target2);
        }
        else
        {
            SingletonInstance<DataStatisticsMgr>.GetInstance().LittleGame_LevelRelive_Jump(
                SingletonInstance<JumpPlayModel>.GetInstance().CurrLevelIndex,
                (JumpLevelGoalType)SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.target1,
                progress,
                SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.target2);
        }
    }


    /// <summary>
    /// Static id of the map part that serves as a pad in this level; pads, exit and background are
    /// told apart by static id.
    /// </summary>
    public int SafeMapId
    {
        get
        {
            return SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.safeMap;
        }
    }

    /// <summary>
    /// True when the counter for the level's goal type has reached target2. Example: point goal
    /// with target2 200 and CurrPoint 210 → true.
    /// </summary>
    public bool IsLevelComplete()
    {
        switch ((JumpLevelGoalType)SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.target1)
        {
            case JumpLevelGoalType.Point:
                return SingletonInstance<JumpPlayModel>.GetInstance().CurrPoint >= SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.target2;
            case JumpLevelGoalType.HitMarbleCount:
                return SingletonInstance<JumpPlayModel>.GetInstance().HitMarbleCount >= SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.target2;
            case JumpLevelGoalType.JumpCount:
                return SingletonInstance<JumpPlayModel>.GetInstance().CurrJumpIndex >= SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.target2;
        }
        // An unknown goal type logs an error and counts as not complete, so the exit is never
        // generated and a win is never sent.
        CustomDebug.LogError("undefined JumpLevel win type is : " + SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.target1.ToString());
        return false;
    }

    /// <summary>
    /// Linear scan of all unit controls for a pad with this jump index; returns the first match, or
    /// null when no such pad exists yet.
    /// </summary>
    public MapPartCtrl GetSafeAreaByIndex(int index)
    {
        foreach (var unit in SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.TotalGameUnitCtrl.Keys)
        {
            if (SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.TotalGameUnitCtrl[unit].unitInfo.unitType == GameUnitType.Map && SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.TotalGameUnitCtrl[unit].unitInfo.staticId == SafeMapId && SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.TotalGameUnitCtrl[unit].unitInfo.JumpIndex == index)
            {
                return SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.TotalGameUnitCtrl[unit] as MapPartCtrl;
            }
        }

        return null;
    }

    /// <summary>
    /// Removes a marble that left the field. For the self marble it clears the model's player
    /// marble, so CheckMarbleState ends the game; for an opponent marble it counts a hit and 20
    /// points and removes it from the other player too.
    /// </summary>
    public void MarbleOut(int playerId, int marbleId, bool isDead, int holeId)
    {
        if (SingletonInstance<JumpPlayModel>.GetInstance().IsSelfPlayerById(playerId))
        {
            // The effect position is read before the control is taken out of the dictionary.
            ShowMarbleOutEffect(playerId, isDead, SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.TotalGameUnitCtrl[marbleId].transform.localPosition, holeId);

            SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.RemoveFromGameUnitCtrlDic(marbleId);
            SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.RemoveFromGameUnitInfoDic(marbleId);

            SingletonInstance<JumpPlayModel>.GetInstance().SetPlayerMarble(null);
        }
        else
        {
            // Scoring for a knocked-out opponent comes before its removal.
            HitOtherMarble();
            ShowMarbleOutEffect(playerId, isDead, SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.TotalGameUnitCtrl[marbleId].transform.localPosition, holeId);

            SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.RemoveFromGameUnitCtrlDic(marbleId);
            SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.RemoveFromGameUnitInfoDic(marbleId);
            SingletonInstance<JumpPlayModel>.GetInstance().OtherPlayer.RemoveMarble(marbleId);
        }
    }

    /// <summary>
    /// Shows a short-lived knock-out effect at the marble's position, picking one of two text keys
    /// by whether holeId is -1, and destroys it after 1 second.
    /// </summary>
    void ShowMarbleOutEffect(int playerId, bool isDead, Vector3 effectPos, int holeId)
    {
        var currPlayer = SingletonInstance<JumpPlayModel>.GetInstance().IsSelfPlayerById(playerId) ? SingletonInstance<JumpPlayModel>.GetInstance().SelfPlayer : SingletonInstance<JumpPlayModel>.GetInstance().OtherPlayer;

        UIItemMarbleOutEffect effect = UnityEngine.Object.Instantiate<UIItemMarbleOutEffect>(ResourceManager.Load<UIItemMarbleOutEffect>("killEffectItem"));

        if (effect != null)
        {
            if (holeId == -1)
            {
                effect.SetKillText("D_ETEX_jstt_02");
            }
            else
            {
                effect.SetKillText("D_ETEX_jstt_00");
            }
            effect.transform.SetParent(LittleGameSceneCtrl.Instance.tranPropRoot);
            effect.transform.localScale = Vector3.one;
            effect.transform.localRotation = Quaternion.Euler(Vector3.zero);
            effect.transform.localPosition = effectPos;

            // Null check covers the effect having been destroyed before the delay ran out.
            IEManager.Instance.DelayAction(1, () =>
            {
                if (effect != null && effect.gameObject != null)
                    UnityEngine.Object.Destroy(effect.gameObject);
            });
        }
    }

    /// <summary>
    /// Unregisters itself first so it runs once per shot, then judges the result.
    /// </summary>
    void CheckEndWait()
    {
        SingletonInstance<JumpPlayModel>.GetInstance().componentLevelInfo.SetOnWaitResultOver(CheckEndWait, false);

        CheckMarbleState();
    }

    /// <summary>
    /// After movement stops, puts out every opponent marble that is not on a pad or the exit and
    /// updates the others' jump index, then decides the player's outcome: next round, entering the
    /// exit, or game over.
    /// </summary>
    void CheckMarbleState()
    {
        // Ids are gathered first and OutOfMap runs afterwards, since changing the info dictionary
        // during the foreach would throw.
        List<int> outMarblesId = new List<int>();
        foreach (var unitId in SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.TotalGameUnitInfo.Keys)
        {
            if (SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.TotalGameUnitInfo[unitId].unitType == GameUnitType.PlayerMarble)
            {
                if (unitId != SingletonInstance<JumpPlayModel>.GetInstance().PlayerMarbleUniqueId)
                {
                    //非玩家弹珠不进行结算
                    PlayerMarbleInfo playerMarbleInfo = SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.TotalGameUnitInfo[unitId] as PlayerMarbleInfo;
                    // An opponent marble with no map part under it, or on a part that is neither
                    // pad nor exit, is put out; one on a pad or the exit takes that part's jump
                    // index.
                    if (playerMarbleInfo.CurrMapPart == null)
                    {
                        outMarblesId.Add(unitId);
                    }
                    else
                    {
                        if (!playerMarbleInfo.IsStandOnMap(SafeMapId) && !playerMarbleInfo.IsStandOnMap(SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.exitMap))
                        {
                            outMarblesId.Add(unitId);
                        }
                        else
                        {
                            playerMarbleInfo.SetJumpIndex(playerMarbleInfo.CurrMapPart.mapInfo.JumpIndex);
                        }
                    }
                }
            }
        }
        // Ids no longer in the info dictionary are skipped.
        for (int i = 0; i < outMarblesId.Count; i++)
        {
            if (SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.IsExistGameUnitInfoDic(outMarblesId[i]))
            {
                (SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.TotalGameUnitInfo[outMarblesId[i]] as PlayerMarbleInfo).OutOfMap();
            }
        }

        // Player marble gone (cleared by MarbleOut) or off every map part ends the game.
        if (SingletonInstance<JumpPlayModel>.GetInstance().PlayerMarble == null || SingletonInstance<JumpPlayModel>.GetInstance().PlayerMarble.unitInfo.CurrMapPart == null)
        {
            SendGameOver();
        }
        else
        {
            if (SingletonInstance<JumpPlayModel>.GetInstance().PlayerMarble.unitInfo.IsStandOnMap(SafeMapId))
            {
                // Landing on the current pad or any pad ahead continues; a pad behind the current
                // jump index ends the game.
                if (SingletonInstance<JumpPlayModel>.GetInstance().PlayerMarble.unitInfo.GetStandOnMap(SafeMapId).mapInfo.JumpIndex >= SingletonInstance<JumpPlayModel>.GetInstance().CurrJumpIndex)
                {
                    NextRound();
                }
                else
                {
                    SendGameOver();
                }
            }
            else if (SingletonInstance<JumpPlayModel>.GetInstance().PlayerMarble.unitInfo.IsStandOnMap(SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.exitMap))
            {
                // On the exit the camera moves, the model records the exit, and SendGameOver then
                // decides the win through IsLevelComplete.
                UpdateCameraPos();
                SingletonInstance<JumpPlayModel>.GetInstance().EnterExit();
                SendGameOver();
            }
            else
            {
                SendGameOver();         
            }
        }
    }

    /// <summary>
    /// Starts the next turn unless the game is over. A normal round scores by landing accuracy and
    /// moves the jump index to the pad landed on; a relive skips both. Then it extends the map,
    /// moves the camera, opens the player turn and raises onNextRound.
    /// </summary>
    void NextRound(bool relive=false)
    {
        // MarbleRelive sets the waiting state before calling here, which is what lets a relived
        // game past this check.
        if (SingletonInstance<JumpPlayModel>.GetInstance().CurrGameState== JumpPlayModel.JumpPlayGameState.GameOver)
        {
            return;
        }
        if (!relive)
        {
            //equal to last index is two case,next safe area is safe or edgle don't count point,
            if (SingletonInstance<JumpPlayModel>.GetInstance().PlayerMarble.unitInfo.CurrMapPart.mapInfo.JumpIndex > SingletonInstance<JumpPlayModel>.GetInstance().CurrJumpIndex)
            {
                // Score by distance from pad centre over SideDis, only when a later pad was
                // reached: below 0.333 → 30, below 0.666 → 20, else 10. Example: SideDis 1.2 and
                // distance 0.5 → 0.42 → 20.
                var dis = MathTool.GetDistanceIgnoreZ(SingletonInstance<JumpPlayModel>.GetInstance().PlayerMarble.transform.localPosition, SingletonInstance<JumpPlayModel>.GetInstance().PlayerMarble.unitInfo.CurrMapPart.mapInfo.componentTransform.CurrPos) / SingletonInstance<JumpPlayModel>.GetInstance().PlayerMarble.unitInfo.CurrMapPart.mapInfo.SideDis;
                string pointType = "边缘";
                int v = 10;
                if (dis < 0.333f)
                {
                    pointType = "中心";
                    v = 30;
                }
                else if (dis < 0.666f)
                {
                    pointType = "二环";
                    v = 20;
                }
                GetPoint(pointType, v);
            }
            // Jump index can skip ahead: landing on pad 4 from pad 2 sets it to 4, and later pads
            // and spawns are measured from there.
            SingletonInstance<JumpPlayModel>.GetInstance().SetJumpIndex(SingletonInstance<JumpPlayModel>.GetInstance().PlayerMarble.unitInfo.CurrMapPart.mapInfo.JumpIndex);
        }
        CreateLevelMap();
        UpdateCameraPos();
        PlayerCtrl();

        // Raised after PlayerCtrl, so timed obstacle callbacks see the new round already in
        // progress.
        onNextRound?.Invoke();
    }

    /// <summary>
    /// At jump index 0 each camera snaps to (0, -5, -10); otherwise each camera moves over 0.5 s to
    /// the player's pad height relative to pad 0, minus 5. Needs a player marble on a map part.
    /// </summary>
    void UpdateCameraPos()
    {
        if (SingletonInstance<JumpPlayModel>.GetInstance().CurrJumpIndex == 0)
        {
            for (int i = 0; i < LittleGameSceneCtrl.Instance.tranCamera.Count;i++)
            {
                LittleGameSceneCtrl.Instance.tranCamera[i].position = new Vector3(0, -5, -10);
            }
        }
        else
        {
            var safeArea = SingletonInstance<JumpPlayModel>.GetInstance().PlayerMarble.unitInfo.CurrMapPart.mapInfo;
            // Relative to pad 0, so landing back on pad 0's height gives y = -5, matching the
            // fixed start position.
            Vector3 targetPos = new Vector3(0, safeArea.componentTransform.CurrPos.y - originSafeAraePos.y - 5, -10);
            for (int i = 0; i < LittleGameSceneCtrl.Instance.tranCamera.Count; i++)
            {
                LittleGameSceneCtrl.Instance.tranCamera[i].DOMove(targetPos, 0.5f);
            }
        }
    }

    /// <summary>
    /// Each knocked-out opponent adds 1 to the hit count and 20 points.
    /// </summary>
    void HitOtherMarble()
    {
        SingletonInstance<JumpPlayModel>.GetInstance().ChangeHitMarbleCount(1);
        GetPoint("弹珠出圈", 20);
    }

    /// <summary>
    /// Clears opponent marbles on the current jump index, then either moves the surviving player
    /// marble back to the current pad over 0.5 s or builds a new one there, and resumes with
    /// NextRound(true).
    /// </summary>
    void MarbleRelive()
    {
        // The waiting state takes the model out of GameOver, so the NextRound call below is not
        // skipped.
        SingletonInstance<JumpPlayModel>.GetInstance().ChangeGameState(JumpPlayModel.JumpPlayGameState.WaitResult, true);

        var safeArea = GetSafeAreaByIndex(SingletonInstance<JumpPlayModel>.GetInstance().CurrJumpIndex);

        // Marbles are collected first and removed afterwards, because the control dictionary is
        // being enumerated.
        List<PlayerMarbleCtrl> markbles = new List<PlayerMarbleCtrl>();
        foreach (var marbleUniqueId in SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.TotalGameUnitCtrl.Keys)
        {
            if (SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.TotalGameUnitCtrl[marbleUniqueId].unitInfo.unitType == GameUnitType.PlayerMarble)
            {
                var marble = SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.TotalGameUnitCtrl[marbleUniqueId] as PlayerMarbleCtrl;
                if (marble.unitInfo.uniqueId != SingletonInstance<JumpPlayModel>.GetInstance().PlayerMarbleUniqueId && marble.unitInfo.JumpIndex == SingletonInstance<JumpPlayModel>.GetInstance().CurrJumpIndex)
                {
                    markbles.Add(marble);
                }
            }
        }
        // Each collected marble is set to Out, dropped from both dictionaries and its object
        // destroyed.
        for (int i = 0; i < markbles.Count; i++)
        {
            markbles[i].unitInfo.componentMarbleState.ChangeCurrState(MarbleState.Out);
            SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.RemoveFromGameUnitCtrlDic(markbles[i].unitInfo.uniqueId);
            SingletonInstance<JumpPlayModel>.GetInstance().componentLevelUnit.RemoveFromGameUnitInfoDic(markbles[i].unitInfo.uniqueId);

            Object.Destroy(markbles[i].gameObject);
        }


        if (SingletonInstance<JumpPlayModel>.GetInstance().PlayerMarble != null)
        {
            var pos = safeArea.transform.localPosition;
            // The model's transform position is only updated when the tween completes, right
            // before the turn restarts.
            SingletonInstance<JumpPlayModel>.GetInstance().PlayerMarble.transform.DOLocalMove(pos, 0.5f).onComplete = () =>
            {
                SingletonInstance<JumpPlayModel>.GetInstance().PlayerMarble.unitInfo.componentTransform.ChangeCurrPos(pos, true);
                NextRound(true);
            };
        }
        else
        {
            // If MarbleOut already removed the player marble, a new one is built from the self
            // player's first marble at the current pad and given the current jump index.
            Vector3 pos = safeArea.unitInfo.componentTransform.CurrPos;
            Vector3 euler = Vector3.zero;
            Vector3 scale = Vector3.one;
            var playerInfo = SingletonInstance<JumpPlayModel>.GetInstance().SelfPlayer;
            var currPlayerMarble = AddPlayerMarble(playerInfo.TotalMarbles[0].uniqueId, playerInfo.TotalMarbles[0].marbleDetail.staticId, 0, new UnitComponent_Transform(pos, euler, scale),playerInfo.TotalMarbles[0].marbleDetail);
            currPlayerMarble.unitInfo.SetJumpIndex(SingletonInstance<JumpPlayModel>.GetInstance().CurrJumpIndex);
            SingletonInstance<JumpPlayModel>.GetInstance().SetPlayerMarble(currPlayerMarble);
            NextRound(true);
        }
    }

    /// <summary>
    /// Adds points to the model, then tells listeners the label and amount.
    /// </summary>
    void GetPoint(string from, int value)
    {
        SingletonInstance<JumpPlayModel>.GetInstance().ChangePoint(value);
        onGetPoint?.Invoke(from,value);
    }

    /// <summary>
    /// Gives a marble 0.3 s of grace: it is flagged as ready to leave, and if it is still neither
    /// out nor dead when the delay ends, the flag is cleared and it is forced off the map.
    /// </summary>
    public void MarbleReadyToOut(PlayerMarbleInfo marble)
    {
        marble.componentMarbleState.SetReadyToOut(true);
        IEManager.Instance.DelayAction(0.3f, () =>
        {
            if (marble != null)
            {
                if (!marble.componentMarbleState.IsOutOrDie)
                {
                    marble.componentMarbleState.SetReadyToOut(false);
                    marble.OutOfMap();
                }
            }
        });
    }
    #endregion

    #region 小球发射输入逻辑
    /// <summary>
    /// While the menu flag is set, mouse down and up are ignored; PlayerInputInit clears it at game
    /// start.
    /// </summary>
    bool isCtrlMenu = false;
    bool PlayerInputEnable
    {
        get
        {
            return !isCtrlMenu;
        }
    }
    void PlayerInputInit()
    {
        isCtrlMenu = false;
    }

    public void SetIsCtrlMenu(bool value)
    {
        isCtrlMenu = value;
    }

    bool isAddPlayerInputEvent = false;
    /// <summary>
    /// The flag makes repeated calls add the mouse handlers only once; removal always clears the
    /// flag and unregisters.
    /// </summary>
    public void AddPlayerCtrlStageInputEvent()
    {
        if (isAddPlayerInputEvent)
        {
            return;
        }
        isAddPlayerInputEvent = true;
        AddMouseEvent();
    }

    public void RemovePlayerCtrlStageInputEvent()
    {
        isAddPlayerInputEvent = false;
        RemoveMouseEvent();
    }

    /// <summary>
    /// Fires the player marble with the given force vector and ends the turn at once.
    /// </summary>
    public void PlayerPushMarble(Vector3 force)
    {
        SingletonInstance<JumpPlayModel>.GetInstance().PlayerMarble.unitInfo.PlayerPushMarble(force);
        WaitResult();
    }

    #region 鼠标操作
    /// <summary>
    /// Screen positions of the drag start and current point; their difference (MouseDir) sets the
    /// aim angle and, reversed, the shot direction.
    /// </summary>
    private Vector2 originMousePos;
    private Vector2 currMousePos;
    private float currMouseDis;
    protected float mouseForceRate;
    protected float mouseDisRate;
    private Vector2 MouseDir
    {
        get
        {
            return currMousePos - originMousePos;
        }
    }

    private float MaxDragDis
    {
        get
        {
            return SingletonInstance<AppCenter>.GetInstance().config.maxDragDis;
        }
    }

    private bool isLeftMouseDown = false;

    void AddMouseEvent()
    {
        SingletonInstance<PlayerInputMgr>.GetInstance().SetMouseButtonAction(0, MouseButtonInputType.ButtonDown, Input_MouseDown_Left, true);
        SingletonInstance<PlayerInputMgr>.GetInstance().SetMouseButtonAction(0, MouseButtonInputType.ButtonUp, Input_MouseUp_Left, true);
    }

    void RemoveMouseEvent()
    {
        SingletonInstance<PlayerInputMgr>.GetInstance().SetMouseButtonAction(0, MouseButtonInputType.ButtonDown, Input_MouseDown_Left, false);
        SingletonInstance<PlayerInputMgr>.GetInstance().SetMouseButtonAction(0, MouseButtonInputType.ButtonUp, Input_MouseUp_Left, false);
    }

    /// <summary>
    /// Only a moved pointer counts. When the drag ratio differs from the last seen value, frame
    /// time is added to a timer, and a drag vibration fires each time the timer reaches the
    /// configured interval.
    /// </summary>
    void SetCurrMousePos(Vector2 pos)
    {
        if (currMousePos != pos)
        {
            currMousePos = pos;

            // mouseDisRate still holds the value from the previous GetMouseDisRate call here,
            // since that call comes after this one.
            if (lastMouseDisRate != mouseDisRate)
            {
                lastMouseDisRate = mouseDisRate;
                shakeInterval += Time.deltaTime;
                if (shakeInterval >= GameConfigCtrl.Instance.shakeInterval)
                {
                    shakeInterval = 0;
                    SingletonInstance<ShakeMgr>.GetInstance().Shake_CtrlDrag();
                }
            }
        }
    }


    public Vector3 mouseRotation = Vector3.zero;

    public virtual void Input_MouseAxis_Extend()
    {

    }
    /// <summary>
    /// Starting at 1 lets the first ratio change vibrate at once whenever the configured interval
    /// is at most 1.
    /// </summary>
    float shakeInterval = 1;
    float lastMouseDisRate = -1;
    /// <summary>
    /// Drag length is clamped to MaxDragDis; the force ratio is the distance ratio squared.
    /// Example: MaxDragDis 300 and a 150 px drag → 0.5 and 0.25, so with maxForceValue 30 the shown
    /// force is 7.5. MaxDragDis must be above 0.
    /// </summary>
    void GetMouseDisRate()
    {
        currMouseDis = Vector2.Distance(currMousePos, originMousePos);
        if (currMouseDis > MaxDragDis)
        {
            currMouseDis = MaxDragDis;
        }

        mouseDisRate = currMouseDis / MaxDragDis;
        mouseForceRate = Mathf.Pow(mouseDisRate, 2f);

        Input_MouseAxis_Extend();
    }

    public event System.Action<Vector2> onInput_MouseDown_Left;
    /// <summary>
    /// Starts a drag only when input is enabled, the model is in the control stage, the press is
    /// outside the top and bottom bands, and no drag is already running.
    /// </summary>
    void Input_MouseDown_Left()
    {
        if (!PlayerInputEnable)
        {
            return;
        }
        if (!CheckInput_LeftMouseDown())
        {
            return;
        }
        // A second press during a drag is ignored, so the origin stays put.
        if (isLeftMouseDown)
        {
            return;
        }
        isLeftMouseDown = true;
        originMousePos = Input.mousePosition;
        

        SetCurrMousePos(originMousePos);
        GetMouseDisRate();

        // The aiming UI is shown at zero drag with the current force scale.
        ShowCtrlInfoItem(mouseRotation, mouseDisRate, mouseForceRate, mouseForceRate * maxForceValue, originMousePos);

        // Per-frame axis updates run only while the button is held; they are removed on release.
        SingletonInstance<PlayerInputMgr>.GetInstance().SetMouseAxisAction(Input_MouseAxis, true);
        onInput_MouseDown_Left?.Invoke(Input.mousePosition);
    }


    public event System.Action<Vector2> onInput_MouseAxis;
    /// <summary>
    /// Per frame during a drag: updates the pointer, aim angle, drag and force ratios and the
    /// aiming UI, then notifies listeners.
    /// </summary>
    void Input_MouseAxis()
    {
        SetCurrMousePos(Input.mousePosition);

        // Angles above the horizontal are clamped. Example: drag right → 90, down → 0, up-right →
        // 135 → 90, straight up → 180 → 270, left → 270, so the arrow only points into the lower
        // half.
        mouseRotation.z = GetMouseAngle();
        if (mouseRotation.z > 90 && mouseRotation.z < 180)
        {
            mouseRotation.z = 90;
        }
        if (mouseRotation.z >= 180 && mouseRotation.z < 270)
        {
            mouseRotation.z = 270;
        }

        GetMouseDisRate();

        ChangeCtrlInfoItem(mouseRotation, mouseDisRate,mouseForceRate, mouseForceRate * maxForceValue, currMousePos);

        onInput_MouseAxis?.Invoke(Input.mousePosition);
    }

    /// <summary>
    /// Angle of the drag in degrees plus 90, so a straight-down drag reads 0; the result lies in
    /// (-90, 270].
    /// </summary>
    float GetMouseAngle()
    {
        float angle = Mathf.Rad2Deg * Mathf.Atan2(MouseDir.y, MouseDir.x) + 90;
        return angle;
    }

    /// <summary>
    /// Ends a drag without a shot: clears the pressed flag, removes the axis handler and hides the
    /// aim UI.
    /// </summary>
    void ClearMouseInput()
    {
        if (!isLeftMouseDown)
        {
            return;
        }
        isLeftMouseDown = false;
        SingletonInstance<PlayerInputMgr>.GetInstance().SetMouseAxisAction(Input_MouseAxis, false);
        HideCtrlInfoItem(false);
    }

    /// <summary>
    /// Direction of the last shot, normalised and opposite to the drag.
    /// </summary>
    protected Vector3 finallForceDir;

    public virtual bool Input_MouseUp_Left_Extend()
    {
        return true;
    }
    public event System.Action onInput_MouseUp_Left;
    /// <summary>
    /// On release: ends the drag and, unless it falls in a cancel area or is too weak, turns the
    /// drag into a shot opposite to the drag direction, scaled by force ratio and max force.
    /// </summary>
    void Input_MouseUp_Left()
    {
        if (!PlayerInputEnable)
        {
            return;
        }
        if (!isLeftMouseDown)
        {
            return;
        }
        isLeftMouseDown = false;
        // Axis updates stop before any check, so a cancelled drag also stops updating.
        SingletonInstance<PlayerInputMgr>.GetInstance().SetMouseAxisAction(Input_MouseAxis, false);

        onInput_MouseUp_Left?.Invoke();

        //进行检查
        if (!CheckInput_LeftMouseUp())
        {
            HideCtrlInfoItem(false);
            return;
        }

        // Upward drag is zeroed, then the direction is normalised and reversed. Example: drag (30,
        // -40) → (0.6, -0.8) → (-0.6, 0.8). A drag straight up becomes zero and gives no force.
        finallForceDir = MouseDir;  //拖拽的方向

        if (finallForceDir.y > 0)
        {
            finallForceDir.y = 0;
        }
        finallForceDir = finallForceDir.normalized;
        finallForceDir.y = -finallForceDir.y;
        finallForceDir.x = -finallForceDir.x;

        if (!Input_MouseUp_Left_Extend())
        {
            HideCtrlInfoItem(false);
            return;
        }
        HideCtrlInfoItem(true);
        // Force = reversed direction × force ratio × max force; the UI switches to its shot state
        // first.
        PlayerPushMarble(finallForceDir * mouseForceRate * maxForceValue);

    }


    /// <summary>
    /// Accepts a press only in the control stage and between the top and bottom screen bands.
    /// </summary>
    bool CheckInput_LeftMouseDown()
    {
        if (SingletonInstance<JumpPlayModel>.GetInstance().IsPlayerCtrlStage)
        {
            if (Input.mousePosition.y < limitMouseCtrl || Input.mousePosition.y > Screen.height - limitMouseCtrl)
            {
                //控制限制区域
                return false;
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// A release counts only in the control stage, outside every cancel area, with force ratio at
    /// least 0.01, i.e. a drag of at least a tenth of MaxDragDis.
    /// </summary>
    bool CheckInput_LeftMouseUp()
    {
        if (SingletonInstance<JumpPlayModel>.GetInstance().IsPlayerCtrlStage)
        {
            if (IsInCancelArea(currMousePos))
            {
                return false;
            }
            if (mouseForceRate >= 0.01f)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Set once when the object is built from Screen.height at that time. Example: height 1920 →
    /// 300 px bands at top and bottom.
    /// </summary>
    private float limitMouseCtrl = 0.15625f * Screen.height;

    /// <summary>
    /// Pairs of corners: even entries are minimum, odd entries maximum screen points of each cancel
    /// rectangle.
    /// </summary>
    List<Vector2> cancelArea = new List<Vector2>();
    /// <summary>
    /// 方向取消区域
    /// </summary>
    /// <param name="point">检查的点</param>
    /// <returns></returns>
    bool IsInCancelArea(Vector2 point)
    {
        // Steps two entries at a time; a trailing unpaired entry is skipped.
        for (int i = 0; i < cancelArea.Count; i += 2)
        {
            if (cancelArea.Count > i + 1)
                if (point.x >= cancelArea[i].x && point.x <= cancelArea[i + 1].x
              && point.y >= cancelArea[i].y && point.y <= cancelArea[i + 1].y)
                {
                    return true;
                }
        }
        return false;
    }

    /// <summary>
    /// Rebuilds the cancel rectangles from UI images: each becomes its screen centre ± half its
    /// rect size. A null array just clears the list; null entries are skipped.
    /// </summary>
    public void SetCancelArea(Image[] areas)
    {
        cancelArea.Clear();
        if (areas == null)
        {
            return;
        }
        for (int i = 0; i < areas.Length; i++)
        {
            if (areas[i] != null)
            {
                float centerX = areas[i].rectTransform.rect.width * 0.5f;
                float centerY = areas[i].rectTransform.rect.height * 0.5f;
                Vector2 center = UITools.GetScreenPosByUI(areas[i].transform as RectTransform);
                cancelArea.Add(new Vector2(center.x - centerX, center.y - centerY));
                cancelArea.Add(new Vector2(center.x + centerX, center.y + centerY));
            }
        }
    }
    #endregion
    #endregion

    #region 小球发射辅助线UI
    /// <summary>
    /// Default upper force; PlayerCtrl replaces it each turn with the marble's TotalMaxSpeed.
    /// </summary>
    public float maxForceValue = 30;

    protected CtrlInfoItem ctrlInfoItem;
    /// <summary>
    /// Raised with false when the aim UI is shown and true when it is hidden.
    /// </summary>
    public System.Action<bool> onCtrlStateChange;
    //创建弹珠发射界面UI
    public void CreateCtrlInfoItem()
    {
        // The aim UI is created once per StartGame, hidden, and later moved onto the player marble
        // each time it is shown.
        ctrlInfoItem = GameObject.Instantiate(ResourceManager.Load<CtrlInfoItem>("CtrlInfoItem"));
        ctrlInfoItem.gameObject.SetActive(false);
        ctrlInfoItem.transform.SetParent(LittleGameSceneCtrl.Instance.tranPropRoot);
        ctrlInfoItem.transform.localPosition = Vector3.zero;
        ctrlInfoItem.transform.localRotation = Quaternion.Euler(Vector3.zero);
        ctrlInfoItem.transform.localScale = Vector3.one;
    }


    /*
     * 发射弹珠界面UI
     * 
     */
    System.Action<Vector2> onShowCtrlInfoItem;
    /// <summary>
    /// Adds or removes a listener for aim-UI show; null actions are ignored.
    /// </summary>
    public void SetOnShowCtrlInfoItem(System.Action<Vector2> action, bool isAdd)
    {
        if (action == null)
        {
            return;
        }
        if (isAdd)
        {
            onShowCtrlInfoItem += action;
        }
        else
        {
            onShowCtrlInfoItem -= action;
        }
    }


    /// <summary>
    /// Needs a player marble: sets the glove look and aim line from the current marble, moves the
    /// UI to the marble's position, applies the first rotation and force, then notifies listeners.
    /// </summary>
    public void ShowCtrlInfoItem(Vector3 rotation, float disRate,float forceRate, float forceValue, Vector2 originPos)
    {
        ctrlInfoItem.ShowCtrlReady(SingletonInstance<BooksModel>.GetInstance().CurrEffectGlove.id);
        ctrlInfoItem.SetAimLine(SingletonInstance<JumpPlayModel>.GetInstance().PlayerMarble.unitInfo.componentMarbleMove.MarbleAimLine, SingletonInstance<JumpPlayModel>.GetInstance().PlayerMarble.unitInfo.staticData.marbleQuality);

        ctrlInfoItem.transform.localPosition = SingletonInstance<JumpPlayModel>.GetInstance().PlayerMarble.unitInfo.componentTransform.CurrPos;
        ChangeCtrlInfoItem(rotation,disRate, forceRate,forceValue,originPos);

        onShowCtrlInfoItem?.Invoke(originPos);
        // false here and true in HideCtrlInfoItem tell listeners the aim state started or ended.
        onCtrlStateChange?.Invoke(false);
    }

    System.Action<Vector2, float,float> onChangeCtrlInfoItem;
    /*
     * 修改小球发射界面UI
     * rotation 箭头旋转的方向
     * forceRate 力度所占的百分比
     * forceValue   当前力度值
     * currPos   当前鼠标位置,当前的拖拽动作会发生
     * 
     */
    public void SetOnChangeCtrlInfoItem(System.Action<Vector2, float,float> action, bool isAdd)
    {
        if (action == null)
        {
            return;
        }
        if (isAdd)
        {
            onChangeCtrlInfoItem += action;
        }
        else
        {
            onChangeCtrlInfoItem -= action;
        }
    }
    /// <summary>
    /// Rotates the arrow, shows the force value and fills the bar with force / maxShotVelocity.
    /// Example: force 7.5 and maxShotVelocity 30 → 0.25 fill.
    /// </summary>
    public void ChangeCtrlInfoItem(Vector3 dir, float disRate,float forceRate, float force, Vector2 currPos)
    {
        ctrlInfoItem.ChangeRotate(dir);
        // Fill is not clamped; a force above maxShotVelocity gives a value above 1.
        float fill = force / SingletonInstance<AppCenter>.GetInstance().config.maxShotVelocity;
        ctrlInfoItem.SetForceText(force);
        ctrlInfoItem.SetForceSprite(fill);

        onChangeCtrlInfoItem?.Invoke(currPos,disRate,forceRate);
    }

    //隐藏弹珠发射UI界面
    System.Action<bool> onHideCtrlInfoItem;
    public void SetOnHideCtrlInfoItem(System.Action<bool> action, bool isAdd)
    {
        if (action == null)
        {
            return;
        }
        if (isAdd)
        {
            onHideCtrlInfoItem += action;
        }
        else
        {
            onHideCtrlInfoItem -= action;
        }
    }
    /// <summary>
    /// Either plays the shot state or just hides the aim UI, then reports which to listeners and
    /// ends the aim state.
    /// </summary>
    public void HideCtrlInfoItem(bool isShot)
    {
        if (isShot)
        {
            ctrlInfoItem.ShowCtrlShot();
        }
        else
        {
            ctrlInfoItem.HideCtrl();
        }

        onHideCtrlInfoItem?.Invoke(isShot);
        onCtrlStateChange?.Invoke(true);
    }
    #endregion
}
