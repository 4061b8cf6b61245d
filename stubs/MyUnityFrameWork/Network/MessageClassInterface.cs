// Stand-in for MessageClassInterface (MyUnityFrameWork, the game's customised fork): a message from the game server that raises its own event when received.
public interface MessageClassInterface
{
    void DispatchMessage();
}
