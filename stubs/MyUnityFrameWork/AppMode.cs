// Stand-in for the framework's AppMode (MyUnityFrameWork): the build mode ApplicationManager.m_AppMode names.
/// <summary>
/// Build mode of the application (ApplicationManager.m_AppMode).
/// </summary>
public enum AppMode
{
    Developing,
    QA,
    Release
}
