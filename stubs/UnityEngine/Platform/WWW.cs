// Stand-in for UnityEngine.WWW (Unity engine): the old web request; nothing connects, so it ends at once with an error.
namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        public WWW(string url)
        {
            this.url = url;
        }

        public string url { get; private set; }

        public bool isDone
        {
            get { return true; }
        }

        public string error
        {
            get { return "Cannot connect to destination host"; }
        }

        public string text
        {
            get { return ""; }
        }

        public byte[] bytes
        {
            get { return new byte[0]; }
        }

        public float progress
        {
            get { return 1f; }
        }

        public override bool keepWaiting
        {
            get { return false; }
        }

        public void Dispose()
        {
        }
    }
}
