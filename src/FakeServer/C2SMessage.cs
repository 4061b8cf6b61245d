/*
 * Defines the client-to-server request types: each class extends C2SMessageBase, its constructor
 * stamps a fixed msgId, and its public fields carry the request's arguments. The ids run from
 * 10001 to 10028 with exactly one class per id, so the id alone tells a receiver which class to
 * deserialize into, and the next free request id is 10029. Server replies use a separate 2xxxx
 * range declared in S2CMessage.cs.
 */
using System.Collections.Generic;
namespace FakeServer
{
    /// <summary>
    /// Abstract so that only concrete requests, each setting its own id, can be created.
    /// </summary>
    public abstract class C2SMessageBase
    {
        /// <summary>
        /// Public and writable; only constructors set it here, and a subclass whose constructor
        /// skips the assignment would carry 0.
        /// </summary>
        public ushort msgId;
    }

    /// <summary>
    /// 10001
    /// </summary>
    public class C2SLogin : C2SMessageBase
    {
        /// <summary>
        /// Login carries no payload; the id by itself is the whole request.
        /// </summary>
        public C2SLogin()
        {
            msgId = 10001;
        }
    }

    /// <summary>
    /// glove
    /// 10004
    /// </summary>
    public class C2SFindGlove : C2SMessageBase
    {
        public int gloveId;
        public C2SFindGlove()
        {
            msgId = 10004;
        }
    }

    /// <summary>
    /// glove
    /// 10005
    /// </summary>
    public class C2SUnlockGlove : C2SMessageBase
    {
        public int gloveId;
        public C2SUnlockGlove()
        {
            msgId = 10005;
        }
    }

    /// <summary>
    /// marble
    /// 10002
    /// </summary>
    public class C2SUnlockMarble : C2SMessageBase
    {
        public int marbleId;
        /// <summary>
        /// Ids do not follow the order of the classes: marble requests take 10002 and 10003, while
        /// glove requests take 10004 to 10006.
        /// </summary>
        public C2SUnlockMarble()
        {
            msgId = 10002;
        }
    }

    /// <summary>
    /// marble
    /// 10003
    /// </summary>
    public class C2SUpgradeMarble : C2SMessageBase
    {
        public int marbleId;
        public C2SUpgradeMarble()
        {
            msgId = 10003;
        }
    }

    /// <summary>
    /// glove
    /// 10006
    /// </summary>
    public class C2SSetUseGlove : C2SMessageBase
    {
        public int gloveId;
        public C2SSetUseGlove()
        {
            msgId = 10006;
        }
    }

    /// <summary>
    /// 
    /// 10007
    /// </summary>
    public class C2SWatchAd : C2SMessageBase
    {
        /// <summary>
        /// Nested, so its full name is C2SWatchAd.C2SWatchAd_Para; intParas starts as an empty list
        /// and is never null on a fresh instance.
        /// </summary>
        public class C2SWatchAd_Para
        {
            public List<int> intParas = new List<int>();
        }

        public WatchAdType type;
        /// <summary>
        /// The constructor leaves this unassigned, so it is null until the sender creates one, and
        /// readers must check it before touching intParas.
        /// </summary>
        public C2SWatchAd_Para para;
        public C2SWatchAd()
        {
            msgId = 10007;
        }
    }

    /// <summary>
    /// 
    /// 10008
    /// </summary>
    public class C2SOpenLittleGame : C2SMessageBase
    {
        public GamePlayType playType;
        public C2SOpenLittleGame()
        {
            msgId = 10008;
        }
    }

    /// <summary>
    /// 
    /// 10009
    /// </summary>
    public class C2SStartPVE : C2SMessageBase
    {
        public int zoneId;
        public int levelId;
        public bool isExtra;
        /// <summary>
        /// Starts as an empty list rather than null, so callers can Add members directly; an empty
        /// team is sent as an empty list.
        /// </summary>
        public List<int> team = new List<int>();
        public C2SStartPVE()
        {
            msgId = 10009;
        }
    }

    /// <summary>
    /// 
    /// 10014
    /// </summary>
    public class C2SStartJump : C2SMessageBase
    {
        /// <summary>
        /// StartJump, StartCircle and StartWall share these four fields and differ only in msgId
        /// (10014, 10016, 10018); each one's game-over request takes the next id (10015, 10017,
        /// 10019).
        /// </summary>
        public GamePlayType playType;
        public int zoneId;
        public int levelId;
        public List<int> team = new List<int>();
        public C2SStartJump()
        {
            msgId = 10014;
        }
    }

    /// <summary>
    /// 
    /// 10016
    /// </summary>
    public class C2SStartCircle : C2SMessageBase
    {
        public GamePlayType playType;
        public int zoneId;
        public int levelId;
        public List<int> team = new List<int>();
        public C2SStartCircle()
        {
            msgId = 10016;
        }
    }

    /// <summary>
    /// 
    /// 10018
    /// </summary>
    public class C2SStartWall : C2SMessageBase
    {
        public GamePlayType playType;
        public int zoneId;
        public int levelId;
        public List<int> team = new List<int>();
        public C2SStartWall()
        {
            msgId = 10018;
        }
    }

    /// <summary>
    /// pve level error
    /// 10010
    /// </summary>
    public class C2SPVELevelError : C2SMessageBase
    {
        /// <summary>
        /// Identifies the level by zone and level id only; no description of the error is carried.
        /// </summary>
        public int zoneId;
        public int levelId;
        public C2SPVELevelError()
        {
            msgId = 10010;
        }
    }

