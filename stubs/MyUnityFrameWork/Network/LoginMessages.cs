// Stand-in for User, UserLogin2Client and UserLogout2Client (MyUnityFrameWork, the game's customised fork): the game server's sign-in messages.
public class User
{
    public string userID;
}

public class UserLogin2Client : CodeMessageBase
{
    public bool reloginState;
    public User user;

    public override void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}

public class UserLogout2Client : CodeMessageBase
{
    public override void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}
