/*
 * Collects shared constants and the data objects passed when opening UI windows. Every UIData_
 * window class derives from UIDataBase, and most only hold fields. UIData_Reward and
 * UIData_Reward_Marble also turn config rewards, stored reward records and settlement results into
 * coin, energy, marble and prop amounts.
 */
using System.Collections.Generic;
using SuperConfig;

public class ConstData
{
    /// <summary>
    /// Reference screen size in pixels, in portrait orientation.
    /// </summary>
    public const float SCREEN_WIDTH = 1080;
    public const float SCREEN_HEIGHT = 1920;

    public const int SELF_NPC_ID = 9999;
    public const int SPECIAL_NPC001_ID = 303;
    public const int SPECIAL_NPC002_ID = 501;
    public const int SPECIAL_NPC003_ID = 301;

    /// <summary>
    /// Written as a product, this evaluates to 360 minutes.
    /// </summary>
    public const int DAILY_REFRESH_MIN = 6 * 60;
    public const int LITTLE_GAME_REPLAY_TIMES = 2;
    public const int PLAY_LEVEL_TIMES_EACH_DAY = 3;
    public const int MAX_BIG_REWARD_POINT = 10;
    public const int CONST_TASK_ID_BEGIN = 1000;
    public const int MAIN_TASK_ID_BEGIN = 2000;

    public const int MAX_EXTRA_LEVEL_COUNT = 5;
    public const int MAX_EXTRA_REWARD_LEVEL_COUNT = 2;

    public const int LITTLE_GAME_RANK_MAX = 200;

    public const float MARBLE_SCALE = 0.85f;
    /// <summary>
    /// Twice 0.102, which gives 0.204.
    /// </summary>
    public const float MARBLE_DIAMETER = 0.102f * 2;

    public const string GAME_PLAY_ENVIRONMENT_PREFAB = "GamePlayEnvironment";

    public const float SELF_ROUND_WAIT_TIME = 1;
    public const float OTHER_ROUND_WAIT_TIME = 1;
    public const int MAX_RELIVE_MARBLE_COUNT = 3;
    public const int MAX_REWARD_UNIT_COUNT = 5;
    public const int JUMP_SIDE_ID = 351020;
    public const float MARBLE_BOUNCINESS = 1; //1 = high

    public const int LEVEL_GUIDE_COIN_ITEM = 10101;
    public const int LEVEL_GUIDE_ENERGY_ITEM = 10103;
}

public class UIDataBase
{
    /// <summary>
    /// Inherited by every window data class here except UIData_Reward_Marble.
    /// </summary>
    public bool onlyPreLoad = false;
}
public class UIData_Guide : UIDataBase
{
    public int guideId = 0;
    public GuideType guideType = GuideType.Level;
    public GuideShowType guideShowType = GuideShowType.None;
    public GuideEndType guideEndType = GuideEndType.Touch;
    public UnityEngine.UI.Button highLightBtns = null;
    public UnityEngine.Vector3 highLightBtnDelPos = UnityEngine.Vector3.zero;
    public UnityEngine.GameObject highLightTar = null;
    public UnityEngine.Vector3 highLightTarScale = UnityEngine.Vector3.one;
    public string highLightTarLayer = "UI";
    public System.Action onGuideEnd = null;

    public List<UnityEngine.Vector3> dragPoints = new List<UnityEngine.Vector3>();
    public List<int> npc = new List<int>();
    public List<string> guideTxt = new List<string>();
    public List<UnityEngine.Vector3> guideTxtPos = new List<UnityEngine.Vector3>();

    /// <summary>
    /// The argument named guideType sets guideShowType. The guideType field keeps its Level default
    /// unless it is assigned afterwards.
    /// </summary>
    public UIData_Guide(int id, GuideShowType guideType, GuideEndType guideEndType)
    {
        guideId = id;
        guideShowType = guideType;
        this.guideEndType = guideEndType;
    }
}
public class UIData_GameOver : UIDataBase
{
    public bool isWin = false;
    public GamePlay_MarbleDetail returnMarble = null;
    public List<int> selfWinMarbles = new List<int>();
    public List<int> otherWinMarbles = new List<int>();
}
public class UIData_WarnPage : UIDataBase
{
    public int type = 0;
    public string title = "";
    public string content = "";
    public string btn01Text = "";
    public string btn02Text = "";
    public System.Action btn01Action = null;
    public System.Action btn02Action = null;

