// Part of the plain stand-in for the Unity engine: the Android bridge, with no JVM behind it.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        // No Java object exists here: static fields read as default (no "currentActivity"),
        // calls do nothing and typed calls give default.
        public T GetStatic<T>(string fieldName)
        {
            return default;
        }

        public void CallStatic(string methodName, params object[] args)
        {
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return default;
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }
    }
}
