/*
 * Singleton model for the level editor that turns the units placed in the editor scene into saved
 * level data and edits that unit set. The three Get*LevelData methods first order
 * componentLevelUnit's controller dictionary. They then walk it, appending each unit's static id
 * and 2D transform to parallel lists on a new ScriptableObject, one list pair per unit type.
 * SetLevelData instead fills the public LevelEditor* lists with full 3D transforms. RemoveGameUnit
 * and AddPlayerMarble change the unit and marble data those methods read. InitData adds one
 * PVEPlayAI per side on top of the base setup, and two private helpers format units as text
 * blocks.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// 关卡编辑模型
/// </summary>
public class LevelEditorModel : GamePlayModelBase
{
    /// <summary>
    /// Created lazily by GetInstance; the constructor is public, so further instances can still be
    /// made with new and would not be this shared one.
    /// </summary>
    private static LevelEditorModel instance;

	/// <summary>
	/// Double-checked locking: the outer null test skips the lock once the instance exists, and the
	/// inner test stops two threads that both saw null from each creating one. The new modifier
	/// hides the inherited GetInstance, so a call written against GamePlayModelBase binds to the
	/// base version, not this one.
	/// </summary>
	public static new LevelEditorModel GetInstance(){
		if (instance == null) {
            lock (lockObj) {
                if (instance == null) { 
                instance = new LevelEditorModel();    
                }
            }
		}
		return instance;
	}

    public LevelEditorModel() { }

    /// <summary>
    /// Static field initializers run before any static member is first used, so this lock object
    /// already exists when GetInstance first locks on it, even though it is declared below.
    /// </summary>
    private static System.Object lockObj = new System.Object();

    public override void InitData(List<GamePlay_PlayerInfo> player)
    {
        // The base setup runs first so the AIs below are built from SelfPlayer and OtherPlayer as
        // base initialization leaves them.
        base.InitData(player);
        // The two AIs receive the same pair of players in opposite order, one AI per side.
        enemyAI = new PVEPlayAI(OtherPlayer, SelfPlayer);
        selfAI = new PVEPlayAI(SelfPlayer, OtherPlayer);
    }

	public override void ClearData()
	{
		base.ClearData();
        
	}

    /// <summary>
    /// 获取无界关卡数据
    /// </summary>
    public LevelSceneData_Normal GetNormalLevelData(int levelId)
    {
        // ScriptableObjects are made through CreateInstance rather than new; the result lives only
        // in memory until a caller saves it.
        LevelSceneData_Normal levelData = ScriptableObject.CreateInstance<LevelSceneData_Normal>();
        levelData.levelId = levelId;

        // 排序组件内的单位
        componentLevelUnit.OrderDic();
            
        // The loop follows the order OrderDic just set, so every output list comes out in that
        // order. A unit whose type has no case below is skipped with no log.
        foreach(var kv in componentLevelUnit.TotalGameUnitCtrl){
            // For each unit the id list and its matching Tran list grow together, so decorate[i]
            // and decorateTran[i] describe the same unit; keep each pair of Add calls together
            // when editing a case.
            GameUnitType dataType = kv.Value.unitInfo.unitType;
            switch(dataType){
                case GameUnitType.Decorate:
                    levelData.decorate.Add(kv.Value.unitInfo.staticId);
                    // Only the 2D part of the transform is kept. Example: localPosition (1.5, -2,
                    // 0.3), localEulerAngles (0, 0, 90) and localScale (2, 3, 1) give positionX
                    // 1.5, positionY -2, eulerZ 90, scaleX 2, scaleY 3; z position, z scale and
                    // the x/y rotation are dropped.
                    LevelSceneData_Base.LevelTransform UnitTransform = new LevelSceneData_Base.LevelTransform();
                    UnitTransform.positionX = kv.Value.transform.localPosition.x;
                    UnitTransform.positionY = kv.Value.transform.localPosition.y;
                    // localEulerAngles reports angles in the 0 to 360 range, so a unit rotated by
                    // -90 degrees is saved as 270.
                    UnitTransform.eulerZ = kv.Value.transform.localEulerAngles.z;
                    UnitTransform.scaleX = kv.Value.transform.localScale.x;
                    UnitTransform.scaleY = kv.Value.transform.localScale.y;
                    levelData.decorateTran.Add(UnitTransform);
                    break;
                case GameUnitType.MapPart:
                    levelData.mapPart.Add(kv.Value.unitInfo.staticId);
                    UnitTransform = new LevelSceneData_Base.LevelTransform();
                    UnitTransform.positionX = kv.Value.transform.localPosition.x;
                    UnitTransform.positionY = kv.Value.transform.localPosition.y;
                    UnitTransform.eulerZ = kv.Value.transform.localEulerAngles.z;
                    UnitTransform.scaleX = kv.Value.transform.localScale.x;
                    UnitTransform.scaleY = kv.Value.transform.localScale.y;
                    levelData.mapPartTran.Add(UnitTransform);
                    break;
                case GameUnitType.Obstacle:
                    levelData.obstacle.Add(kv.Value.unitInfo.staticId);
                    UnitTransform = new LevelSceneData_Base.LevelTransform();
                    UnitTransform.positionX = kv.Value.transform.localPosition.x;
                    UnitTransform.positionY = kv.Value.transform.localPosition.y;
                    UnitTransform.eulerZ = kv.Value.transform.localEulerAngles.z;
                    UnitTransform.scaleX = kv.Value.transform.localScale.x;
                    UnitTransform.scaleY = kv.Value.transform.localScale.y;
                    levelData.obstacleTran.Add(UnitTransform);
                    break;
                case GameUnitType.Prop:
                    levelData.prop.Add(kv.Value.unitInfo.staticId);
                    UnitTransform = new LevelSceneData_Base.LevelTransform();
                    UnitTransform.positionX = kv.Value.transform.localPosition.x;
                    UnitTransform.positionY = kv.Value.transform.localPosition.y;
                    UnitTransform.eulerZ = kv.Value.transform.localEulerAngles.z;
                    UnitTransform.scaleX = kv.Value.transform.localScale.x;
                    UnitTransform.scaleY = kv.Value.transform.localScale.y;
                    levelData.propTran.Add(UnitTransform);
                    break;
                case GameUnitType.RewardUnit:
                    levelData.rewardUnit.Add(kv.Value.unitInfo.staticId);
                    UnitTransform = new LevelSceneData_Base.LevelTransform();
                    UnitTransform.positionX = kv.Value.transform.localPosition.x;
                    UnitTransform.positionY = kv.Value.transform.localPosition.y;
                    UnitTransform.eulerZ = kv.Value.transform.localEulerAngles.z;
                    UnitTransform.scaleX = kv.Value.transform.localScale.x;
                    UnitTransform.scaleY = kv.Value.transform.localScale.y;
                    levelData.rewardUnitTran.Add(UnitTransform);
                    break;
                // Only this builder writes AIArea units; the circle and wall builders have no
                // AIArea case, so such units are left out of those assets.
                case GameUnitType.AIArea:
                    levelData.aiArea.Add(kv.Value.unitInfo.staticId);
                    UnitTransform = new LevelSceneData_Base.LevelTransform();
                    UnitTransform.positionX = kv.Value.transform.localPosition.x;
                    UnitTransform.positionY = kv.Value.transform.localPosition.y;
                    UnitTransform.eulerZ = kv.Value.transform.localEulerAngles.z;
                    UnitTransform.scaleX = kv.Value.transform.localScale.x;
                    UnitTransform.scaleY = kv.Value.transform.localScale.y;
                    levelData.aiAreaTran.Add(UnitTransform);
                    break;
                case GameUnitType.PlayerMarble:
                    // The as cast relies on each PlayerMarble unit's controller being a
                    // PlayerMarbleCtrl. GetPlayerIndex turns the owner's PlayerId into the index
                    // that picks the target list.
                    int playerIndex = GetPlayerIndex((kv.Value as PlayerMarbleCtrl).unitInfo.ownerPlayer.PlayerId);
                    // Index 0 goes to marbleTran01 and index 1 to marbleTran02; marbles store only
                    // transforms, with no staticId list beside them.
                    if(playerIndex == 0)
                    {
                        LevelSceneData_Base.LevelTransform marbleTransform = new LevelSceneData_Base.LevelTransform();
                        marbleTransform.positionX = kv.Value.transform.localPosition.x;
                        marbleTransform.positionY = kv.Value.transform.localPosition.y;
                        marbleTransform.eulerZ = kv.Value.transform.localEulerAngles.z;
                        marbleTransform.scaleX = kv.Value.transform.localScale.x;
                        marbleTransform.scaleY = kv.Value.transform.localScale.y;
                        levelData.marbleTran01.Add(marbleTransform);
                    }
                    else if(playerIndex == 1)
                    {
                        LevelSceneData_Base.LevelTransform marbleTransform = new LevelSceneData_Base.LevelTransform();
                        marbleTransform.positionX = kv.Value.transform.localPosition.x;
                        marbleTransform.positionY = kv.Value.transform.localPosition.y;
                        marbleTransform.eulerZ = kv.Value.transform.localEulerAngles.z;
                        marbleTransform.scaleX = kv.Value.transform.localScale.x;
                        marbleTransform.scaleY = kv.Value.transform.localScale.y;
                        levelData.marbleTran02.Add(marbleTransform);
                    }
                    else
                    {
                        // Any other index is logged and that marble is left out of the data; the
                        // loop carries on with the next unit.
                        CustomDebug.LogError("未识别的玩家编号 ： " + playerIndex);
                    }
                    break;
            }
        }

        return levelData;
    }

    /// <summary>
    /// 获取圆形关卡数据
    /// </summary>
    public LevelSceneData_Circle GetCircleLevelData(int levelId)
    {
        // Same ordered walk and parallel-list layout as GetNormalLevelData, but building a
        // LevelSceneData_Circle and with no AIArea case.
        LevelSceneData_Circle levelData = ScriptableObject.CreateInstance<LevelSceneData_Circle>();
        levelData.levelId = levelId;

        // 排序组件内的单位
        componentLevelUnit.OrderDic();
        int marblePlayer01Num = 0;

        // Output order again follows the order set by OrderDic above, so saving the same scene
        // twice gives lists in the same order.
        foreach(var kv in componentLevelUnit.TotalGameUnitCtrl){
            GameUnitType dataType = kv.Value.unitInfo.unitType;
            switch(dataType){
                case GameUnitType.Decorate:
                    levelData.decorate.Add(kv.Value.unitInfo.staticId);
                    LevelSceneData_Base.LevelTransform UnitTransform = new LevelSceneData_Base.LevelTransform();
                    UnitTransform.positionX = kv.Value.transform.localPosition.x;
                    UnitTransform.positionY = kv.Value.transform.localPosition.y;
                    UnitTransform.eulerZ = kv.Value.transform.localEulerAngles.z;
                    UnitTransform.scaleX = kv.Value.transform.localScale.x;
                    UnitTransform.scaleY = kv.Value.transform.localScale.y;
                    levelData.decorateTran.Add(UnitTransform);
                    break;
                case GameUnitType.MapPart:
                    levelData.mapPart.Add(kv.Value.unitInfo.staticId);
                    UnitTransform = new LevelSceneData_Base.LevelTransform();
                    UnitTransform.positionX = kv.Value.transform.localPosition.x;
                    UnitTransform.positionY = kv.Value.transform.localPosition.y;
                    UnitTransform.eulerZ = kv.Value.transform.localEulerAngles.z;
                    UnitTransform.scaleX = kv.Value.transform.localScale.x;
                    UnitTransform.scaleY = kv.Value.transform.localScale.y;
                    levelData.mapPartTran.Add(UnitTransform);
                    break;
                case GameUnitType.Obstacle:
                    levelData.obstacle.Add(kv.Value.unitInfo.staticId);
                    UnitTransform = new LevelSceneData_Base.LevelTransform();
                    UnitTransform.positionX = kv.Value.transform.localPosition.x;
                    UnitTransform.positionY = kv.Value.transform.localPosition.y;
                    UnitTransform.eulerZ = kv.Value.transform.localEulerAngles.z;
                    UnitTransform.scaleX = kv.Value.transform.localScale.x;
                    UnitTransform.scaleY = kv.Value.transform.localScale.y;
                    levelData.obstacleTran.Add(UnitTransform);
                    break;
                case GameUnitType.Prop:
                    levelData.prop.Add(kv.Value.unitInfo.staticId);
                    UnitTransform = new LevelSceneData_Base.LevelTransform();
                    UnitTransform.positionX = kv.Value.transform.localPosition.x;
                    UnitTransform.positionY = kv.Value.transform.localPosition.y;
                    UnitTransform.eulerZ = kv.Value.transform.localEulerAngles.z;
                    UnitTransform.scaleX = kv.Value.transform.localScale.x;
                    UnitTransform.scaleY = kv.Value.transform.localScale.y;
                    levelData.propTran.Add(UnitTransform);
                    break;
                case GameUnitType.RewardUnit:
                    levelData.rewardUnit.Add(kv.Value.unitInfo.staticId);
                    UnitTransform = new LevelSceneData_Base.LevelTransform();
                    UnitTransform.positionX = kv.Value.transform.localPosition.x;
                    UnitTransform.positionY = kv.Value.transform.localPosition.y;
                    UnitTransform.eulerZ = kv.Value.transform.localEulerAngles.z;
                    UnitTransform.scaleX = kv.Value.transform.localScale.x;
                    UnitTransform.scaleY = kv.Value.transform.localScale.y;
                    levelData.rewardUnitTran.Add(UnitTransform);
                    break;
                // Marble split matches the other builders: index 0 to marbleTran01, index 1 to
                // marbleTran02, anything else logged and skipped.
                case GameUnitType.PlayerMarble:
                    int playerIndex = GetPlayerIndex((kv.Value as PlayerMarbleCtrl).unitInfo.ownerPlayer.PlayerId);
                    if(playerIndex == 0)
                    {
                        marblePlayer01Num++;
                        LevelSceneData_Base.LevelTransform marbleTransform = new LevelSceneData_Base.LevelTransform();
                        marbleTransform.positionX = kv.Value.transform.localPosition.x;
                        marbleTransform.positionY = kv.Value.transform.localPosition.y;
                        marbleTransform.eulerZ = kv.Value.transform.localEulerAngles.z;
                        marbleTransform.scaleX = kv.Value.transform.localScale.x;
                        marbleTransform.scaleY = kv.Value.transform.localScale.y;
                        levelData.marbleTran01.Add(marbleTransform);
                    }
                    else if(playerIndex == 1)
                    {
                        LevelSceneData_Base.LevelTransform marbleTransform = new LevelSceneData_Base.LevelTransform();
                        marbleTransform.positionX = kv.Value.transform.localPosition.x;
                        marbleTransform.positionY = kv.Value.transform.localPosition.y;
                        marbleTransform.eulerZ = kv.Value.transform.localEulerAngles.z;
                        marbleTransform.scaleX = kv.Value.transform.localScale.x;
                        marbleTransform.scaleY = kv.Value.transform.localScale.y;
                        levelData.marbleTran02.Add(marbleTransform);
                    }
                    else
                    {
                        CustomDebug.LogError("未识别的玩家编号 ： " + playerIndex);
                    }
                    break;
            }
        }

        return levelData;
    }

    /// <summary>
    /// 获取墙壁形关卡数据
    /// </summary>
    public LevelSceneData_Wall GetWallLevelData(int levelId)
    {
        // Wall levels share the circle walk, including the missing AIArea case, but keep only
        // player one's marbles.
        LevelSceneData_Wall levelData = ScriptableObject.CreateInstance<LevelSceneData_Wall>();
        levelData.levelId = levelId;

        // 排序组件内的单位
        componentLevelUnit.OrderDic();
        int marblePlayer01Num = 0;

        foreach(var kv in componentLevelUnit.TotalGameUnitCtrl){
            GameUnitType dataType = kv.Value.unitInfo.unitType;
            switch(dataType){
                case GameUnitType.Decorate:
                    levelData.decorate.Add(kv.Value.unitInfo.staticId);
                    LevelSceneData_Base.LevelTransform UnitTransform = new LevelSceneData_Base.LevelTransform();
                    UnitTransform.positionX = kv.Value.transform.localPosition.x;
                    UnitTransform.positionY = kv.Value.transform.localPosition.y;
                    UnitTransform.eulerZ = kv.Value.transform.localEulerAngles.z;
                    UnitTransform.scaleX = kv.Value.transform.localScale.x;
                    UnitTransform.scaleY = kv.Value.transform.localScale.y;
                    levelData.decorateTran.Add(UnitTransform);
                    break;
                case GameUnitType.MapPart:
                    levelData.mapPart.Add(kv.Value.unitInfo.staticId);
                    UnitTransform = new LevelSceneData_Base.LevelTransform();
                    UnitTransform.positionX = kv.Value.transform.localPosition.x;
                    UnitTransform.positionY = kv.Value.transform.localPosition.y;
                    UnitTransform.eulerZ = kv.Value.transform.localEulerAngles.z;
                    UnitTransform.scaleX = kv.Value.transform.localScale.x;
                    UnitTransform.scaleY = kv.Value.transform.localScale.y;
                    levelData.mapPartTran.Add(UnitTransform);
                    break;
                case GameUnitType.Obstacle:
                    levelData.obstacle.Add(kv.Value.unitInfo.staticId);
                    UnitTransform = new LevelSceneData_Base.LevelTransform();
                    UnitTransform.positionX = kv.Value.transform.localPosition.x;
                    UnitTransform.positionY = kv.Value.transform.localPosition.y;
                    UnitTransform.eulerZ = kv.Value.transform.localEulerAngles.z;
                    UnitTransform.scaleX = kv.Value.transform.localScale.x;
                    UnitTransform.scaleY = kv.Value.transform.localScale.y;
                    levelData.obstacleTran.Add(UnitTransform);
                    break;
                case GameUnitType.Prop:
                    levelData.prop.Add(kv.Value.unitInfo.staticId);
                    UnitTransform = new LevelSceneData_Base.LevelTransform();
                    UnitTransform.positionX = kv.Value.transform.localPosition.x;
                    UnitTransform.positionY = kv.Value.transform.localPosition.y;
                    UnitTransform.eulerZ = kv.Value.transform.localEulerAngles.z;
                    UnitTransform.scaleX = kv.Value.transform.localScale.x;
                    UnitTransform.scaleY = kv.Value.transform.localScale.y;
                    levelData.propTran.Add(UnitTransform);
                    break;
                case GameUnitType.RewardUnit:
                    levelData.rewardUnit.Add(kv.Value.unitInfo.staticId);
                    UnitTransform = new LevelSceneData_Base.LevelTransform();
                    UnitTransform.positionX = kv.Value.transform.localPosition.x;
                    UnitTransform.positionY = kv.Value.transform.localPosition.y;
                    UnitTransform.eulerZ = kv.Value.transform.localEulerAngles.z;
                    UnitTransform.scaleX = kv.Value.transform.localScale.x;
                    UnitTransform.scaleY = kv.Value.transform.localScale.y;
                    levelData.rewardUnitTran.Add(UnitTransform);
                    break;
                case GameUnitType.PlayerMarble:
                    int playerIndex = GetPlayerIndex((kv.Value as PlayerMarbleCtrl).unitInfo.ownerPlayer.PlayerId);
                    // Only index 0 marbles are stored; index 1 marbles reach no list, so a wall
                    // asset holds player one's marbles alone and has nothing in marbleTran02.
                    if(playerIndex == 0)
                    {
                        marblePlayer01Num++;
                        LevelSceneData_Base.LevelTransform marbleTransform = new LevelSceneData_Base.LevelTransform();
                        marbleTransform.positionX = kv.Value.transform.localPosition.x;
                        marbleTransform.positionY = kv.Value.transform.localPosition.y;
                        marbleTransform.eulerZ = kv.Value.transform.localEulerAngles.z;
                        marbleTransform.scaleX = kv.Value.transform.localScale.x;
                        marbleTransform.scaleY = kv.Value.transform.localScale.y;
                        levelData.marbleTran01.Add(marbleTransform);
                    }
                    else if(playerIndex == 1)
                    {
                        // do nothing
                    }
                    else
                    {
                        CustomDebug.LogError("未识别的玩家编号 ： " + playerIndex);
                    }
                    break;
            }
        }

        return levelData;
    }


    /// <summary>
    /// 获取组件数据
    /// </summary>
    private List<string> GetGameUnitEditorInfo(List<GameUnitCtrl> ctrls)
    {
        List<string> SAVE_INFO = new List<string>(){
            "id:\n",
            "变换信息:\n"
        };
        string divideId = "|";
        // An empty list leaves entry 1 as just its header and entry 0 as its header plus the
        // closing newline.
        for(int i = 0; i < ctrls.Count; i++)
        {
            SAVE_INFO[0] += ctrls[i].unitInfo.staticId;
            // The separator is placed only between ids, never after the last one.
            if(i < ctrls.Count - 1){
                SAVE_INFO[0] += divideId;
            }

            // Unlike the LevelTransform path, all three axes are written for position, rotation
            // and scale.
            SAVE_INFO[1] += ctrls[i].transform.localPosition.x + "," + ctrls[i].transform.localPosition.y + "," + ctrls[i].transform.localPosition.z + "\t";
            SAVE_INFO[1] += ctrls[i].transform.localEulerAngles.x + "," + ctrls[i].transform.localEulerAngles.y + "," + ctrls[i].transform.localEulerAngles.z + "\t";
            SAVE_INFO[1] += ctrls[i].transform.localScale.x + "," + ctrls[i].transform.localScale.y + "," + ctrls[i].transform.localScale.z + "\n";
        }
        
        // The newline is added after the loop so it ends the single line of ids.
        SAVE_INFO[0] += "\n";
        return SAVE_INFO;
    }

    /// <summary>
    /// 获取弹珠数据
    /// </summary>
    private List<string> GetPlayerMarbleEditorInfo(List<PlayerMarbleCtrl> ctrls)
    {
        // Entry 0 collects player-one marble lines and entry 1 player-two lines, one line per
        // marble, in the triple format of GetGameUnitEditorInfo.
        List<string> SAVE_INFO = new List<string>(){
            "玩家一弹珠变换信息:\n",
            "玩家二弹珠变换信息:\n"
        };
        for(int i = 0; i < ctrls.Count; i++)
        {
            // The index from GetPlayerIndex picks the SAVE_INFO entry directly, so it must be 0 or
            // 1 here; unlike the level-data builders, there is no logging branch for other values.
            int playerIndex = GetPlayerIndex(ctrls[i].unitInfo.ownerPlayer.PlayerId);

            // Here the position triple is followed by a space before the tab, which a reader of
            // this text must allow for.
            SAVE_INFO[playerIndex] += ctrls[i].transform.localPosition.x + "," + ctrls[i].transform.localPosition.y + "," + ctrls[i].transform.localPosition.z + " \t";
            SAVE_INFO[playerIndex] += ctrls[i].transform.localEulerAngles.x + "," + ctrls[i].transform.localEulerAngles.y + "," + ctrls[i].transform.localEulerAngles.z + "\t";
            SAVE_INFO[playerIndex] += ctrls[i].transform.localScale.x + "," + ctrls[i].transform.localScale.y + "," + ctrls[i].transform.localScale.z + "\n";
        }

        return SAVE_INFO;
    }

    /// <summary>
    /// 动态添加弹珠
    /// </summary>
    /// <param name="playerIndex"></param>
    public void AddPlayerMarble(int playerIndex, MarbleInfo marble)
    {
        // Delegates to the player chosen by GetPlayerByIndex; the index is passed on without any
        // range check in this method.
        GetPlayerByIndex(playerIndex).AddMarble(marble);
    }

    /// <summary>
    /// 删除GameUnit
    /// </summary>
    /// <param name="uniqueId"></param>
    public void RemoveGameUnit(int uniqueId)
    {
        // The info is read before anything is removed, because the marble case needs its owner.
        GameUnitInfo unitInfo = componentLevelUnit.GetFromGameUnitInfoDic(uniqueId);

        // An id that is not in the info dictionary is ignored, so a second removal of the same
        // unit returns here.
        if (unitInfo == null)
        {
            return;
        }

        // A marble is also taken off its owner, keeping the player's marbles in step with the unit
        // dictionaries.
        if (unitInfo.unitType == GameUnitType.PlayerMarble)
        {
            (unitInfo as PlayerMarbleInfo).ownerPlayer.RemoveMarble(uniqueId);
        }

        // Both the controller and the info entry for the id are dropped. SetLevelData walks the
        // info keys and reads the controller for each, so dropping only one of them would break
        // that lookup.
        componentLevelUnit.RemoveFromGameUnitCtrlDic(uniqueId);
        componentLevelUnit.RemoveFromGameUnitInfoDic(uniqueId);
    }

    /// <summary>
    /// These lists are filled only by SetLevelData. Each is null until its first call and replaced
    /// with a new list on every call, so a list held from an earlier call does not see later
    /// changes.
    /// </summary>
    public List<LevelEditorGameUnit> LevelEditorDecorate {get; private set;}
    public List<LevelEditorGameUnit> LevelEditorMaps {get; private set;}
    public List<LevelEditorGameUnit> LevelEditorObstacles {get; private set;}
    public List<LevelEditorGameUnit> LevelEditorProps {get; private set;}
    public List<LevelEditorGameUnit> LevelEditorAIArea {get; private set;}
    public List<LevelEditorGameUnit> LevelEditorRewardUnits {get; private set;}
    public List<LevelEditorGameUnit> LevelEditorMarbles01 {get; private set;}
    public List<LevelEditorGameUnit> LevelEditorMarbles02 {get; private set;}
    public void SetLevelData(){
        LevelEditorDecorate = new List<LevelEditorGameUnit>();
        LevelEditorMaps = new List<LevelEditorGameUnit>();
        LevelEditorObstacles = new List<LevelEditorGameUnit>();
        LevelEditorProps = new List<LevelEditorGameUnit>();
        LevelEditorAIArea = new List<LevelEditorGameUnit>();
        LevelEditorRewardUnits = new List<LevelEditorGameUnit>();
        LevelEditorMarbles01 = new List<LevelEditorGameUnit>();
        LevelEditorMarbles02 = new List<LevelEditorGameUnit>();

        // Keys come from the info dictionary, but each unit is read from the controller
        // dictionary, so every info id needs a controller under the same id. No OrderDic call is
        // made here, so order follows the dictionary's own enumeration.
        foreach (int unitUniqueId in componentLevelUnit.TotalGameUnitInfo.Keys)
        {
            GameUnitCtrl unitCtrl = componentLevelUnit.TotalGameUnitCtrl[unitUniqueId];

            switch (unitCtrl.unitInfo.unitType)
            {
                case GameUnitType.Decorate:
                    // Unlike the LevelTransform-based builders, the full Vector3 position,
                    // rotation and scale are kept.
                    LevelEditorDecorate.Add(new LevelEditorGameUnit(
                        unitCtrl.unitInfo.staticId,
                        unitCtrl.transform.localPosition,
                        unitCtrl.transform.localEulerAngles,
                        unitCtrl.transform.localScale
                    ));
                    break;
                case GameUnitType.MapPart:
                    LevelEditorMaps.Add(new LevelEditorGameUnit(
                        unitCtrl.unitInfo.staticId,
                        unitCtrl.transform.localPosition,
                        unitCtrl.transform.localEulerAngles,
                        unitCtrl.transform.localScale
                    ));
                    break;
                case GameUnitType.Obstacle:
                    LevelEditorObstacles.Add(new LevelEditorGameUnit(
                        unitCtrl.unitInfo.staticId,
                        unitCtrl.transform.localPosition,
                        unitCtrl.transform.localEulerAngles,
                        unitCtrl.transform.localScale
                    ));
                    break;
                case GameUnitType.Prop:
                    LevelEditorProps.Add(new LevelEditorGameUnit(
                        unitCtrl.unitInfo.staticId,
                        unitCtrl.transform.localPosition,
                        unitCtrl.transform.localEulerAngles,
                        unitCtrl.transform.localScale
                    ));
                    break;
                case GameUnitType.PlayerMarble:
                    // Marbles are split by comparing the owner with GamePlayCenter's selfId rather
                    // than through GetPlayerIndex. The local player's marbles go to
                    // LevelEditorMarbles01 and those of every other owner go to
                    // LevelEditorMarbles02, with no error case.
                    if ((unitCtrl as PlayerMarbleCtrl).unitInfo.ownerPlayer.PlayerId == SingletonInstance<GamePlayCenter>.GetInstance().selfId)
                    {
                        LevelEditorMarbles01.Add(new LevelEditorGameUnit(
                        unitCtrl.unitInfo.staticId,
                        unitCtrl.transform.localPosition,
                        unitCtrl.transform.localEulerAngles,
                        unitCtrl.transform.localScale
                    ));
                    }
                    else
                    {
                        LevelEditorMarbles02.Add(new LevelEditorGameUnit(
                        unitCtrl.unitInfo.staticId,
                        unitCtrl.transform.localPosition,
                        unitCtrl.transform.localEulerAngles,
                        unitCtrl.transform.localScale
                    ));
                    }
                    break;
                case GameUnitType.AIArea:
                    LevelEditorAIArea.Add(new LevelEditorGameUnit(
                        unitCtrl.unitInfo.staticId,
                        unitCtrl.transform.localPosition,
                        unitCtrl.transform.localEulerAngles,
                        unitCtrl.transform.localScale
                    ));
                    break;
                case GameUnitType.RewardUnit:
                    LevelEditorRewardUnits.Add(new LevelEditorGameUnit(
                        unitCtrl.unitInfo.staticId,
                        unitCtrl.transform.localPosition,
                        unitCtrl.transform.localEulerAngles,
                        unitCtrl.transform.localScale
                    ));
                    break;
                // Types with no case are logged as errors and kept out of all lists.
                default:
                    CustomDebug.LogError("invalid GameUnitType : " + componentLevelUnit.TotalGameUnitInfo[unitUniqueId].unitType);
                    break;
            }
        }
    }
}

/// <summary>
/// 编辑的对象的序列化结构
/// </summary>
public class LevelEditorGameUnit
{
    /// <summary>
    /// Vector3 is a struct, so the fields hold copies that do not follow later changes to the
    /// transform they were read from.
    /// </summary>
    public int staticId;
    public Vector3 pos;
    public Vector3 euler;
    public Vector3 scale;

    public LevelEditorGameUnit(int id, Vector3 pos, Vector3 euler, Vector3 scale)
    {
        this.staticId = id;
        this.pos = pos;
        this.euler = euler;
        this.scale = scale;
    }
}
