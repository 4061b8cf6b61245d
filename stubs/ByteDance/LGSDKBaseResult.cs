// Stand-in for ByteDance.Union.LGSDKBaseResult and its result subclasses (ByteDance LightGame SDK): an error number with its message.
namespace ByteDance.Union
{
    public class LGSDKBaseResult
    {
        public int Errno;
        public string ErrMsg;
    }

    public class LGAntiAddictionGlobalResult : LGSDKBaseResult
    {
        /// <summary>
        /// Errno of the reminder given before play time runs out; CanPlayTime then holds the minutes left.
        /// </summary>
        public const int CODE_ANTI_PRE_REMINDER = -5001;

        public bool ExitApp;
        public int CanPlayTime;
    }

    public class LGAIVideoEditorShareResult : LGSDKBaseResult
    {
    }

    public class LGDouYinShareResult : LGSDKBaseResult
    {
    }

    public class LGScreenRecordResult : LGSDKBaseResult
    {
    }
}