    /// <summary>
    /// pve gameover
    /// 10011
    /// </summary>
    public class C2SGameOverPVE : C2SMessageBase
    {
        /// <summary>
        /// Unlike the jump, circle and wall game-over requests, this one names no zone or level, so
        /// the receiver must already know which PVE level is running.
        /// </summary>
        public bool isWin;
        public GameOverType overType;
        public bool isExtra;
        public C2SGameOverPVE()
        {
            msgId = 10011;
        }
    }

    /// <summary>
    /// relive
    /// 10012
    /// </summary>
    public class C2SReliveLevel : C2SMessageBase
    {
        /// <summary>
        /// Marble ids sent with the relive request; the list starts empty.
        /// </summary>
        public List<int> marbles = new List<int>();
        public C2SReliveLevel()
        {
            msgId = 10012;
        }
    }

    /// <summary>
    /// 
    /// 10013
    /// </summary>
    public class C2SGetPVESettleReward : C2SMessageBase
    {
        public LevelSettleRewardType type;
        /// <summary>
        /// A request built without setting multi sends 0, since nothing here gives it another
        /// default.
        /// </summary>
        public int multi;
        public GameSettle_GetResource getResource;
        public C2SGetPVESettleReward()
        {
            msgId = 10013;
        }
    }

    /// <summary>
    /// 
    /// 10015
    /// </summary>
    public class C2SGameOverJump : C2SMessageBase
    {
        public bool isWin;
        public GamePlayType playType;
        public int levelId;
        public int zoneId;
        /// <summary>
        /// isQuite is sent as a flag separate from isWin; both default to false.
        /// </summary>
        public bool isQuite;
        public C2SGameOverJump()
        {
            msgId = 10015;
        }
    }
    /// <summary>
    /// 
    /// 10017
    /// </summary>
    public class C2SGameOverCircle : C2SMessageBase
    {
        public bool isWin;
        public GamePlayType playType;
        public int levelId;
        public int zoneId;
        public bool isQuite;
        /// <summary>
        /// Circle and wall game-over requests carry the GameSettle_GetResource inside the game-over
        /// message, while PVE sends it separately through C2SGetPVESettleReward.getResource.
        /// </summary>
        public GameSettle_GetResource settleResource;
        public C2SGameOverCircle()
        {
            msgId = 10017;
        }
    }

    /// <summary>
    /// 
    /// 10019
    /// </summary>
    public class C2SGameOverWall : C2SMessageBase
    {
        public bool isWin;
        public GamePlayType playType;
        public int levelId;
        public int zoneId;
        /// <summary>
        /// point exists only on the wall game-over request.
        /// </summary>
        public int point;
        public bool isQuite;
        public GameSettle_GetResource settleResource;
        public C2SGameOverWall()
        {
            msgId = 10019;
        }
    }

    /// <summary>
    /// 
    /// 10020
    /// </summary>
    public class C2SReadStoryOver : C2SMessageBase
    {
        /// <summary>
        /// The read-over request names the story by beginStoryId, while C2SDoStoryEvent uses
        /// storyId.
        /// </summary>
        public int beginStoryId;
        public C2SReadStoryOver()
        {
            msgId = 10020;
        }
    }

    /// <summary>
    /// 
    /// 10021
    /// </summary>
    public class C2SDoStoryEvent : C2SMessageBase
    {
        public int storyId;
        public C2SDoStoryEvent()
        {
            msgId = 10021;
        }
    }

    /// <summary>
    /// 
    /// 10022
    /// </summary>
    public class C2SCompleteGuide : C2SMessageBase
    {
        public int guideId;
        /// <summary>
        /// Both the guide id and its GuideType are sent.
        /// </summary>
        public GuideType guideType;
        public C2SCompleteGuide()
        {
            msgId = 10022;
        }
    }

    /// <summary>
    /// 
    /// 10023
    /// </summary>
    public class C2SPlayFruitGame : C2SMessageBase
    {
        /// <summary>
        /// Like login and the two task-reward requests, this request has no fields.
        /// </summary>
        public C2SPlayFruitGame()
        {
            msgId = 10023;
        }
    }

    #region one notice
    /// <summary>
    /// 10024
    /// </summary>
    public class C2SOneNoticeZoneUnlock : C2SMessageBase
    {
        /// <summary>
        /// Each of the three one-notice requests carries a single id or quality value, and together
        /// they use 10024 to 10026.
        /// </summary>
        public int zoneId;
        public C2SOneNoticeZoneUnlock()
        {
            msgId = 10024;
        }
    }
    /// <summary>
    /// 10025
    /// </summary>
    public class C2SOneNoticeNewGlove : C2SMessageBase
    {
        public int gloveId;
        public C2SOneNoticeNewGlove()
        {
            msgId = 10025;
        }
    }
    /// <summary>
    /// 10026
    /// </summary>
    public class C2SOneNoticeNewMarbleQuality : C2SMessageBase
    {
        public int quality;
        public C2SOneNoticeNewMarbleQuality()
        {
            msgId = 10026;
        }
    }
    #endregion

    #region task

    /// <summary>
    /// 10027
    /// </summary>
    public class C2SGetConstTaskReward : C2SMessageBase
    {
        /// <summary>
        /// Neither task-reward request names a task; only the msgId separates them.
        /// </summary>
        public C2SGetConstTaskReward()
        {
            msgId = 10027;
        }
    }

    /// <summary>
    /// 10028
    /// </summary>
    public class C2SGetMainTaskReward : C2SMessageBase
    {
        public C2SGetMainTaskReward()
        {
            msgId = 10028;
        }
    }
    #endregion
}
