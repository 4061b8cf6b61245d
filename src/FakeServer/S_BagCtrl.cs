/*
 * Marble inventory controller on the server side of the game's message layer. Each operation
 * updates S_BagModel first, then pushes a message describing the change to the client through
 * ServerMsgHandler, then records it in DataStatisticsMgr.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FakeServer
{
    public class S_BagCtrl : SingletonInstance<S_BagCtrl>
    {
        #region 弹珠

        public void GetMarbles(List<int> marbles, GetGameResourceWay way)
        {
            SingletonInstance<S_BagModel>.GetInstance().AddMarbles(marbles);
            S2CPushGetMarbles msg = new S2CPushGetMarbles();
            // The pushed message lists the same marble ids that were added to the model.
            msg.marbles.AddRange(marbles);
            SingletonInstance<ServerMsgHandler>.GetInstance().SendMsg_PushGetMarbles(msg);
            SingletonInstance<DataStatisticsMgr>.GetInstance().Resource_GetMarble(marbles,way);
        }
        
        /// <summary>
        /// 使用一组弹珠
        /// </summary>
        /// <param name="marbleId"></param>
        /// <param name="count"></param>
        /// <param name="way"></param>
        public void UseMarbles(int marbleId,int count, UseGameResourceWay way)
        {
            // If the bag holds fewer than count of this marble, the call returns with no model
            // change, message or statistic; for example, holding 3 and using 5 does nothing.
            if (SingletonInstance<S_BagModel>.GetInstance().GetMarbleCount(marbleId) < count)
            {
                return;
            }
            SingletonInstance<S_BagModel>.GetInstance().RemoveMarbles(marbleId,count);
            S2CPushUseMarbles msg = new S2CPushUseMarbles();
            msg.marbleId = marbleId;
            msg.count = count;
            SingletonInstance<ServerMsgHandler>.GetInstance().SendMsg_PushUseMarbles(msg);
            SingletonInstance<DataStatisticsMgr>.GetInstance().Resource_UseMarble(marbleId,count,way);
        }

        #endregion
    }
}
