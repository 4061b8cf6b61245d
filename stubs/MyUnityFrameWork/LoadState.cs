// Stand-in for the framework's LoadState (MyUnityFrameWork): the load progress that LoadMgr's WWWLoadCallBack names; nothing reads a member of it.
public class LoadState
{
}
