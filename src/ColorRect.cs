/*
 * Builds a saturation and brightness picker from three parts: a 600 by 450 colour grid shown
 * through a RawImage, a draggable RectSlider over it, and a swatch that shows the colour under the
 * slider. Pointer presses and drags from an added PointEvent are mapped into the rect's local
 * space and passed to the slider. The slider reports its position as 0..1 fractions, and those
 * fractions index the grid to pick a colour for the swatch and for RectColor. The texture is first
 * filled by SetRectRawImageColor; until then the pixel array is all white.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ColorRect : UIBase  {

    /// <summary>
    /// These set the size of the pixel grid, not of the on-screen rect; slider fractions are scaled
    /// by them to pick a pixel. Field initializers run before the base constructor, so these values
    /// are already set if the base constructor calls GetComponent.
    /// </summary>
    private int _width = 600;
    private int _height = 450;
    
    private RawImage _rawImage;
    private RectSlider _slider;
    private PointEvent _pointEvent;

    private Image _colorImage;
    public Color SelectColor = new Color();

    private float delta;

    private float saturate = 1;
    private Vector2 pos = Vector2.zero;

    private Color[] pixels;

    public UnityEngine.Events.UnityAction<Color> RectColor;

    private Texture2D t2d;

    private int sliderX;
    private int sliderY;
    public ColorRect(GameObject o) : base(o)
    {

    }

    public ColorRect(Transform t) : base(t)
    {

    }

    protected override void GetComponent()
    {
        _rawImage = transform.GetComponent<RawImage>();
        // The slider is expected as child 0, and the swatch Image as the slider's own child 0.
        _slider = transform.GetChild(0).GetComponent<RectSlider>();
        _colorImage = _slider.transform.GetChild(0).GetComponent<Image>();
        _pointEvent = gameObject.AddComponent<PointEvent>();
        SetRawImage();
    }

    protected override void AddEvent()
    {
        _slider.PosAction = SliderEventCall;
        _pointEvent.PointCall += PointEventCall;
        _pointEvent.DragCall += DragEventCall;
    }

    void SetRawImage()
    {
        // These are the per-column and per-row steps used by SetRectRawImageColor: delta is 1/600
        // and saturate is 1/450.
        delta = 1f / _width;
        saturate = 1f / _height;
        pixels = new Color[_width * _height];
        for (int i = 0; i < _height; i++)
        {
            for (int j = 0; j < _width; j++)
            {
                pixels[i * _width + j] = new Color(1, 1, 1, 1);
            }
        }
        // A linear RGB24 texture without mipmaps; it holds no pixels until SetRectRawImageColor
        // calls SetPixels and Apply.
        t2d = new Texture2D(_width, _height, TextureFormat.RGB24, false, true);
        _rawImage.texture = t2d;
    }

    void SliderEventCall(Vector2 v2)
    {
        // Turns slider fractions into grid indices. For v2 = (0.5, 0.5), sliderX = 300 and sliderY
        // = 225 - 1 = 224, so the pixel at row 224, column 300 is sampled.
        sliderY = Mathf.Clamp((int)(v2.y * _height) - 1, 0, _height);
        sliderX = Mathf.Clamp((int)(v2.x * _width), 0, _width - 1);

        SetSliderColor();
    }

    void PointEventCall(PointerEventData data)
    {
        SetSliderPos(data);
    }

    void DragEventCall(PointerEventData data)
    {
        SetSliderPos(data);
    }

    void SetSliderPos(PointerEventData data)
    {
        // Converts the screen point to the rect's local space using the canvas camera; when the
        // point cannot be mapped, the slider stays where it is.
        bool res = RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, data.position, UIRootMgr.Instance.Canvas.worldCamera, out pos);
        if (res)
            _slider.SetPos(pos);
    }

    void SetSliderColor(Color color)
    {
        _colorImage.color = color;
        
        if (RectColor != null)
            RectColor(color);
    }

    void SetSliderColor()
    {
        // Row-major lookup: row sliderY, column sliderX.
        Color color = pixels[sliderY * _width + sliderX];

        _colorImage.color = color;
        
        if (RectColor != null)
            RectColor(color);
    }

    /// <summary>
    /// Fills the grid with a gradient for the given hue. Columns blend from white on the left
    /// towards the hue on the right, and each row is scaled by its height fraction, so row 0 is
    /// black. For red (1, 0, 0) the delta is (0, -1, -1)/600, and column 300, row 225 gives (0.5,
    /// 0.25, 0.25).
    /// </summary>
    public void SetRectRawImageColor(Color color)
    {

        Color _colorDelta = (color - Color.white) * delta;

        for (int i = 0; i < _height; i++)
        {
            float satVal = saturate * i;
            int nextLine = i * _width;
            for (int j = 0; j < _width; j++)
            {
                int nextPix = nextLine + j;
                pixels[nextPix].r = (1f + _colorDelta.r * j) * satVal;
                pixels[nextPix].g = (1f + _colorDelta.g * j) * satVal;
                pixels[nextPix].b = (1f + _colorDelta.b * j) * satVal;
            }
        }
        // Resamples the pixel under the current slider position, so the swatch and RectColor
        // follow the new hue without the slider moving.
        SetSliderColor();
        t2d.SetPixels(pixels);
        t2d.Apply(false);
    }

    void SetColor(int starth, int endh, int startw, int endw, Color col)
    {
        for (int i = starth; i < endh; i++)
        {
            float satVal = saturate * i;
            int nextLine = i * _width;
            for (int j = startw; j < endw; j++)
            {
                int nextPix = nextLine + j;
                pixels[nextPix].r = (1f + col.r * j) * satVal;
                pixels[nextPix].g = (1f + col.g * j) * satVal;
                pixels[nextPix].b = (1f + col.b * j) * satVal;
            }
        }
    }

    /// <summary>
    /// s and v are 0..1 fractions, as produced by Color.RGBToHSV; the slider then reports back
    /// through SliderEventCall.
    /// </summary>
    public void SetRectSliderPos(float s, float v)
    {
        _slider.SetPos(s, v);
    }

}
