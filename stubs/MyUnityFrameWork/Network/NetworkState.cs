// Stand-in for NetworkState (MyUnityFrameWork, the game's customised fork): the network status told to input listeners.
public enum NetworkState
{
    Connecting,
    Connected,
    ConnectBreak,
}
