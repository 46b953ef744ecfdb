// Stand-in for the Unity engine's Android bridge, AndroidJavaObject and AndroidJavaClass (not the engine): on the Android platform only, it prints what the Java side would do.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private string mClassName;
        private object mValue;

        public AndroidJavaObject(string className, params object[] args)
        {
            if (Application.platform != RuntimePlatform.Android)
            {
                throw new Exception("JNI: the Android bridge is only available on the Android platform");
            }
            mClassName = className;
            mValue = args.Length > 0 ? args[0] : null;
        }

        // An int field is Toast.LENGTH_SHORT (0); any other field is an object.
        public T GetStatic<T>(string fieldName)
        {
            object v = typeof(T) == typeof(int) ? 0 : new AndroidJavaObject(fieldName);
            return (T)v;
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            object v = null;
            if (mClassName == "android.os.SystemClock" && methodName == "elapsedRealtime")
            {
                v = Environment.TickCount64;
            }
            else if (methodName == "makeText")
            {
                v = new AndroidJavaObject("android.widget.Toast", ((AndroidJavaObject)args[1]).mValue);
            }
            return (T)v;
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return (T)(object)new AndroidJavaObject(methodName);
        }

        public void Call(string methodName, params object[] args)
        {
            if (mClassName == "android.widget.Toast" && methodName == "show")
            {
                Console.WriteLine("Toast: " + mValue);
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
