// Stand-in for UnityEngine.WWW (Unity engine): the old web request; nothing connects, and it never waits.
namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        public override bool keepWaiting
        {
            get { return false; }
        }
    }
}
