/*
 * Polls mouse, keyboard and touch input on every ApplicationManager update and forwards each
 * change to delegates that callers register. Keys and mouse buttons each map to an action object
 * holding down, held and up delegates, and a separate list names which of them get polled.
 * Removing the last delegate for a key takes it off that list but leaves its dictionary entry.
 * Mouse axis delegates fire every frame with the axis deltas, and touch delegates fire on changes
 * in the touch count. Polling starts only once the singleton exists, since OnInstance is what
 * subscribes CheckInput.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PlayerInputMgr : SingletonInstance<PlayerInputMgr>
{
	/// <summary>
	/// Action sets per key; entries are only added, so a key removed and added again reuses its
	/// existing KeyCodeAction.
	/// </summary>
	private Dictionary<KeyCode, KeyCodeAction> keyboardActionDic = new Dictionary<KeyCode, KeyCodeAction> ();
	/// <summary>
	/// Keys polled each frame, each listed once because adding checks Contains first.
	/// </summary>
	private List<KeyCode> registeredKeyboard = new List<KeyCode> ();

	private Dictionary<int, MouseButtonAction> mouseButtonActionDic = new Dictionary<int, MouseButtonAction> ();
	private List<int> registeredMouseButton = new List<int> ();

	private System.Action<float> mouseAxisXAction;
	private System.Action<float> mouseAxisYAction;
	private System.Action<Vector2> mouseAxisXYAction;
	private System.Action mouseAxisAction;
	private Vector2 mouseAxis = Vector2.zero;

	/// <summary>
	/// One shared set of touch delegates; unlike keys and buttons, touch has no per-key
	/// registration.
	/// </summary>
	private TouchAction touchAction = new TouchAction ();

	/// <summary>
	/// 初始化
	/// </summary>
	public override void OnInstance ()
	{
		base.OnInstance ();
		// From here on CheckInput runs on every application update event.
		ApplicationManager.s_OnApplicationUpdate += CheckInput;
	}

	/// <summary>
	/// Mouse is handled before keyboard, and touch last, within each update.
	/// </summary>
	private void CheckInput ()
	{
		CheckMouseInput ();
		CheckKeyboardInput ();
		CheckTouchInput ();
	}

	/// <summary>
	/// 添加或者移除一个按键的监听
	/// </summary>
	/// <param name="key"></param>
	/// <param name="type"></param>
	/// <param name="isAdd"></param>
	public void SetKeyboardAction (KeyCode key, KeyboardInputType type, Action action, bool isAdd)
	{
		// A null delegate is ignored for both adding and removing.
		if (action == null)
			return;
		if (isAdd) {
			if (!keyboardActionDic.ContainsKey (key)) {
				KeyCodeAction tempAction = new KeyCodeAction ();
				tempAction.SetButtonAction (type, action, isAdd);
				keyboardActionDic.Add (key, tempAction);
			} else {
				keyboardActionDic [key].SetButtonAction (type, action, isAdd);
			}

			if (!registeredKeyboard.Contains (key))
				registeredKeyboard.Add (key);
		} else {
			if (keyboardActionDic.ContainsKey (key)) {
				keyboardActionDic [key].SetButtonAction (type, action, isAdd);
				// Only when all three delegates for the key are gone does it stop being polled;
				// removing from a key that was never added does nothing.
				if (keyboardActionDic [key].AllActionNull ())
					registeredKeyboard.Remove (key);
			}
		}
	}

	private void CheckKeyboardInput ()
	{
		for (int i = 0; i < registeredKeyboard.Count; i++) {
			// Each phase rechecks the count because an invoked delegate may unregister keys and
			// shrink the list mid-loop, which would otherwise index past its end.
			if (i < registeredKeyboard.Count) {
				// Phases run down, held, up, and Input.GetKey is already true on the press frame,
				// so a new press fires onKeyDown and then onGetKey in the same update.
				if (keyboardActionDic [registeredKeyboard [i]].onKeyDown != null && Input.GetKeyDown (registeredKeyboard [i])) {
					keyboardActionDic [registeredKeyboard [i]].onKeyDown.Invoke ();
				}
			}
			if (i < registeredKeyboard.Count) {
				if (keyboardActionDic [registeredKeyboard [i]].onGetKey != null && Input.GetKey (registeredKeyboard [i])) {
					keyboardActionDic [registeredKeyboard [i]].onGetKey.Invoke ();
				}
			}
			if (i < registeredKeyboard.Count) {
				if (keyboardActionDic [registeredKeyboard [i]].onKeyUp != null && Input.GetKeyUp (registeredKeyboard [i])) {
					keyboardActionDic [registeredKeyboard [i]].onKeyUp.Invoke ();
				}
			}
		}
	}

	/// <summary>
	/// 添加或者移除鼠标X轴监听
	/// </summary>
	/// <param name="action"></param>
	/// <param name="isAdd"></param>
	public void SetMouseAxisXAction (System.Action<float> action, bool isAdd)
	{
		if (action == null)
			return;
		// Adding the same delegate twice makes it run twice per frame; each removal takes off one
		// copy.
		if (isAdd)
			mouseAxisXAction += action;
		else
			mouseAxisXAction -= action;
	}

	/// <summary>
	/// 添加或者移除鼠标Y轴监听
	/// </summary>
	/// <param name="action"></param>
	/// <param name="isAdd"></param>
	public void SetMouseAxisYAction (System.Action<float> action, bool isAdd)
	{
		if (action == null)
			return;
		if (isAdd)
			mouseAxisYAction += action;
		else
			mouseAxisYAction -= action;
	}

	/// <summary>
	/// 添加或者移除鼠标XY轴监听
	/// </summary>
	/// <param name="action"></param>
	/// <param name="isAdd"></param>
	public void SetMouseAxisXYAction (System.Action<Vector2> action, bool isAdd)
	{
		if (action == null)
			return;
		if (isAdd)
			mouseAxisXYAction += action;
		else
			mouseAxisXYAction -= action;
	}

	/// <summary>
	/// 添加或者移除鼠标轴监听
	/// </summary>
	/// <param name="action"></param>
	/// <param name="isAdd"></param>
	public void SetMouseAxisAction (System.Action action, bool isAdd = true)
	{
		if (action == null)
			return;
		if (isAdd)
			mouseAxisAction += action;
		else
			mouseAxisAction -= action;
	}

	/// <summary>
	/// key is a Unity mouse button index as passed to Input.GetMouseButton, such as 0 for the left
	/// button; registration follows the same rules as SetKeyboardAction.
	/// </summary>
	public void SetMouseButtonAction (int key, MouseButtonInputType type, System.Action action, bool isAdd = true)
	{
		if (action == null)
			return;
		if (isAdd) {
			if (!mouseButtonActionDic.ContainsKey (key)) {
				MouseButtonAction tempAction = new MouseButtonAction ();
				tempAction.SetButtonAction (type, action, isAdd);
				mouseButtonActionDic.Add (key, tempAction);
			} else {
				mouseButtonActionDic [key].SetButtonAction (type, action, isAdd);
			}

			if (!registeredMouseButton.Contains (key))
				registeredMouseButton.Add (key);
		} else {
			if (mouseButtonActionDic.ContainsKey (key)) {
				mouseButtonActionDic [key].SetButtonAction (type, action, isAdd);
				if (mouseButtonActionDic [key].AllActionNull ())
					registeredMouseButton.Remove (key);
			}
		}
	}

    private void CheckMouseInput()
    {
        // Mouse X and Mouse Y give this frame's movement, so a still mouse yields 0 and the
        // delegates below still run.
        mouseAxis.x = Input.GetAxis("Mouse X");
        mouseAxis.y = Input.GetAxis("Mouse Y");
        
        if (mouseAxisXAction != null)
            mouseAxisXAction.Invoke(mouseAxis.x);
        if (mouseAxisYAction != null)
            mouseAxisYAction.Invoke(mouseAxis.y);
        if (mouseAxisXYAction != null)
            mouseAxisXYAction.Invoke(mouseAxis);
        if (mouseAxisAction != null)
            mouseAxisAction.Invoke();
        
        for (int i = 0; i < registeredMouseButton.Count; i++)
        {
            // Same count recheck as the keyboard loop, since button delegates can unregister
            // buttons while the loop runs.
            if (i < registeredMouseButton.Count)
                if (mouseButtonActionDic[registeredMouseButton[i]].onButtonDown != null && Input.GetMouseButtonDown(registeredMouseButton[i]))
                    mouseButtonActionDic[registeredMouseButton[i]].onButtonDown.Invoke();
            if (i < registeredMouseButton.Count)
                if (mouseButtonActionDic[registeredMouseButton[i]].onGetButton != null && Input.GetMouseButton(registeredMouseButton[i]))
                    mouseButtonActionDic[registeredMouseButton[i]].onGetButton.Invoke();
            if (i < registeredMouseButton.Count)
                if (mouseButtonActionDic[registeredMouseButton[i]].onButtonUp != null && Input.GetMouseButtonUp(registeredMouseButton[i]))
                    mouseButtonActionDic[registeredMouseButton[i]].onButtonUp.Invoke();
        }
    }

	public void SetTouchInput (TouchInputType type, Action<int> action, bool isAdd)
	{
		if (action == null)
			return;
		// Touch delegates take an int, but every call in CheckTouchInput passes 0.
		touchAction.SetTouchAction (type, action, isAdd);
    }

	/// <summary>
	/// Touch count from the previous update, compared with the current one to detect a start and an
	/// end.
	/// </summary>
	private int lastTouchCount;

	private void CheckTouchInput ()
	{
		// For touch counts 0, 1, 2, 0 over four updates: the second fires begin and touching, the
		// third only touching since 1 to 2 is not a new start, and the fourth fires end.
		if (lastTouchCount == 0) {
			if (Input.touchCount > 0) {
				if (touchAction.onTouchBegin != null)
					touchAction.onTouchBegin (0);
			}
		}
		if (Input.touchCount > 0) {
			if (touchAction.onTouching != null)
				touchAction.onTouching (0);
		}
		if (lastTouchCount > 0) {
			if (Input.touchCount == 0) {
				if (touchAction.onTouchEnd != null)
					touchAction.onTouchEnd (0);
			}
		}
		lastTouchCount = Input.touchCount;
	}
}

/// <summary>
/// Holds the three delegate slots for one key; PlayerInputMgr reads them directly when polling.
/// </summary>
public class KeyCodeAction
{
	public Action onKeyDown;
	public Action onGetKey;
	public Action onKeyUp;

	public bool AllActionNull ()
	{
		// True once every slot is null, which happens when -= removes the last handler from a
		// multicast delegate.
		return onKeyDown == null && onGetKey == null && onKeyUp == null;
	}

	public void SetButtonAction (KeyboardInputType type, Action action, bool isAdd)
	{
		if (action == null)
			return;
		// A type outside the three handled values leaves the delegates unchanged.
		switch (type) {
		case KeyboardInputType.KeyDown:
			if (isAdd)
				onKeyDown += action;
			else
				onKeyDown -= action;
			break;
		case KeyboardInputType.GetKey:
			if (isAdd)
				onGetKey += action;
			else
				onGetKey -= action;
			break;
		case KeyboardInputType.KeyUp:
			if (isAdd)
				onKeyUp += action;
			else
				onKeyUp -= action;
			break;
		default:
			break;
		}
	}
}

/// <summary>
/// Same layout as KeyCodeAction, for one mouse button index.
/// </summary>
public class MouseButtonAction
{
	public Action onButtonDown;
	public Action onGetButton;
	public Action onButtonUp;

	public bool AllActionNull ()
	{
		return onButtonDown == null && onGetButton == null && onButtonUp == null;
	}

	public void SetButtonAction (MouseButtonInputType type, Action action, bool isAdd)
	{
		if (action == null)
			return;
		switch (type) {
		case MouseButtonInputType.ButtonDown:
			if (isAdd)
				onButtonDown += action;
			else
				onButtonDown -= action;
			break;
		case MouseButtonInputType.GetButton:
			if (isAdd)
				onGetButton += action;
			else
				onGetButton -= action;
			break;
		case MouseButtonInputType.ButtonUp:
			if (isAdd)
				onButtonUp += action;
			else
				onButtonUp -= action;
			break;
		default:
			break;
		}
	}
}

/// <summary>
/// Touch counterpart of the key and button classes, with delegates taking an int argument.
/// </summary>
public class TouchAction
{
	public Action<int> onTouchBegin;
	public Action<int> onTouching;
	public Action<int> onTouchEnd;

	public bool AllActionNull ()
	{
		return onTouchBegin == null && onTouching == null && onTouchEnd == null;
	}

	public void SetTouchAction (TouchInputType type, Action<int> action, bool isAdd)
	{
		if (action == null)
			return;
		switch (type) {
		case TouchInputType.TouchBegin:
			if (isAdd)
				onTouchBegin += action;
			else
				onTouchBegin -= action;
			break;
		case TouchInputType.Touching:
			if (isAdd)
				onTouching += action;
			else
				onTouching -= action;
			break;
		case TouchInputType.TouchEnd:
			if (isAdd)
				onTouchEnd += action;
			else
				onTouchEnd -= action;
			break;
		default:
			break;
		}
	}
}
