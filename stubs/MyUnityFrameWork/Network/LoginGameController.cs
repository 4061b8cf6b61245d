// Stand-in for LoginGameController (MyUnityFrameWork, the game's customised fork): the sign-in to the game server; there is no game server here, so no one is ever signed in.
public static class LoginGameController
{
    public static CallBack<UserLogin2Client> OnUserLogin;

    public static CallBack<UserLogout2Client> OnUserLogout;

    public static bool IsLogin { get; private set; }
}
