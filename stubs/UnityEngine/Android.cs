// Stand-in for the Unity engine's Android bridge (UnityEngine.AndroidJavaObject and friends): every Java call is
// printed as "[host] method(args)" and answers the type's default; not the real engine.
using System;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal readonly string javaName;
        public AndroidJavaObject(string className, params object[] args) { javaName = className; }

        static string Arg(object a)
        {
            switch (a)
            {
                case null: return "null";
                case AndroidJavaObject o: return o.javaName;
                case byte[] b: return "byte[" + b.Length + "]";
                case bool f: return f ? "true" : "false";
                case IFormattable n: return n.ToString(null, CultureInfo.InvariantCulture);
                default: return a.ToString();
            }
        }

        static void Print(string method, object[] args)
        {
            StandIn.Output?.Invoke("[host] " + method + "(" + string.Join(", ", (args ?? new object[0]).Select(Arg)) + ")");
        }

        static T Answer<T>(string name)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(name) : default(T);
        }

        public void Call(string methodName, params object[] args) { Print(methodName, args); }
        /// <summary>
        /// Every call only prints; the generic forms answer default(T), or a new object named after
        /// the method when T is AndroidJavaObject, where Unity invokes the Java method through JNI.
        /// </summary>
        public T Call<T>(string methodName, params object[] args) { Print(methodName, args); return Answer<T>(methodName); }
        public void CallStatic(string methodName, params object[] args) { Print(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { Print(methodName, args); return Answer<T>(methodName); }
        public T Get<T>(string fieldName) { return Answer<T>(fieldName); }
        public T GetStatic<T>(string fieldName) { return Answer<T>(fieldName); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class AndroidJNI
    {
        public static int AttachCurrentThread() { return 0; }
        public static int DetachCurrentThread() { return 0; }
    }
}
