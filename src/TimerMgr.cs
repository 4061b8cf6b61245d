/// <summary>
/// Timer callback. Because of params, callers can pass any number of objects, or none, which arrive
/// as one array.
/// </summary>
public delegate void TimerCallBack(params object[] l_objs);
