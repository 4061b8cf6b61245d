// Stand-in for UnityEngine.SystemInfo (Unity engine): plain device values; the unique id is a GUID kept in persistentDataPath.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType
    {
        OpenGLES2 = 8,
        OpenGLES3 = 11,
        Null = 4,
        OpenGLCore = 17,
        Vulkan = 21
    }
}

namespace UnityEngine
{
    public sealed class SystemInfo
    {
        private const string DeviceIdFile = "DeviceUniqueIdentifier.txt";

        private static string s_DeviceIdPath;
        private static string s_DeviceId;

        /// <summary>
        /// Generated once per persistentDataPath and kept in a file there.
        /// </summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string folder = Application.persistentDataPath;
                if (s_DeviceIdPath == folder && s_DeviceId != null)
                {
                    return s_DeviceId;
                }
                // Unity derives this id from the device itself. This stub makes a random GUID and
                // keeps it in a file, so an empty or new persistentDataPath yields a new id.
                string file = Path.Combine(folder, DeviceIdFile);
                string id = File.Exists(file) ? File.ReadAllText(file).Trim() : null;
                if (string.IsNullOrEmpty(id))
                {
                    id = Guid.NewGuid().ToString("N");
                    File.WriteAllText(file, id);
                }
                s_DeviceIdPath = folder;
                s_DeviceId = id;
                return id;
            }
        }

        public static string deviceModel
        {
            get { return "PC"; }
        }

        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription; }
        }

        public static string processorType
        {
            get { return RuntimeInformation.ProcessArchitecture.ToString(); }
        }

        public static int processorCount
        {
            get { return Environment.ProcessorCount; }
        }

        /// <summary>
        /// This and the values below are fixed here (8192 MB, 1024 MB, shader level 50, the Null
        /// device, model "PC"); Unity reports the real hardware.
        /// </summary>
        public static int systemMemorySize
        {
            get { return 8192; }
        }

        public static int graphicsMemorySize
        {
            get { return 1024; }
        }

        public static int graphicsShaderLevel
        {
            get { return 50; }
        }

        public static UnityEngine.Rendering.GraphicsDeviceType graphicsDeviceType
        {
            get { return UnityEngine.Rendering.GraphicsDeviceType.Null; }
        }

        internal static void ResetCache()
        {
            s_DeviceIdPath = null;
            s_DeviceId = null;
        }
    }
}
