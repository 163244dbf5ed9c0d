/*
 * Manages the root canvas. In Awake it becomes the static Instance and records its direct children
 * as layers indexed by the UILayers value. It also sets the CanvasScaler match for screens whose
 * aspect differs from the reference resolution, and converts screen pixels into reference canvas
 * units.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class UIRootMgr : MonoBehaviour {
    public static UIRootMgr Instance = null;

    Transform[] Layers;
    Canvas _canvas;

    public Canvas Canvas
    {
        get
        {
            if (_canvas == null)
            {
                _canvas = transform.GetComponent<Canvas>();
            }
            return _canvas;
        }
    }
    void Awake() {
        Instance = this;
        GetUILayers();
    }

    private void GetUILayers() {
        Layers = new Transform[transform.childCount];

        for (int i = 0; i < Layers.Length; i++) {
            Layers[i] = transform.GetChild(i);
        }
    }

    public Transform GetLayer(UILayers  name)
    {
        int id = (int)name;
        // Values past the last layer fall back to the last child.
        id = id >= Layers.Length ? Layers.Length-1 : id;
        return Layers[id];
    }

    /// <summary>
    /// 设置适配的安全区域
    /// </summary>
    public void ResizeCanvas(int width ,int height)
    {
        Debug.Log("width:"+width+" height:"+height);
        CanvasScaler scaler = Canvas.GetComponent<CanvasScaler>();
        Vector2 stand = scaler.referenceResolution;
        // Exact float comparison: only an identical aspect leaves the scaler untouched.
        if ((float)width / height != stand.x/ stand.y)
        {
            scaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
            // The height the screen would have at the reference aspect with the same width. A
            // shorter screen leans toward height matching: 1080×1800 against 1080×1920 gives
            // 1800/1920 = 0.9375.
            float canvastHeight = width * stand.y/stand.x;
            Debug.Log("标准高度:"+canvastHeight);
            // For example, a 1080×1920 reference with a 1080×2340 screen gives a target height of
            // 1920; the screen is taller, so it matches width (0).
            float ratio = height > canvastHeight ? 0 : Mathf.Clamp01(height / canvastHeight);
            Debug.Log("ratio:" + ratio);
            scaler.matchWidthOrHeight = ratio;
        }
    }

    public float TranslateHeight(float value,bool IsHeight = true)
    {
        Vector2 stand = Canvas.GetComponent<CanvasScaler>().referenceResolution;
        // Scales by reference size over screen size; for example, a 1920 reference height on a
        // 960-pixel screen turns -300 into -600.
        return IsHeight? stand.y * value / Screen.height : stand.x*value/ Screen.width;
    }
}
