/*
 * Declares the service interfaces the debugger exposes: bug report sending, the debug camera, the
 * panel, the trigger, the docked console, PIN entry and pinned UI, plus their callback delegates.
 * Bug reports report back through two callbacks, one for completion with an error message and one
 * for float progress. The panel and pinned-UI services raise events that pass the service or the
 * option together with a bool state.
 */
namespace SRDebugger.Services {
  public delegate void BugReportCompleteCallback(bool didSucceed, string errorMessage);

  public delegate void BugReportProgressCallback(float progress);

  public delegate void ConsoleUpdatedEventHandler(IConsoleService console);

  public interface IBugReportService {
    /// <summary>
    /// progressCallback defaults to null, so a caller can omit it and pass only the completion
    /// handler.
    /// </summary>
    void SendBugReport(BugReport report, BugReportCompleteCallback completeHandler, BugReportProgressCallback progressCallback = null);
  }

  public interface IDebugCameraService {
    UnityEngine.Camera Camera {
      get;
    }
  }

  public interface IDebugPanelService {
    bool IsLoaded {
      get;
    }

    bool IsVisible {
      get;
      set;
    }

    /// <summary>
    /// The tab is nullable, so the panel can report that no tab is active.
    /// </summary>
    System.Nullable<DefaultTabs> ActiveTab {
      get;
    }

    event System.Action<IDebugPanelService, bool> VisibilityChanged;
    void Unload();
    void OpenTab(DefaultTabs tab);
  }

  public interface IDebugTriggerService {
    bool IsEnabled {
      get;
      set;
    }

    PinAlignment Position {
      get;
      set;
    }
  }

  public interface IDockConsoleService {
    bool IsVisible {
      get;
      set;
    }

    bool IsExpanded {
      get;
      set;
    }

    ConsoleAlignment Alignment {
      get;
      set;
    }
  }

  public interface IPinEntryService {
    bool IsShowingKeypad {
      get;
    }
    /// <summary>
    /// allowCancel defaults to true. The required PIN is a list of ints.
    /// </summary>
    void ShowPinEntry(System.Collections.Generic.IList<int> requiredPin, string message, PinEntryCompleteCallback callback, bool allowCancel = true);
    /// <summary>
    /// Calling this overload triggers a compiler warning, and per its attribute blockInput is
    /// ignored.
    /// </summary>
    [System.ObsoleteAttribute("blockInput param is deprecated (and ignored), please use overload without it.")]
    void ShowPinEntry(System.Collections.Generic.IList<int> requiredPin, string message, PinEntryCompleteCallback callback, bool blockInput, bool allowCancel);
  }

  public interface IPinnedUIService {
    event System.Action<SRDebugger.Internal.OptionDefinition, bool> OptionPinStateChanged;
    bool IsProfilerPinned {
      get;
      set;
    }
    /// <summary>
    /// order defaults to -1 when the caller does not give a position.
    /// </summary>
    void Pin(SRDebugger.Internal.OptionDefinition option, int order = -1);
    void Unpin(SRDebugger.Internal.OptionDefinition option);
    void UnpinAll();
    bool HasPinned(SRDebugger.Internal.OptionDefinition option);
  }
}
