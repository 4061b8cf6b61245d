/*
 * Handles requests to unlock and upgrade marbles and to find, unlock and equip gloves, against
 * S_BooksModel. Marble actions check the model and spend marbles through S_BagCtrl and coins
 * through S_CurrencyCtrl. They then change the model, answer the client and notify S_TaskCtrl and
 * statistics. Glove actions move a glove from found to unlocked to in use, each step answering the
 * client with its own message. Unlocking a glove equips it straight away.
 */
using UnityEngine;

namespace FakeServer
{
    public class S_BooksCtrl : SingletonInstance<S_BooksCtrl>
    {
        #region 弹珠

        public void UnlockMarble(int id)
        {
            // A result of zero or below from the model means the marble cannot be unlocked, so
            // nothing is spent or sent.
            if (SingletonInstance<S_BooksModel>.GetInstance().CanUnlockMarble(id) <= 0)
            {
                return;
            }
            // Both prices are read from the model before its UnlockMarble call changes the marble;
            // the marble price is spent from the same id as the marble being unlocked.
            SingletonInstance<S_BagCtrl>.GetInstance().UseMarbles(id,SingletonInstance<S_BooksModel>.GetInstance().GetUnlockMarblePrice_Marble(id),UseGameResourceWay.UnlockMarble);
            SingletonInstance<S_CurrencyCtrl>.GetInstance().ReduceCoin(SingletonInstance<S_BooksModel>.GetInstance().GetUnlockMarblePrice_Coin(id),UseGameResourceWay.UnlockMarble);
            SingletonInstance<S_BooksModel>.GetInstance().UnlockMarble(id);
            S2CAnsUnlockMarble msg = new S2CAnsUnlockMarble();
            msg.marbleId = id;
            SingletonInstance<ServerMsgHandler>.GetInstance().SendMsg_AnsUnlockMarble(msg);
            SingletonInstance<S_TaskCtrl>.GetInstance().UnlockMarble(id);
            SingletonInstance<DataStatisticsMgr>.GetInstance().Marble_Unlock(id);
        }

        public void UpgradekMarble(int id)
        {
            // The same gate as unlocking: zero or below blocks the upgrade before anything is
            // spent.
            if (SingletonInstance<S_BooksModel>.GetInstance().CanUpgradeMarble(id) <= 0)
            {
                return;
            }

            SingletonInstance<S_BagCtrl>.GetInstance().UseMarbles(id, 
                SingletonInstance<S_BooksModel>.GetInstance().GetUpgradeMarblePrice_Marble(id),
                UseGameResourceWay.UpgradeMarble);
            SingletonInstance<S_CurrencyCtrl>.GetInstance().ReduceCoin(SingletonInstance<S_BooksModel>.GetInstance().GetUpgradeMarblePrice_Coin(id),UseGameResourceWay.UpgradeMarble);
            // A paid upgrade raises the level by one, while the ad path below raises it by the
            // configured adUpgradeLevel.
            SingletonInstance<S_BooksModel>.GetInstance().UpgradeMarble(id,1);
            S2CAnsUpgradeMarble msg = new S2CAnsUpgradeMarble();
            msg.marbleId = id;
            SingletonInstance<ServerMsgHandler>.GetInstance().SendMsg_AnsUpgradeMarble(msg);
            SingletonInstance<S_TaskCtrl>.GetInstance().UpgradeMarble(id);
            SingletonInstance<DataStatisticsMgr>.GetInstance().Marble_Upgrade(id);
        }

        /// <summary>
        /// Ad upgrades skip the eligibility check and cost nothing, then report through the same
        /// task and statistics hooks as a paid upgrade.
        /// </summary>
        public void AdUpgradeMarble(int marbleId)
        {
            SingletonInstance<S_BooksModel>.GetInstance().UpgradeMarble(marbleId,SingletonInstance<AppCenter>.GetInstance().config.adUpgradeLevel);
            S2CAnsAdUpgradeMarble msg = new S2CAnsAdUpgradeMarble();
            msg.marbleId = marbleId;
            SingletonInstance<ServerMsgHandler>.GetInstance().SendMsg_AnsAdUpgradeMarble(msg);
            SingletonInstance<S_TaskCtrl>.GetInstance().UpgradeMarble(marbleId);
            SingletonInstance<DataStatisticsMgr>.GetInstance().Marble_Upgrade(marbleId);
        }

        #endregion

        #region glove

        public void FindGlove(int id)
        {
            // A glove is marked found only when it is neither found nor unlocked yet, so repeated
            // finds send no message.
            if (SingletonInstance<S_BooksModel>.GetInstance().IsFindGlove(id) == false &&
                SingletonInstance<S_BooksModel>.GetInstance().IsUnlockGlove(id) == false)
            {
                SingletonInstance<S_BooksModel>.GetInstance().FindGlove(id);
                S2CAnsFindGlove msg = new S2CAnsFindGlove();
                msg.gloveId = id;
                SingletonInstance<ServerMsgHandler>.GetInstance().SendMsg_AnsFindGlove(msg);
            }
        }

        public void UnlockGlove(int id)
        {
            if (SingletonInstance<S_BooksModel>.GetInstance().CanUnlockGlove(id) == true)
            {
                SingletonInstance<S_BooksModel>.GetInstance().UnlockGlove(id);
                // The coin price comes from the CFG_Hand config entry for this glove id and is
                // charged after the model records the unlock.
                SingletonInstance<S_CurrencyCtrl>.GetInstance().ReduceCoin(SuperConfig.ConfigDataBase<CFG_Hand>.Get(id).unlockPrice,UseGameResourceWay.UnlockGlove);
                S2CAnsUnlockGlove msg = new S2CAnsUnlockGlove();
                msg.gloveId = id;
                SingletonInstance<ServerMsgHandler>.GetInstance().SendMsg_AnsUnlockGlove(msg);
                // Calling UseGlove here makes a fresh unlock also equip the glove when the model
                // reports it unlocked, sending a set-use answer after the unlock answer.
                UseGlove(id);
            }
        }
        
        public void UseGlove(int id)
        {
            // A glove that is not unlocked is ignored without a reply.
            if (SingletonInstance<S_BooksModel>.GetInstance().IsUnlockGlove(id) == true)
            {
                SingletonInstance<S_BooksModel>.GetInstance().SetUseGlove(id);
                S2CAnsSetUseGlove msg = new S2CAnsSetUseGlove();
                msg.gloveId = id;
                SingletonInstance<ServerMsgHandler>.GetInstance().SendMsg_AnsSetUseGlove(msg);
            }
        }
        
        #endregion 
    }
}
