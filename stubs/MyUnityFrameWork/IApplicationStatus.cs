// Stand-in for IApplicationStatus (MyUnityFrameWork, the game's customised fork): an abstract class despite its name, base of the game's statuses.
/// <summary>
/// One application status (AppInitStatus, MainMenuStatus ...). ApplicationStatusManager creates each status once and
/// keeps it; subclasses override the steps they need.
/// </summary>
public abstract class IApplicationStatus
{
    /// <summary>
    /// Called once, when the status object is first created (before its first OnEnterStatus).
    /// </summary>
    public virtual void OnCreate()
    {
    }

    /// <summary>
    /// Called each time the application enters this status.
    /// </summary>
    public virtual void OnEnterStatus()
    {
    }

    /// <summary>
    /// Called when the application leaves this status for another one (or enters it again).
    /// </summary>
    public virtual void OnExitStatus()
    {
    }

    /// <summary>
    /// Called every frame while this is the current status.
    /// </summary>
    public virtual void OnUpdate()
    {
    }
}
