// Stand-in for UnityEngine.AndroidJavaObject (Unity engine): no Java VM here; calls return defaults.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal AndroidJavaObject()
        {
        }

        /// <summary>
        /// There is no Android runtime: a call does nothing and returns the type's default.
        /// </summary>
        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return default(ReturnType);
        }

        public void Dispose()
        {
        }
    }
}
