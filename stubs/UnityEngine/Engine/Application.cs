// Stand-in for UnityEngine.Application (Unity engine): settable data paths, fixed version/platform, no network, Quit as a flag.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum SystemLanguage
    {
        Afrikaans = 0,
        Arabic = 1,
        Basque = 2,
        Belarusian = 3,
        Bulgarian = 4,
        Catalan = 5,
        Chinese = 6,
        Czech = 7,
        Danish = 8,
        Dutch = 9,
        English = 10,
        Estonian = 11,
        Faroese = 12,
        Finnish = 13,
        French = 14,
        German = 15,
        Greek = 16,
        Hebrew = 17,
        Icelandic = 19,
        Indonesian = 20,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Latvian = 24,
        Lithuanian = 25,
        Norwegian = 26,
        Polish = 27,
        Portuguese = 28,
        Romanian = 29,
        Russian = 30,
        SerboCroatian = 31,
        Slovak = 32,
        Slovenian = 33,
        Spanish = 34,
        Swedish = 35,
        Thai = 36,
        Turkish = 37,
        Ukrainian = 38,
        Vietnamese = 39,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42,
        Hungarian = 18
    }

    public class Application
    {
        private static string s_PersistentDataPath;
        private static string s_DataPath;
        private static string s_CreatedPersistentPath;

        /// <summary>
        /// Set by Quit(); the host reads it and stops.
        /// </summary>
        public static bool QuitRequested { get; private set; }

        /// <summary>
        /// Default: &lt;current dir&gt;/PersistentData (created when read). Settable by host and tests.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    s_PersistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData").Replace('\\', '/');
                }
                if (s_CreatedPersistentPath != s_PersistentDataPath)
                {
                    Directory.CreateDirectory(s_PersistentDataPath);
                    s_CreatedPersistentPath = s_PersistentDataPath;
                }
                return s_PersistentDataPath;
            }
            set
            {
                // Unity's persistentDataPath and dataPath are read-only. Here both can be set,
                // with backslashes turned to slashes and trailing slashes trimmed.
                s_PersistentDataPath = value == null ? null : value.Replace('\\', '/').TrimEnd('/');
            }
        }

        /// <summary>
        /// Default: the nearest "Assets" folder holding "Resources", searched upward from the
        /// current directory, then from the program's folder. Settable by host and tests.
        /// </summary>
        public static string dataPath
        {
            get
            {
                if (s_DataPath == null)
                {
                    s_DataPath = FindAssets(Directory.GetCurrentDirectory())
                        ?? FindAssets(AppContext.BaseDirectory)
                        ?? Path.Combine(Directory.GetCurrentDirectory(), "Assets");
                    s_DataPath = s_DataPath.Replace('\\', '/');
                }
                return s_DataPath;
            }
            set
            {
                s_DataPath = value == null ? null : value.Replace('\\', '/').TrimEnd('/');
            }
        }

        private static string FindAssets(string start)
        {
            for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                string assets = Path.Combine(dir.FullName, "Assets");
                if (Directory.Exists(Path.Combine(assets, "Resources")))
                {
                    return assets;
                }
            }
            return null;
        }

        public static string version
        {
            // This value is fixed. Unity returns the version set in the project's player settings.
            get { return "1.0.0"; }
        }

        /// <summary>
        /// The editor platform of the machine it runs on (Linux, Windows or macOS).
        /// </summary>
        public static RuntimePlatform platform
        {
            // This always gives an editor value for the host OS. A built Unity player reports its
            // player platform instead.
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    return RuntimePlatform.WindowsEditor;
                }
                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                {
                    return RuntimePlatform.OSXEditor;
                }
                return RuntimePlatform.LinuxEditor;
            }
        }

        public static SystemLanguage systemLanguage
        {
            // This is always English, whatever the OS language is. Unity reads the language from
            // the system.
            get { return SystemLanguage.English; }
        }

        /// <summary>
        /// Nothing here reaches a network.
        /// </summary>
        public static NetworkReachability internetReachability
        {
            // This value is fixed. Unity reports the device's actual connection.
            get { return NetworkReachability.NotReachable; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; }

        public static void Quit()
        {
            Quit(0);
        }

        /// <summary>
        /// Sets QuitRequested and sends OnApplicationQuit to live scripts.
        /// </summary>
        public static void Quit(int exitCode)
        {
            // exitCode is ignored, and nothing ends the process except a host that reads
            // QuitRequested. A Unity player closes instead.
            if (QuitRequested)
            {
                return;
            }
            QuitRequested = true;
            Lifecycle.Broadcast("OnApplicationQuit", null);
        }

        internal static void ResetState()
        {
            QuitRequested = false;
            targetFrameRate = -1;
            runInBackground = false;
        }
    }
}
