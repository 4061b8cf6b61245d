/*
 * Defines the server-to-client messages, each an S2CMessgeBase subclass whose constructor stamps a
 * fixed msgId in the range 20001 to 20013, one class per id. Their public fields are the reply
 * data. CurrencyCtrl.UpdateCurrency consumes S2CUpdateCurrency by storing its data in
 * CurrencyModel.
 */
using System.Collections.Generic;
namespace FakeServer
{
    /// <summary>
    /// Unlike C2SMessageBase, this base is not abstract, so a bare instance with msgId 0 can be
    /// created.
    /// </summary>
    public class S2CMessgeBase
    { 
        public ushort msgId;
    }

    /// <summary>
    /// 20002
    /// </summary>
    public class S2CPlayerData : S2CMessgeBase
    {
        /// <summary>
        /// One field per player data section; each stays null until filled in, because the
        /// constructor sets only msgId.
        /// </summary>
        public PlayerData_Currency currency;
        public PlayerData_Level levelDetail;
        public PlayerData_Story story;
        public PlayerData_Guide guide;
        public PlayerData_Books books;
        public PlayerData_PlayerMonitor playerMonitor;
        public PlayerData_NPCHawker npcHawker;
        public PlayerData_LittleGame littleGame;
        public PlayerData_OneNotice oneNotice;
        public PlayerData_GiftGirl giftGirl;
        public PlayerData_Bag bag;
        public PlayerData_Task task;
        public PlayerData_ExtraLevel extralLevel;
        public PlayerData_RewardLevel rewardLevel;
        public PlayerData_EnergyRecovery energyRecovery;
        public PlayerData_Rank rank;
        public S2CPlayerData()
        {
            msgId = 20002;
        }
    }

    /// <summary>
    /// 20004
    /// </summary>
    public class S2CUpdateCurrency : S2CMessgeBase
    {
        /// <summary>
        /// Handed to CurrencyModel.SetCurrency as is, so the model then holds this same object.
        /// </summary>
        public PlayerData_Currency data;
        public S2CUpdateCurrency()
        {
            msgId = 20004;
        }
    }

    /// <summary>
    /// 20001
    /// </summary>
    public class S2CAnsLogin : S2CMessgeBase
    {
        public S2CAnsLogin()
        {
            msgId = 20001;
        }
    }

    /// <summary>
    /// 20003
    /// </summary>
    public class S2CPushAdReward : S2CMessgeBase
    {
        public WatchAdType type;
        /// <summary>
        /// Starts as an empty list and has the same type as intParas in C2SWatchAd.C2SWatchAd_Para.
        /// </summary>
        public List<int> intParas = new List<int>();
        public S2CPushAdReward()
        {
            msgId = 20003;
        }
    }

    /// <summary>
    ///  20005
    /// </summary>
    public class S2CAnsStartPVE : S2CMessgeBase
    {
        /// <summary>
        /// Carries nothing but its id, like S2CAnsLogin.
        /// </summary>
        public S2CAnsStartPVE()
        {
            msgId = 20005;
        }

    }

    /// <summary>
    /// 20006
    /// </summary>
    public class S2CPushUnlockLittleGame : S2CMessgeBase
    {
        public GamePlayType playType;
        public S2CPushUnlockLittleGame()
        {
            msgId = 20006;
        }
    }

    /// <summary>
    /// 20007
    /// </summary>
    public class S2CAnsOpenLittleGame : S2CMessgeBase
    {
        public GamePlayType playType;
        /// <summary>
        /// result and isFree are separate flags, both false by default.
        /// </summary>
        public bool result;
        public bool isFree;
        public S2CAnsOpenLittleGame()
        {
            msgId = 20007;
        }
    }

    /// <summary>
    /// 20008
    /// </summary>
    public class S2CAnsStartLittleGame : S2CMessgeBase
    {
        public GamePlayType playType;
        public bool result;
        /// <summary>
        /// Unlike the PVE start reply, this one returns the play type, zone and level along with
        /// its result.
        /// </summary>
        public int zoneId;
        public int levelId;
        public S2CAnsStartLittleGame()
        {
            msgId = 20008;
        }
    }

    /// <summary>
    /// 20009
    /// </summary>
    public class S2CAnsUnlockMarble : S2CMessgeBase
    {
        public int marbleId;
        public S2CAnsUnlockMarble()
        {
            msgId = 20009;
        }
    }

    /// <summary>
    /// 20010
    /// </summary>
    public class S2CAnsUpgradeMarble : S2CMessgeBase
    {
        /// <summary>
        /// The upgrade and ad-upgrade replies have the same shape and differ only in msgId (20010
        /// and 20011).
        /// </summary>
        public int marbleId;
        public S2CAnsUpgradeMarble()
        {
            msgId = 20010;
        }
    }

    /// <summary>
    /// 20011
    /// </summary>
    public class S2CAnsAdUpgradeMarble : S2CMessgeBase
    {
        public int marbleId;
        public S2CAnsAdUpgradeMarble()
        {
            msgId = 20011;
        }
    }

    /// <summary>
    /// 20012
    /// </summary>
    public class S2CAnsFindGlove : S2CMessgeBase
    {
        /// <summary>
        /// Each glove reply returns only the glove id.
        /// </summary>
        public int gloveId;
        public S2CAnsFindGlove()
        {
            msgId = 20012;
        }
    }

    /// <summary>
    /// 20013
    /// </summary>
    public class S2CAnsUnlockGlove : S2CMessgeBase
    {
        public int gloveId;
        public S2CAnsUnlockGlove()
        {
            msgId = 20013;
        }
    }
}
