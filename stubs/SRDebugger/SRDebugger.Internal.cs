// Stand-in for SRDebugger.Internal.OptionDefinition (SRDebugger): named only by the debugger's service interfaces in src/SRDebugger.
namespace SRDebugger.Internal
{
    public sealed class OptionDefinition
    {
    }
}
