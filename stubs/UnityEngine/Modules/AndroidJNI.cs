// Stand-in for Unity's Android Java bridge (UnityEngine.AndroidJNIModule) off Android, as in the editor on a
// desktop: raw JNI look-ups answer null pointers, and making a Java object throws, which the callers catch.
using System;

namespace UnityEngine
{
#pragma warning disable CS8981 // Unity's name
#pragma warning disable CS8981 // the name is Unity's
    public struct jvalue
    {
    }

    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            throw new Exception("JNI: Init'd AndroidJavaObject with null ptr! (" + className + " is only available on Android)");
        }

        /// <summary>
        /// Every constructor in this stub throws, so no instance ever reaches this body, which
        /// returns default(T); on Android, Unity calls the named Java method instead.
        /// </summary>
        public T Call<T>(string methodName, params object[] args)
        {
            return default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            return default(T);
        }

        public IntPtr GetRawObject()
        {
            return IntPtr.Zero;
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    public static class AndroidJNI
    {
        public static IntPtr FindClass(string name)
        {
            return IntPtr.Zero;
        }

        public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
        {
            return IntPtr.Zero;
        }

        public static string CallStringMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
        {
            return null;
        }
    }

    public static class AndroidJNIHelper
    {
        public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature)
        {
            return IntPtr.Zero;
        }
    }
}
