/*
 * Shows one leaderboard row: a rank badge, the player name, and the level reached, formatted as
 * "第{n}关".
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIItemLittleGameRank : MonoBehaviour
{
    public Text txtRank;
    public Image imgRank;
    public Text txtName;
    public Text txtPoint;
    public Transform tranContent;


    //设置排名
    public void SetRank(int index)
    {
        // Ranks up to 3 use a sprite and higher ranks use text. For example, 2 loads sprite
        // "D_littleGameRank_2" and 7 shows "NO.7". An index of 0 or below also takes the sprite
        // branch.
        ComponentAssertion.SetGameObjectActive(txtRank, index > 3);
        ComponentAssertion.SetGameObjectActive(imgRank, index <= 3);
        if(index > 3) 
        {
            ComponentAssertion.SetText(txtRank, String.Format("NO.{0}", index));
        }
        else
        {
            ComponentAssertion.SetImg(imgRank, "D_littleGameRank_" + index);
        }
    }

    //设置名字
    public void SetName(string name)
    {
        ComponentAssertion.SetText(txtName, name);
    }

    //设置关卡
    public void SetPoint(int point)
    {
        ComponentAssertion.SetText(txtPoint, String.Format("第{0}关", point));
    }

    //设置内容
    public void SetContent(bool value)
    {
        ComponentAssertion.SetGameObjectActive(tranContent, value);
    }
}
