/*
 * Shows a newly unlocked entry. It reads a CFG_LevelUnitFound record by the id in the window data,
 * fills the name, icon and description, starts a rotating light effect and scales the icon into a
 * fixed box. Missing or wrongly typed data logs an error and hides the window without showing
 * anything. The close button hides the window and then notifies LevelUnitFoundCtrl, so the
 * controller hears of the close after the window is gone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 图鉴解锁界面
/// </summary>
public class LevelUnitFoundWindow : UIWindowBase
{
	private EffectItemRotate lightEffect;
	private UIData_LevelUnitFound myUIData;

	public override void OnOpen()
	{
		InitData();
		InitView();
	}

	public override void OnInit()
	{
		base.OnInit();
		InitUIField();
	}

	public override void OnHide()
	{
		base.OnHide();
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

	//---------------------------------------------初始化
	private void InitUIField()
	{
		ComponentAssertion.ResetBtnEventAndSound(GetButton("btnClose"), Close);
		lightEffect = GetGameObject("lightEffect").GetComponent<EffectItemRotate>();
	}

	private void InitData()
	{
		if (uiData == null)
		{
			myUIData = null;
		}
		else
		{
			// The as cast yields null for data of another type, which InitView handles like
			// missing data.
			myUIData = uiData as UIData_LevelUnitFound;
		}
	}

	//---------------------------------------------视图

	private void InitView()
	{
		if (myUIData == null)
		{
			CustomDebug.LogError("LevelUnitFoundWindow : myUIData is null!");
			UIManager.HideUI(this);
			return;
		}
		CFG_LevelUnitFound data = SuperConfig.ConfigDataBase<CFG_LevelUnitFound>.Get(myUIData.id);
		ComponentAssertion.SetText(GetText("txtName"), data.name);
		ComponentAssertion.SetImg(GetImage("imgIcon"), data.img, true);
		ComponentAssertion.SetText(GetText("txtDesc"), data.desc);
		lightEffect.Init(100f, 999);
		// Runs after SetImg, so it measures the icon rect as SetImg left it.
		UpdateIconScale(GetImage("imgIcon"));
	}

	private void UpdateIconScale(Image img)
	{
		// Scales the icon so its larger side fits a 226 box. For a 452x226 image the ratios are 2
		// and 1, the larger (2) wins, and the scale becomes 1 / 2 = 0.5.
		Vector2 sourceSize = img.rectTransform.sizeDelta;
		Vector2 targetSize = new Vector2(226f, 226f);
		float roatX = sourceSize.x / targetSize.x;
		float roatY = sourceSize.y / targetSize.y;
		float roat = roatX > roatY ? roatX : roatY;
		// The ratio is clamped to 0.3333..5, so the scale stays between 0.2 and about 3 for very
		// small or very large images.
		if (roat > 5f)
		{
			roat = 5f;
		}
		if(roat<0.3333f)
		{
			roat = 0.3333f;
		}
		float scaleRoat = 1f / roat;
		img.transform.localScale = new Vector3(scaleRoat, scaleRoat, 1);
	}

	//---------------------------------------------响应

	private void Close()
	{
		// Hides before notifying the controller, with no pop-out animation.
		UIManager.HideUI(this);
		SingletonInstance<LevelUnitFoundCtrl>.GetInstance().CloseUnitFound();
	}	

}
