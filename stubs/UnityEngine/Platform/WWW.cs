// Stand-in for UnityEngine.WWW (Unity engine): the old web request; nothing connects, so it ends at once with an error.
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
