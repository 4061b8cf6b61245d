/*
 * Defines CFG_Event, the circle, jump and wall little-game level records, the shared
 * CFG_LittleGameSetting, and CFG_MainLine for main line levels. The three little-game level types
 * repeat needAd, Levels, reward, targetDesc2 and fightRequire but share no base beyond
 * ConfigDataBase, so a change to one of those fields has to be repeated in each type. CFG_MainLine
 * holds a CFG_NPC record directly, while its other values are plain integers, strings or integer
 * lists.
 */
using System.Collections.Generic;
using SuperConfig;

[System.Serializable]
public sealed class CFG_Event:ConfigDataBase<CFG_Event>
{
    private CFG_Event(int id,string key):base(id,key) => Init(this);
    private CFG_Event():base(0,null){}
    [Assignment]
    public int eventType { get; private set; }
    [Assignment]
    public string eventDesc { get; private set; }
    /// <summary>
    /// para1 is a single integer here, whereas CFG_Task.para1 is a list and CFG_AIArea.para1 a
    /// Vector2.
    /// </summary>
    [Assignment]
    public int para1 { get; private set; }
}
[System.Serializable]
public sealed class CFG_LittleGameCircle:ConfigDataBase<CFG_LittleGameCircle>
{
    private CFG_LittleGameCircle(int id,string key):base(id,key) => Init(this);
    private CFG_LittleGameCircle():base(0,null){}
    /// <summary>
    /// needAd is one of the few bool fields; the circle, jump and wall types each declare their own
    /// copy.
    /// </summary>
    [Assignment]
    public bool needAd { get; private set; }
    [Assignment]
    public List<int>  Levels { get; private set; }
    [Assignment]
    public int reward { get; private set; }
    [Assignment]
    public string targetDesc2 { get; private set; }  
    [Assignment]
    public List<int>  fightRequire { get; private set; }
    /// <summary>
    /// Marbles, MarblesLevel and Weight are independent lists with no length check here; code
    /// reading one index across them must confirm every list is long enough.
    /// </summary>
    [Assignment]
    public List<int> Marbles { get; private set; }
    [Assignment]
    public List<int> MarblesLevel { get; private set; }
    [Assignment]
    public List<int> Weight { get; private set; }
    [Assignment]
    public int coreArea { get; private set; }
    [Assignment]
    public int maxCtrlHp { get; private set; }
    /// <summary>
    /// playerMarbleCount and otherMarbleCount are plain integers and are not checked against the
    /// length of Marbles.
    /// </summary>
    [Assignment]
    public int playerMarbleCount { get; private set; }
    [Assignment]
    public int otherMarbleCount { get; private set; }
}
[System.Serializable]
public sealed class CFG_LittleGameSetting:ConfigDataBase<CFG_LittleGameSetting>
{
    private CFG_LittleGameSetting(int id,string key):base(id,key) => Init(this);
    private CFG_LittleGameSetting():base(0,null){}
    [Assignment]
    public string name { get; private set; }
    /// <summary>
    /// freeTimes and ADTimes are separate counts; this record neither adds them together nor limits
    /// either one.
    /// </summary>
    [Assignment]
    public int freeTimes { get; private set; }
    [Assignment]
    public int ADTimes { get; private set; }
    [Assignment]
    public int reliveMarbleCount { get; private set; }   
    [Assignment]
    public string video { get; private set; }
    [Assignment]
    public string renderImg { get; private set; } 		
    [Assignment]
    public List<int> sprite { get; private set; }
    [Assignment]
    public string icon { get; private set; }
    [Assignment]
    public string desc { get; private set; }
    /// <summary>
    /// MaxLevels is a plain integer, and nothing here ties it to the Levels lists of the
    /// little-game level types.
    /// </summary>
    [Assignment]
    public int MaxLevels { get; private set; }
}
[System.Serializable]
public sealed class CFG_LittleGameJump:ConfigDataBase<CFG_LittleGameJump>
{
    private CFG_LittleGameJump(int id,string key):base(id,key) => Init(this);
    private CFG_LittleGameJump():base(0,null){}
    [Assignment]
    public bool needAd { get; private set; }
    [Assignment]
    public List<int> Levels { get; private set; }
    [Assignment]
    public int reward { get; private set; }
    /// <summary>
    /// target1 and target2 are plain integers, while the circle type has no target field and the
    /// wall type has a single target.
    /// </summary>
    [Assignment]
    public int target1 { get; private set; }
    [Assignment]
    public int target2 { get; private set; }
    [Assignment]
    public string targetDesc2 { get; private set; }
    [Assignment]
    public List<int>  fightRequire { get; private set; }
    [Assignment]
    public List<int> Marbles { get; private set; }
    [Assignment]
    public List<int> MarblesLevel { get; private set; }
    [Assignment]
    public List<int> Weight { get; private set; }
    /// <summary>
    /// delIndex sits beside Marbles, MarblesLevel and Weight, but nothing here bounds its values by
    /// those lists' lengths.
    /// </summary>
    [Assignment]
    public List<int> delIndex { get; private set; }

