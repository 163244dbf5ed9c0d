/*
 * Reads Android version data through the Java class android.os.Build$VERSION. The class handle is
 * cached under a lock, and the SDK level is cached after the first good read. The constants are
 * Android API level numbers, used in comparisons such as IsGtEqV21.
 */
using UnityEngine;

namespace Lime.Unity.Common
{
    public static class AndroidCommon
    {
        public const int ICE_CREAM_SANDWICH = 14;
        public const int ICE_CREAM_SANDWICH_MR1 = 15;
        public const int JELLY_BEAN = 16;
        public const int JELLY_BEAN_MR1 = 17;
        public const int JELLY_BEAN_MR2 = 18;
        public const int KITKAT = 19;
        public const int KITKAT_WATCH = 20;
        public const int LOLLIPOP = 21;
        public const int LOLLIPOP_MR1 = 22;
        public const int M = 23;
        public const int N = 24;
        public const int N_MR1 = 25;
        public const int O = 26;
        public const int O_MR1 = 27;

        static readonly object LOCKER = new object();
        static int _SDK_INT = -1;
        static AndroidJavaClass _verInfo = null;

        public static int SDK_INT
        {
            get
            {
                // A value below 1 means not read yet or a failed read, so a failure leaves -1 and
                // is tried again on the next access.
                if (_SDK_INT < 1)
                {
                    try
                    {
                        _SDK_INT = GetVerInfo().GetStatic<int>("SDK_INT");
                    }
                    catch { }
                }

                return _SDK_INT;
            }
        }

        public static string RELEASE
        {
            get { return GetVerInfo().GetStatic<string>("RELEASE"); }
        }

        public static string BASE_OS
        {
            get { return GetVerInfo().GetStatic<string>("BASE_OS"); }
        }

        public static bool IsGtEqV21
        {
            get
            {
                // A failed lookup keeps SDK_INT at -1, which makes this false.
                return SDK_INT >= LOLLIPOP;
            }
        }

        static AndroidJavaClass GetVerInfo()
        {
            if (_verInfo != null)
            {
                return _verInfo;
            }

            // Double-checked: once the class is cached, the unlocked test skips the lock, and the
            // second test inside the lock stops two threads from both creating it.
            lock (LOCKER)
            {
                if (_verInfo == null)
                {
                    try
                    {
                        _verInfo = new AndroidJavaClass("android.os.Build$VERSION");
                    }
                    catch { }
                }
            }
            return _verInfo;
        }
    }
}
