/// <summary>
/// The implicit values 0–2 follow the order of a touch: begin, move, end.
/// </summary>
public enum TouchInputType
{
    TouchBegin,
    Touching,
    TouchEnd,
}

/// <summary>
/// Mouse button events PlayerInputMgr.SetMouseButtonAction can listen to.
/// </summary>
public enum MouseButtonInputType
{
    ButtonDown,
    ButtonUp,
    GetButton
}

/// <summary>
/// Key events PlayerInputMgr.SetKeyboardAction can listen to.
/// </summary>
public enum KeyboardInputType
{
    KeyDown,
    KeyUp,
    GetKey
}
