/*
 * Forwards each AbsPreview request to Java through Unity's Android bridge. Each call goes either
 * to the current activity or to an object read from that activity's callBack field. Both handles
 * are fetched lazily and cached. When the handle a method needs is missing, that method does
 * nothing.
 */
using UnityEngine;
using Lime.Unity.Common;

/// <summary>
/// Android 支付实现
/// </summary>
class AndroidPreview : AbsPreview
{
    /// <summary>
    /// Shared by all instances; it stays null after a failed lookup, so the next Activity() call
    /// tries again.
    /// </summary>
    static AndroidJavaObject _mActivity = null;

    private AndroidJavaObject _callback;

    public static AndroidJavaObject Activity()
    {
        if (_mActivity == null)
        {
            try
            {
                AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                _mActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            }
            catch
            {
            }
        }
        return _mActivity;
    }

    /// <summary>
    /// Cached per instance once found; while the activity is unavailable this returns null and
    /// tries again on the next access.
    /// </summary>
    public AndroidJavaObject CallBack
    {
        get
        {
            if (_callback == null && Activity() != null)
                _callback = Activity().Get<AndroidJavaObject>("callBack");
            return _callback;
        }
    }

    public override void OnBackToMenu()
    {
        if (Activity() != null)
        {
            Activity().Call("goBackStart");
        }
    }

    public override void SaveImage(int mapId, int archiveId)
    {
        if (CallBack != null)
        {
            CallBack.Call("saveImage", mapId, archiveId);
        }
    }

    public override void SaveVideo(string path)
    {
        if (CallBack != null)
        {
            CallBack.Call("saveVideo", path);
        }
    }

    public override void Vibrate(int millsec)
    {
        if (Activity() != null)
        {
            Activity().Call("vibrate", millsec);
        }
    }

    /// <summary>
    /// Reports false when the callback is missing or the Java call throws, so a bridge failure
    /// counts as not VIP.
    /// </summary>
    public override bool VIPRequest()
    {
        if (CallBack == null)
            return false;
        try
        {
            return CallBack.Call<bool>("isVip");
        }
        catch { }
        return false;
    }

    public override void IncentiveADRequest()
    {
        if (CallBack != null)
        {
            try
            {
                CallBack.Call("getPaintBucketFormWatchAd");
            }
            catch { }
        }
    }

    public override void ShareImage(int mapId, int archiveId, SharePlatform type)
    {
        if (CallBack != null)
        {
            // SharePlatform crosses to Java as its integer value, so the Java side has to number
            // the platforms the same way.
            CallBack.Call("shareImage", mapId, archiveId, (int)type);
        }
    }

    public override void ShareVideo(string path, SharePlatform type)
    {
        if (CallBack != null)
        {
            CallBack.Call("shareVideo", path, (int)type);
        }
    }

    public override bool VideoAbility()
    {
        // Video is reported as supported from Android API level 21 on; a failed version lookup
        // yields false.
        return AndroidCommon.IsGtEqV21;
    }

    public override void CompleteModelCall()
    {
        if (CallBack != null)
        {
            CallBack.Call("finishGeqOneWork");
        }
    }
}
