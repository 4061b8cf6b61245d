/*
 * Shows one chat bubble in battle, either as text or as a row of emoji buttons, and toggles the
 * two groups so that only one is visible.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 战斗中给予好友,聊天框
/// </summary>
public class UIItemBattleChat : MonoBehaviour
{
    public Transform tranText;
    public Button btnText;
    public Text txtContent;
    public Transform tranBg;

    public Transform tranEmoji;
    public List<Button> btnEmojis = new List<Button>();

    public void ShowText(string content, int index)
    {
        ComponentAssertion.SetGameObjectActive(tranText, true);
        ComponentAssertion.SetGameObjectActive(tranEmoji, false);

        // The background shows only for even indexes, so bubbles alternate: 0 and 2 on, 1 off.
        ComponentAssertion.SetGameObjectActive(tranBg, index%2==0);
        ComponentAssertion.SetText(txtContent, content);
    }
    public void ShowEmoji(List<int> ids)
    {
        ComponentAssertion.SetGameObjectActive(tranText, false);
        ComponentAssertion.SetGameObjectActive(tranEmoji, true);

        // Buttons past the number of ids are hidden, and ids past the number of buttons are not
        // shown. Each id's CFG_Dialogue content is used as a sprite name.
        for (int i = 0; i < btnEmojis.Count; i++)
        {
            if (i < ids.Count)
            {
                ComponentAssertion.SetGameObjectActive(btnEmojis[i], true);
                string img = SuperConfig.ConfigDataBase<CFG_Dialogue>.Get(ids[i]).content;
                ComponentAssertion.SetImg(btnEmojis[i].image, img);
            }
            else
            {
                ComponentAssertion.SetGameObjectActive(btnEmojis[i], false);
            }
        }
    }
}