    /// <summary>
    /// Button captions default to cancel and confirm labels. The two-argument constructor below
    /// sets the same captions with no actions.
    /// </summary>
    public UIData_WarnPage(string title, string content, System.Action btn01Action, System.Action btn02Action, string btn01Text = "取消", string btn02Text = "确认")
    {
        this.title = title;
        this.content = content;
        this.btn01Action = btn01Action;
        this.btn02Action = btn02Action;
        this.btn01Text = btn01Text;
        this.btn02Text = btn02Text;
    }
    public UIData_WarnPage(string title, string content)
    {
        this.title = title;
        this.content = content;
        this.btn01Action = null;
        this.btn02Action = null;
        this.btn01Text = "取消";
        this.btn02Text = "确认";
    }
}

public class UIData_Reward : UIDataBase
{
    public int coin = 0;
    public int energy = 0;
    public List<int> marbles = new List<int>();
    public List<int> props = new List<int>();
    public bool canDouble = false;
    public DoubleRewardType doubleFrom = DoubleRewardType.None;
    public System.Action onClose = null;

    public List<int> intArrayPara = new List<int>();

    public UIData_Reward() { }
    /// <summary>
    /// Coin and energy are copied from the config. The lists are taken by reference, so changes to
    /// props or marbles here act on the config entry's own lists. A one-element marble list whose
    /// id is not in the marble config is emptied; longer lists are not filtered.
    /// </summary>
    public UIData_Reward(CFG_Reward rewardData)
    {
        coin = rewardData.coin;
        energy = rewardData.energy;
        if (rewardData.props != null)
        {
            props = rewardData.props;
        }
        if (rewardData.marbles != null)
        {
            marbles = rewardData.marbles;
        }
        if (marbles.Count == 1 && !ConfigDataBase<CFG_Marble>.Contains(marbles[0]))
        {
            marbles.Clear();
        }
    }
    /// <summary>
    /// Coin and energy are multiplied, so 50 coins with multi 2 gives 100. Props are kept
    /// unmultiplied and by reference, and marbles come from MathTool.MultiList. The one-element
    /// check matches the constructor above.
    /// </summary>
    public UIData_Reward(CFG_Reward rewardData, int multi)
    {
        coin = rewardData.coin * multi;
        energy = rewardData.energy * multi;
        if (rewardData.props != null)
        {
            props = rewardData.props;
        }
        if (rewardData.marbles != null)
        {
            marbles = MathTool.MultiList(rewardData.marbles, multi);
        }
        if (marbles.Count == 1 && !ConfigDataBase<CFG_Marble>.Contains(marbles[0]))
        {
            marbles.Clear();
        }
    }

    public UIData_Reward(PlayerData_SingleReward rewardData)
    {
        // A null record leaves every amount at zero and every list empty.
        if (rewardData == null) { return; }

        // para1 is the amount for coin and energy, but the id for marble and prop, where para2 is
        // the count. For example, Marble with para1 12 and para2 3 gives marbles [12, 12, 12].
        // Other types leave everything empty.
        switch (rewardData.type)
        {
            case RewardItemType.Coin:
                coin = rewardData.para1;
                return;
            case RewardItemType.Energy:
                energy = rewardData.para1;
                return;
            case RewardItemType.Marble:
                for (int i = 0; i < rewardData.para2; i++)
                {
                    marbles.Add(rewardData.para1);
                }
                return;
            case RewardItemType.Prop:
                for (int i = 0; i < rewardData.para2; i++)
                {
                    props.Add(rewardData.para1);
                }
                return;
        }
    }
    public UIData_Reward(List<PlayerData_SingleReward> rewardData)
    {
        // Applies the same mapping summed over the list and skips null entries, so coin records of
        // 10 and 5 give coin 15.
        for (int i = 0; i < rewardData.Count; i++)
        {
            if (rewardData[i] != null)
            {
                switch (rewardData[i].type)
                {
                    case RewardItemType.Coin:
                        coin += rewardData[i].para1;
                        break;
                    case RewardItemType.Energy:
                        energy += rewardData[i].para1;
                        break;
                    case RewardItemType.Marble:
                        for (int j = 0; j < rewardData[i].para2; j++)
                        {
                            marbles.Add(rewardData[i].para1);
                        }
                        break;
                    case RewardItemType.Prop:
                        for (int j = 0; j < rewardData[i].para2; j++)
                        {
                            props.Add(rewardData[i].para1);
                        }
                        break;
                }
            }
        }
    }
    /// <summary>
    /// Multiplies the settlement totals; props stay empty.
    /// </summary>
    public UIData_Reward(GameSettle_GetResource resource, int multi)
    {
        coin = resource.TotalCoin * multi;
        energy = resource.TotalEnergy * multi;
        marbles.AddRange(MathTool.MultiList(resource.TotalMarble, multi));
    }
}
/// <summary>
/// Holds one marble id with its count, for showing rewards grouped by id.
/// </summary>
public class UIData_Reward_Marble
{
    public int id;
    public int count;

