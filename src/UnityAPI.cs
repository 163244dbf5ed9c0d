/*
 * Receives string messages from the Android side through the GameObject named UnityAPI, and
 * forwards game requests back to the platform bridge. Android messages pack two values as "a#b".
 * StartGame stores the map and archive ids in static fields, and the later share, save and
 * completion calls reuse them. CompleteModelCall reaches the bridge only once per StartGame,
 * because _validCall is cleared after use.
 */
using UnityEngine;
using LightBlock;

/// <summary>
/// VU提供方法接口
/// </summary>
public class UnityAPI : MonoBehaviour
{
    const string CallName = "UnityAPI";

    /// <summary>
    /// 分享 Video
    /// </summary>
    public static string ShareVideoPath
    {
        get
        {
            // Map 7 gives UserSaved/7.mp4; the archive id is not part of the name, so all archives
            // of one map share the file.
            return PathUtils.ToShareVideoPath(_mMapId + ".mp4");
        }
    }

    static bool _validCall = false;

    static int _mMapId = 0;
    static int _mArchiveId = 0;

    static readonly AbsPreview _platform = new AndroidPreview();

    /// <summary>
    /// 对象初始化
    /// </summary>
    private void Start()
    {
        // Renaming the object to CallName lets messages addressed by that name, as
        // UnitySendMessage addresses them, find this component.
        name = CallName;
        Screen.fullScreen = false;
    }

    /// <summary>
    /// Android 端调用
    /// 启动App
    /// </summary>
    /// <param name="param">model_id#archive_id</param>
    public void StartGame(string param)
    {
        // Set before parsing, so CompleteModelCall is armed even when the parameter fails to
        // parse.
        _validCall = true;
        // The VIP state is refreshed from the bridge before the game scene starts.
        VIPRequest();
        if (GetMapInfo(param))
            SceneRoot.Instance.StartVoxelGame(_mMapId, _mArchiveId);
    }

    private string[] SplitParam(string param)
    {
        return param.Split('#');
    }

    /// <summary>
    /// Android 端调用
    /// 解析参数
    /// </summary>
    /// <param name="param">当前地图的Id</param>
    /// <returns></returns>
    private bool GetMapInfo(string param)
    {
        bool flag = false;
        var infos = SplitParam(param);
        // Only exactly two parts count: "7#3" gives map 7 and archive 3, while "7" or "7#3#1" is
        // rejected. A part that does not parse leaves its id at 0, yet the method still returns
        // true.
        if (infos != null && infos.Length == 2)
        {
            int.TryParse(infos[0], out _mMapId);
            int.TryParse(infos[1], out _mArchiveId);
            flag = true;
        }
        else
        {
            Debug.LogError(" 地图参数解析错误：" + param);
        }
        return flag;
    }

    /// <summary>
    /// Android 端调用。奖励涂色笔刷
    /// </summary>
    /// <param name="param">涂色笔刷数量</param>
    public void Reward(string param)
    {
        var str = SplitParam(param);
        if (str != null && str.Length == 2)
        {
            // Only reward type "1" is handled: "1#5" passes the string "5" to UserDataMgr and
            // refreshes the batch paint count. Other types are ignored.
            switch (str[0])
            {
                case "1":
                    UserDataMgr.Instance.Add(str[1]);
                    ShowBatchPaintState();
                    break;
                default:
                    break;
            }
        }
        else
        {
            Debug.Log("奖励参数 解析错误!");
        }
    }

    /// <summary>
    /// Android 端调用。设置为VIP。可使用批量填充
    /// </summary>
    /// <param name="param"></param>
    public void SubVIP(string param)
    {
        UserDataMgr.Instance.VIP = true;
        ShowBatchPaintState();
    }

    private static void ShowBatchPaintState()
    {
        if (SceneRoot.Instance.RoomUI != null) SceneRoot.Instance.RoomUI.ShowBatchPaintCount();
    }

    /// <summary>
    /// 设置广告偏移位置
    /// </summary>
    public void SetBannerOffset(string param)
    {
        var arr = SplitParam(param);
        if (arr == null || arr.Length != 2)
            return;
        int have = 0; float offset = 0;
        // "1#120.5" passes true and 120.5; a first part of 0 or less passes false; if either part
        // fails to parse, the call is skipped.
        if (int.TryParse(arr[0], out have) && float.TryParse(arr[1], out offset))
        {
            if (SceneRoot.Instance.RoomUI != null)
            {
                SceneRoot.Instance.RoomUI.SetDummyOffset(have > 0, offset);
            }
        }
    }

    /// <summary>
    /// 调整Canvars
    /// </summary>
    public void ResizeUnityCanvas(string param = "900#1024")
    {
        var arr = SplitParam(param);
        if (arr == null || arr.Length != 2)
            return;
        int width = 0; int height = 0;
        // Called without an argument, the default "900#1024" resizes the canvas to width 900 and
        // height 1024.
        if (int.TryParse(arr[0], out width) && int.TryParse(arr[1], out height))
        {
            UIRootMgr.Instance.ResizeCanvas(width, height);
        }
    }

    /// <summary>
    /// Unity.android端回调
    /// </summary>
    public static void OnBackToMenu()
    {
        if (_platform != null)
            _platform.OnBackToMenu();
    }

    /// <summary>
    /// 视频硬件支持
    /// </summary>
    public static bool SupportVideo()
    {
        // With the AndroidPreview held in _platform, this is true only from Android API level 21
        // on.
        return _platform != null ? _platform.VideoAbility() : true;
    }

    /// <summary>
    /// Unity.android端回调
    /// </summary>
    /// <param name="type"></param>
    public static void ShareImage(SharePlatform type)
    {
        if (_platform != null)
        {
            // LocalSave saves to the device instead of sharing; every other platform value goes to
            // the share call with the stored ids.
            if (type == SharePlatform.LocalSave)
                _platform.SaveImage(_mMapId, _mArchiveId);
            else _platform.ShareImage(_mMapId, _mArchiveId, type);
        }
    }

    /// <summary>
    /// Unity.android端回调
    /// </summary>
    /// <param name="type"></param>
    public static void ShareVideo(SharePlatform type)
    {
        if (_platform != null)
        {
            if (type == SharePlatform.LocalSave)
                _platform.SaveVideo(ShareVideoPath);
            else _platform.ShareVideo(ShareVideoPath, type);
        }
    }

    /// <summary>
    /// Unity.android端回调
    /// </summary>
    public static void SaveImage()
    {
        if (_platform != null)
            _platform.SaveImage(_mMapId, _mArchiveId);
    }

    public static void Vibrate(int msec)
    {
        if (_platform != null)
            _platform.Vibrate(msec);
    }

    public static void VIPRequest()
    {
        // Overwrites the stored VIP flag, so a bridge failure turns VIP off rather than leaving it
        // unchanged.
        UserDataMgr.Instance.VIP = _platform != null ? _platform.VIPRequest() : false;
        ShowBatchPaintState();
    }

    public static void IncentiveADRequest()
    {
        if (_platform != null) _platform.IncentiveADRequest();
    }

    public static void CompleteModelCall()
    {
        // Clearing _validCall makes later calls do nothing until StartGame arms it again.
        if (_validCall && _platform != null) { _platform.CompleteModelCall(); _validCall = false; }
    }
}
