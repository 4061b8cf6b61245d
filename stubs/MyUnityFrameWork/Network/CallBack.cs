// Stand-in for CallBack<T> and CallBack<T, T1> (MyUnityFrameWork, the game's customised fork): the framework's general callback types.
public delegate void CallBack<T>(T t);

public delegate void CallBack<T, T1>(T t, T1 t1);
