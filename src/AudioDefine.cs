public enum VolumeFadeType
{
    FadeIn,
    FadeOut,
    FadeOut2In
}

/// <summary>
/// Delay and Complete are states with no matching VolumeFadeType member.
/// </summary>
public enum VolumeFadeStateType
{
    FadeIn,
    FadeOut,
    Delay,
    Complete
}

/// <summary>
/// Sound ids (CFG_Sound) of the result and upgrade sounds; callers cast them to int. 9 and 10
/// are the lose and win sounds the result windows play by number.
/// </summary>
public enum SoundType
{
    GameFail = 9,
    GameSuccess = 10,
    UnlockOrUpgrade = 15
}

/// <summary>
/// Sound ids (CFG_Sound) of the battle window, int constants because SoundManager.PlaySound takes
/// an int. Win and fail share the result windows' 10 and 9.
/// </summary>
public static class GameSoundEnum
{
    public const int Effect_fail = 9;
    public const int Effect_win = 10;
    public const int Effect_yourTurn = 11;
    public const int Effect_timeWarning = 12;
    public const int Effect_killMarble = 13;
    public const int Effect_killMarble2 = 14;
}
