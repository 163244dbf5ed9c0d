/*
 * On Awake it sets the static Instance, initialises the loading, language and user-data managers,
 * and builds the room UI, camera manager and voxel model. Escape goes through the RETURNBTNCALL
 * chain, whose trail call raises BACKTOMENU. BackToMenu saves the model and a preview, then hands
 * control back to the host. ShotType tracks a running screenshot or recording: ReviewShot starts
 * one, LateUpdate feeds recording frames, and StopReviewShot, PauseShot and VideoComplete end it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using LightBlock;

/// <summary>
/// 场景根: 初始化各管理器, 开始游戏, 返回菜单, 返回键与截图录屏
/// </summary>
public class SceneRoot : MonoBehaviour
{
    public static SceneRoot Instance = null;

    public RoomUI RoomUI { get; private set; }
    public CameraMgr CameraMgr { get; private set; }
    public VoxelModel VM { get; private set; }
    public ShotType ShotType { get; private set; }

    private int _mapId;
    private int _archiveId;
    private FramePixelDec _dec;
    private UnityAction<bool> _shotCall;

    void Awake()
    {
        // Instance is set before the other initialisation, so code reached from these calls, such
        // as BackgroundCfg, can already use it.
        Instance = this;
        LoadAssetsMgr.Instance.Init(this);
        MultiLanguage.Instance.Init();
        UserDataMgr.Instance.Init();
        RoomUI = new RoomUI(UIRootMgr.Instance.GetLayer(UILayers.Middle).Find("RoomUI"));
        // Camera.main finds only a camera tagged MainCamera.
        CameraMgr = new CameraMgr(Camera.main);
        VM = new VoxelModel(transform);

        EventMgr.Instance.RegisterEvent(EventID.BACKTOMENU, BackToMenu);
        // 返回键依次交给打开的面板, 没有面板接住时回到菜单
        EventMgr.Instance.RegisterTrailEvent(EventID.RETURNBTNCALL, ReturnBtnTrailCall);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            EventMgr.Instance.ThrowLinkEvent(EventID.RETURNBTNCALL, true);
        }
    }

    void LateUpdate()
    {
        // 录屏中每帧送一张画面
        if (ShotType == ShotType.Video)
        {
            Texture2D tex = Capture();
            _dec.Decode(tex.GetRawTextureData());
            // Each frame's texture is destroyed right after it is handed to the decoder, so
            // recording does not pile up textures.
            Destroy(tex);
        }
    }

    /// <summary>
    /// 开始游戏: 模型, 该模型保存的背景色, 房间UI的开场动画
    /// </summary>
    public void StartVoxelGame(int mapId, int archiveId)
    {
        _mapId = mapId;
        _archiveId = archiveId;
        VM.NewVoxelModel(mapId, archiveId, true);
        RoomUI.SetBGColor(PathUtils.ToModelName(mapId, archiveId, false));
        RoomUI.InitAnchorPlay();
    }

    private void ReturnBtnTrailCall(bool state)
    {
        // Only a true state returns to the menu; the Escape press in Update raises the chain with
        // true.
        if (state)
        {
            EventMgr.Instance.ThrowEvent(EventID.BACKTOMENU);
        }
    }

    /// <summary>
    /// 返回菜单: 保存进度和预览图, 隐藏模型, 通知宿主
    /// </summary>
    private void BackToMenu(params object[] param)
    {
        // The model is saved and the preview captured while the model is still shown; the model is
        // hidden only afterwards, and the host is told last.
        VM.SaveToMenu();
        Texture2D tex = Capture();
        tex.EncodeToPNG().SavePreview(_mapId, _archiveId);
        Destroy(tex);
        VM.HideToMenu();
        UnityAPI.OnBackToMenu();
    }

    /// <summary>
    /// 相机画面读入纹理
    /// </summary>
    private Texture2D Capture()
    {
        // Render runs first so ReadPixels copies the current camera image over the full screen;
        // Apply uploads the copied pixels.
        CameraMgr.MainCamera.Render();
        Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        tex.Apply();
        return tex;
    }

    /// <summary>
    /// 成品截图或录屏, 结束后回调; 回调参数表示是否为视频 (ReviewUI.ShotCall 据此分享视频或图片)
    /// </summary>
    public void ReviewShot(UnityAction<bool> call, bool image)
    {
        // For an image the capture waits for the end of the frame. For a video without host
        // support nothing starts, ShotType is unchanged and call is never invoked.
        if (image)
        {
            ShotType = ShotType.Capture;
            StartCoroutine(CaptureShot(call));
        }
        else if (UnityAPI.SupportVideo())
        {
            _shotCall = call;
            _dec = new FramePixelDec(Screen.width, Screen.height, 30, TextureFormat.RGBA32, UnityAPI.ShareVideoPath, VideoComplete);
            byte[] mark = Resources.Load<Texture2D>("ui/watermark").EncodeToPNG();
            _dec.SetWatermark(mark, mark.Length);
            // ShotType becomes Video only when the decoder reports success; otherwise it is None
            // and LateUpdate sends no frames.
            ShotType = _dec.Success ? ShotType.Video : ShotType.None;
        }
    }

    private IEnumerator CaptureShot(UnityAction<bool> call)
    {
        yield return new WaitForEndOfFrame();
        Texture2D tex = Capture();
        Texture2D mark = Resources.Load<Texture2D>("ui/watermark");
        Color32[] pixels = tex.GetPixels32();
        // The watermark is painted into the pixel array, which is then written back before
        // encoding.
        TextureTool.PaintedMark(tex.width, tex.height, pixels, mark.width, mark.height, mark.GetPixels32());
        tex.SetPixels32(pixels);
        tex.EncodeToPNG().SaveCapture(_mapId, _archiveId);
        Destroy(tex);
        ShotType = ShotType.None;
        // false tells the caller the result is an image.
        call(false);
    }

    /// <summary>
    /// 回顾播放结束: 录屏收尾, 编码完成后回调
    /// </summary>
    public void StopReviewShot()
    {
        if (ShotType == ShotType.Video)
        {
            ShotType = ShotType.None;
            // Finishing the encode leads to VideoComplete, which calls back with true for a video.
            _dec.SetComplete(true);
        }
    }

    /// <summary>
    /// 回顾被取消: 停止录屏
    /// </summary>
    public void PauseShot()
    {
        if (_dec != null)
        {
            _dec.Stop();
            _dec.Dispose();
            _dec = null;
        }
        // ShotType is cleared even when no decoder exists, which also ends a pending image state
        // flag.
        ShotType = ShotType.None;
    }

    private void VideoComplete()
    {
        _dec.Dispose();
        _dec = null;
        _shotCall(true);
    }
}