    [Assignment]
    public int bgMap { get; private set; }
    [Assignment]
    public int safeMap { get; private set; }
    /// <summary>
    /// safeMap is one integer while safeMapData and SafeScale are lists; this class does not link
    /// their lengths.
    /// </summary>
    [Assignment]
    public List<int> safeMapData { get; private set; }

    [Assignment]
    public List<float> SafeScale { get; private set; }
    [Assignment]
    public List<int> obstacles { get; private set; }

    /// <summary>
    /// obstacles is an integer list and ObstacleScale a float list, with no length relation
    /// enforced here.
    /// </summary>
    [Assignment]
    public List<float> ObstacleScale { get; private set; }
    [Assignment]
    public int exitMap { get; private set; }
}
[System.Serializable]
public sealed class CFG_LittleGameWall:ConfigDataBase<CFG_LittleGameWall>
{
    private CFG_LittleGameWall(int id,string key):base(id,key) => Init(this);
    private CFG_LittleGameWall():base(0,null){} 
    [Assignment]
    public bool needAd { get; private set; }
    [Assignment]
    public List<int> Levels { get; private set; }
    [Assignment]
    public int reward{ get; private set; }                
    [Assignment]
    public int target { get; private set; }        
    [Assignment]
    public string targetDesc2 { get; private set; }

	///弹珠数量/玩家的数量
	[Assignment]
	public int playerMarbleCount { get; private set; }

	///潜在参战需求列表/玩家的弹珠id(打的过谁)
	[Assignment]
	public List<int> fightRequire { get; private set; }

    ///面积，面积对应的值
    [Assignment]
    public List<int> pointArea { get; private set; }
    /// <summary>
    /// pointArea and pointAreaValue are separate lists, so a lookup pairing them by index has to
    /// check both lengths.
    /// </summary>
    [Assignment]
    public List<int> pointAreaValue { get; private set; }
}

[System.Serializable]
public sealed class CFG_MainLine:ConfigDataBase<CFG_MainLine>
{
    private CFG_MainLine(int id,string key):base(id,key) => Init(this);
    private CFG_MainLine():base(0,null){}
    [Assignment]
    public int  level { get; private set; }
    [Assignment]
    public int  levelGoalType { get; private set; }
    [Assignment]
    public int  LevelStep { get; private set; }
    /// <summary>
    /// marbleCount1 and marbleCount2 are separate integers, and Marbles below is not checked
    /// against either.
    /// </summary>
    [Assignment]
    public int  marbleCount1 { get; private set; }
    [Assignment]
    public int  marbleCount2 { get; private set; }
    [Assignment]
    public int  levelGoalPara { get; private set; }
    [Assignment]
    public string  targetDesc1 { get; private set; }
    [Assignment]
    public string  targetDesc2 { get; private set; }
    [Assignment]
    public int firstPlayer { get; private set; }
    /// <summary>
    /// NPC holds a CFG_NPC record itself, while NPCHand, NPCAddition2 and NPCAddition3 further down
    /// are plain integers.
    /// </summary>
    [Assignment]
    public CFG_NPC NPC { get; private set; }
    [Assignment]
    public List<int> Marbles { get; private set; }
    [Assignment]
    public List<int> MarblesLevel { get; private set; }
    [Assignment]
    public List<int> Weight { get; private set; }
    [Assignment]
    public int levelReward { get; private set; }
    /// <summary>
    /// rewardUnitRound, rewardUnitCount and rewardUnitLib are three independent lists; code walking
    /// them together needs to guard each index.
    /// </summary>
    [Assignment]
    public List<int>  rewardUnitRound { get; private set; }
    [Assignment]
    public List<int>  rewardUnitCount { get; private set; }
    [Assignment]
    public List<int>  rewardUnitLib { get; private set; }
    [Assignment]
    public int NPCHand { get; private set; }
    [Assignment]
    public int NPCAddition2 { get; private set; }
    [Assignment]
    public int NPCAddition3 { get; private set; }
}
