/*
 * Holds a process-wide debug flag, false until something sets it.
 */
namespace ByteDance.Union
{
 public static class GlobalUtil
    {
        public static bool IsDebug
        {
            get => isDebug;
            set => isDebug = value;
        }

        private static bool isDebug;
    }
}
