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
