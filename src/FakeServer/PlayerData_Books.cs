/*
 * Holds the persisted book state: unlocked marble details, glove lists and the glove in use.
 * CopyData builds a new object with its own marble list.
 */
using System.Collections.Generic;

namespace FakeServer
{
    //玩家数据
    public class PlayerData_Books : GameArchiveDataBase
    {
        //已解锁弹珠
        public List<PlayerData_Books_MarbleDetail> marbleDetails = new List<PlayerData_Books_MarbleDetail>();

        //已解锁皮肤
        public PlayerData_Books_Glove gloveDetails = new PlayerData_Books_Glove();

        //使用的手套
        public int useGlove;

        public static PlayerData_Books CopyData(PlayerData_Books data)
        {
            PlayerData_Books temp = new PlayerData_Books();
            for(int i=0;i< data.marbleDetails.Count;i++)
            {
                // The list is filled through each element's CopyData, so adding to or removing
                // from the copy's list leaves the source list alone.
                temp.marbleDetails.Add(PlayerData_Books_MarbleDetail.CopyData(data.marbleDetails[i]));
            }
            temp.gloveDetails = PlayerData_Books_Glove.CopyData(data.gloveDetails);
            temp.useGlove = data.useGlove;


            return temp;
        }
    }
}
