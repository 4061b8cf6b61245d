/*
 * Shows a level notice popup. On open it takes a notice id from the window data and looks it up in
 * the CFG_LevelNotice config. It then fills the description and shows as many marble icons as the
 * config lists. Missing data, data of another type, or an id absent from the config makes the
 * window close itself. A render use count is raised on open and lowered on hide, and marble model
 * use is released on hide, so opening and hiding must stay paired.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 关卡通知界面
/// </summary>
public class LevelNoticeWindow : UIWindowBase
{
	/// <summary>
	/// Marble icon items collected once under tranMarbles in OnInit; their count caps how many
	/// config marbles can be shown.
	/// </summary>
	private UIItemMarbleInfo_Circle[] marbleItems;
	private UIData_LevelNotice myUIData;

	public override void OnOpen()
	{
		// Raised here and lowered by the matching call in OnHide, so every open must be followed
		// by a hide to keep the shared count balanced.
		RenderImageItem.GetInstance().ChangeRenderUseCount(1);
		RegisteredEvent();
		// InitData must run before InitView, which reads myUIData.
		InitData();
		InitView();
		UITools.PopUIVIew_Open(transform);
	}

	public override void OnInit()
	{
		base.OnInit();
		InitUIField();
	}

	public override void OnHide()
	{
		base.OnHide();
		UnregisteredEvent();
		// Releases model use for every marble item, including the ones hidden for this notice.
		ClearAllModelUse();
		RenderImageItem.GetInstance().ChangeRenderUseCount(-1);
	}

	public override void OnRefresh()
	{
	}

	public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
	{
		base.EnterAnim(animComplete, callBack, objs);
		yield break;
	}

	public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
	{
		base.ExitAnim(animComplete, callBack, objs);
		yield break;
	}

	//===========================================================================================================逻辑

	//清除数据应用
	private void ClearAllModelUse()
	{
		for (int i = 0; i < marbleItems.Length; i++)
		{
			marbleItems[i].ClearModelUse("");
		}
	}

	//---------------------------------------------初始化
	private void InitUIField()
	{
		marbleItems = GetGameObject("tranMarbles").GetComponentsInChildren<UIItemMarbleInfo_Circle>();
		ComponentAssertion.ResetBtnEventAndSound(GetButton("btnClose"), Close);
	}

	private void InitData()
	{
		if (uiData == null)
		{
			myUIData = null;
		}
		else
		{
			// The as cast gives null for data of another type, which InitView then treats like
			// missing data and closes.
			myUIData = uiData as UIData_LevelNotice;
		}
	}

	//---------------------------------------------事件
	private void RegisteredEvent()
	{
	}

	private void UnregisteredEvent()
	{
	}

	//---------------------------------------------视图

	private void InitView()
	{
		if (myUIData == null)
		{
			Close();
			return;
		}
		// An id not present in the config closes the window instead of showing empty content.
		if(!SuperConfig.ConfigDataBase<CFG_LevelNotice>.Contains(myUIData.id))
		{
			Close();
			return;
		}

		CFG_LevelNotice data = SuperConfig.ConfigDataBase<CFG_LevelNotice>.Get(myUIData.id);
		InitMarbles(data.marbles);
		ComponentAssertion.SetText(GetText("txtDesc"), data.desc);
	}

	private void InitMarbles(List<int> marbles)
	{
		// A null list, or a list holding only a single 0, hides the whole marble group.
		if (marbles == null || (marbles.Count == 1 && marbles[0] == 0))
		{
			ComponentAssertion.SetGameObjectActive(GetGameObject("tranMarbles"), false);
			return;
		}
		ComponentAssertion.SetGameObjectActive(GetGameObject("tranMarbles"), true);
		for (int i = 0; i < marbleItems.Length; i++)
		{
			// Items past the config count are hidden; config marbles past the item count are not
			// shown.
			ComponentAssertion.SetGameObjectActive(marbleItems[i], i < marbles.Count);
			if (i < marbles.Count)
			{
				marbleItems[i].ShowMarble(marbles[i]);
			}
		}
		// Centres the row by shifting it 100 to the left per extra marble. One marble gives x = 0;
		// three give (1 - 3) * 100 = -200. y stays at 60.
		GetGameObject("tranMarbles").transform.localPosition = new Vector3((1 - marbles.Count) * 100, 60f, 0);
	}

	//---------------------------------------------响应

	private void Close()
	{
		// The hide and the onClose callback run only after the pop-out animation finishes, and
		// onClose fires after the window is hidden.
		UITools.PopUIVIew_Close(transform, () =>
		{
			UIManager.HideUI(this);
			myUIData?.onClose?.Invoke();
		});
	}	


}
