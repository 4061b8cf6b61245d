// Stand-in for SRDebugger.Services.IConsoleService, BugReport and PinEntryCompleteCallback (SRDebugger): named only by the debugger's service interfaces in src/SRDebugger.
namespace SRDebugger.Services
{
    public interface IConsoleService
    {
    }

    public class BugReport
    {
    }

    public delegate void PinEntryCompleteCallback(bool validPinEntered);
}
