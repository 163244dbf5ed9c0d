/*
 * Unity runs CompanionStartCall once per app start, after the first scene loads, and it calls
 * unityPostCall on the current Android activity. Any exception from the Java bridge is swallowed
 * so that startup goes on.
 */
using UnityEngine;

public static class CompanionStart
{
    [RuntimeInitializeOnLoadMethod]
    public static void CompanionStartCall()
    {
        try
        {
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject Activity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            if (Activity != null)
            {
                Activity.Call("unityPostCall");
            }
        }
        catch { }
    }
}