    public UIData_Reward_Marble(int id)
    {
        this.id = id;
        this.count = 1;
    }

    /// <summary>
    /// Collapses a marble id list into id and count pairs in first-seen order, skipping ids not in
    /// the marble config. For example, [4, 4, 9] gives (4, 2) then (9, 1).
    /// </summary>
    public static List<UIData_Reward_Marble> MakeData(List<int> marbles)
    {
        var data = new List<UIData_Reward_Marble>();
        for (int i = 0; i < marbles.Count; i++)
        {
            if (ConfigDataBase<CFG_Marble>.Contains(marbles[i]))
            {
                var single = GetDataById(marbles[i], data);
                if (single == null)
                {
                    // A new pair starts at count 1 through the constructor.
                    single = new UIData_Reward_Marble(marbles[i]);
                    data.Add(single);
                }
                else
                {
                    single.count++;
                }
            }
        }
        return data;
    }

    /// <summary>
    /// Linear search that returns null when the id is absent.
    /// </summary>
    public static UIData_Reward_Marble GetDataById(int id, List<UIData_Reward_Marble> from)
    {
        for (int i = 0; i < from.Count; i++)
        {
            if (id == from[i].id)
            {
                return from[i];
            }
        }
        return null;
    }

}

public class UIData_Story : UIDataBase
{
    public int storyId;
    public System.Action onComplete;
}

public class UIData_NPCTell : UIDataBase
{
    public List<int> npc = new List<int>();
    public List<string> contents = new List<string>();
    public System.Action onComplete = null;
}

public class UIData_Notice : UIDataBase
{
    public string content;

    public UIData_Notice(string str)
    {
        this.content = str;
    }
}

public class UIData_AD : UIDataBase
{
    public string content;
    public WatchAdType type;
    public int npc;
    public System.Action onClose;
    public System.Action onWatch;
    public List<int> intArrayPara = new List<int>();
}

public class UIData_PrepareGame : UIDataBase
{
    public System.Action onClose;
}


public class UIData_Loading : UIDataBase
{
    public string bg;
}


public class UIData_FakeAd : UIDataBase
{
    /// <summary>
    /// AdCtrl.WatchAd sets this to 3.
    /// </summary>
    public float adTime = 0;
}

public class UIData_JumpGameOver : UIDataBase
{
    public GamePlayType playType;
    public int zoneId;
    public int regionId;
    public int levelId;
    public bool isWin;
    public int progress;
}
/// <summary>
/// Unlike the jump and wall variants, this class has no progress field.
/// </summary>
public class UIData_CircleGameOver : UIDataBase
{
    public GamePlayType playType;
    public int zoneId;
    public int regionId;
    public int levelId;
    public bool isWin;
}
public class UIData_WallGameOver : UIDataBase
{
    public GamePlayType playType;
    public int zoneId;
    public int regionId;
    public int levelId;
    public bool isWin;
    public int progress;
}

public class UIData_HelpInfo : UIDataBase
{
    public int id = 0;
}

public class UIData_FindGlove : UIDataBase
{
    public int gloveId = 0;
    public System.Action onClose;
}

public class UIData_LevelUnitFound : UIDataBase
{
    public int id = 0;
}

public class UIData_ReSelectMarble : UIDataBase
{
    public System.Action onClose;
}

public class UIData_LittleGameRank : UIDataBase
{
    public GamePlayType playType;
    public bool playEffect;
    public System.Action onClose;
}

public class UIData_LevelNotice : UIDataBase
{
    public int id;
    public System.Action onClose;
}
