/*
 * Declares debugger enums, a version string constant, and two delegates: one for completion
 * success and one for visibility changes.
 */
namespace SRDebugger {
  public delegate void ActionCompleteCallback(bool success);

  public enum ConsoleAlignment : int {
    Top = 0,
    Bottom = 1,
  }

  public enum DefaultTabs : int {
    SystemInformation = 0,
    Options = 1,
    Console = 2,
    Profiler = 3,
    BugReporter = 4,
  }

  public static class VersionInfo {
    public const string Version = "1.6.2";
  }

  public delegate void VisibilityChangedDelegate(bool isVisible);
}
