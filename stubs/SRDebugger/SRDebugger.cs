// Stand-in for SRDebugger.PinAlignment (SRDebugger): named only by the debugger's service interfaces in src/SRDebugger.
namespace SRDebugger
{
    public enum PinAlignment
    {
    }
}
