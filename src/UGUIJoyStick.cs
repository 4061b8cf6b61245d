/*
 * Declares the joystick handler delegate, which receives a direction as a Vector3.
 */
using UnityEngine;

public delegate void UGUIJoyStickHandle(Vector3 dir);
