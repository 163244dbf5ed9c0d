/*
 * Sends error reports and named events to a Java analytics class, passing the current Android
 * activity with each message. Both Java handles are looked up on first use and cached. Any failure
 * during a call is caught and logged as a Unity error instead of being passed on.
 */
using UnityEngine;

namespace Unity.Common
{
    public static class DebugUtils
    {
        static AndroidJavaClass ajc = null;

        private static AndroidJavaClass AJC
        {
            get
            {
                if (ajc == null)
                {
                    // This is created outside a try, but both callers reach it inside their own
                    // try, so a missing Java class ends up in the caller's catch.
                    ajc = new AndroidJavaClass("com.umeng.analytics.MobclickAgent");
                }
                return ajc;
            }
        }

        static AndroidJavaObject curAct = null;

        private static AndroidJavaObject CurAct
        {
            get
            {
                if (curAct == null)
                {
                    AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    curAct = unity.GetStatic<AndroidJavaObject>("currentActivity");
                }
                return curAct;
            }
        }

        public static void ReportError(string msg)
        {
            try
            {
                // The two handles are created lazily here, so the first report also pays for the
                // Java lookups.
                if (AJC != null && CurAct != null)
                {
                    AJC.CallStatic("reportError", CurAct, msg);
                }
            }
            catch (System.Exception)
            {
                Debug.LogError("Unity.Common.DebugUtils.ReportError call error!");
            }
        }

        public static void Event(string tag)
        {
            try
            {
                if (AJC != null && CurAct != null)
                {
                    AJC.CallStatic("onEvent", CurAct, tag);
                }
            }
            catch (System.Exception)
            {
                Debug.LogError("Unity.Common.DebugUtils.Event call error!");
            }
        }
    }
}
