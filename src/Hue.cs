/*
 * Drives a horizontal hue picker. A 40-entry line of fully saturated colours is built once.
 * Pointer presses and drags from an added PointEvent are mapped into the rect's local space and
 * given to the HueSlider, and the slider's 0..1 position selects an entry from that line. The
 * chosen colour is shown on the swatch under the slider and passed to HueCall, which Palette uses
 * to recolour its ColorRect.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Hue : UIBase
{

    /// <summary>
    /// Only _width sets the number of hue entries; field initializers run before the base
    /// constructor, so it is already 40 when GetComponent builds the line.
    /// </summary>
    private int _width = 40;
    private int _height = 100;

    private Image _colorImage;

    private Color[] pixleLine;

    private readonly float min = 0;
    private readonly float max = 1;
    private HueSlider _slider;
    private PointEvent _pointerEvent;
    private Vector2 pos = Vector2.zero;

    public UnityEngine.Events.UnityAction<Color> HueCall;

    public Hue(GameObject o) : base(o)
    {
    }

    public Hue(Transform t) : base(t)
    {
    }

    protected override void GetComponent()
    {
        _pointerEvent = gameObject.AddComponent<PointEvent>();
        _slider = transform.GetChild(0).GetComponent<HueSlider>();
        _colorImage = _slider.transform.GetChild(0).GetComponent<Image>();
        pixleLine = HueLine();
    }

    protected override void AddEvent()
    {
        _slider.PosAction = SliderCall;
        _pointerEvent.PointCall += PointEventCall;
        _pointerEvent.DragCall += DragEventCall;
    }

    Texture2D GetTex2D()
    {
        Color[] cols = new Color[_width * _height];
        pixleLine = HueLine();
        for (int i = 0; i < _height; i++)
        {
            for (int j = 0; j < _width; j++)
            {
                cols[i * _width + j] = pixleLine[j];
            }
        }
        Texture2D t2D = new Texture2D(_width, _height);
        t2D.SetPixels(cols);

        return t2D;
    }

    /// <summary>
    /// Walks red, yellow, green, cyan, blue and magenta in six equal segments of 40/6 ≈ 6.67
    /// entries. Each segment changes one channel while the others keep their last value. For
    /// example, entry 3 gives per ≈ 0.45 and the colour (1, 0.45, 0). Entry 7 falls in the second
    /// segment with per ≈ 0.05, so red drops to 0.95.
    /// </summary>
    Color[] HueLine()
    {
        Color[] cols = new Color[_width];

        float OnePartSize = _width / 6f;
        float red = max;
        float green = min;
        float blue = min;
        float per = 0;

        var bounds = new[]
       {
            OnePartSize,
            OnePartSize * 2,
            OnePartSize * 3,
            OnePartSize * 4,
            OnePartSize * 5,
        };

        for (int i = 0; i < cols.Length; i++)
        {
            // This is the position within the current segment: 0 at its start and just under 1 at
            // its end. Float modulo is used because segments are not whole entries.
            per = (i % OnePartSize) / OnePartSize;
            if (i < bounds[0])
            {
                green = Mathf.Lerp(min, max, per);
            }
            else if (i < bounds[1])
            {
                red = Mathf.Lerp(max, min, per);
            }
            else if (i < bounds[2])
            {
                blue = Mathf.Lerp(min, max, per);
            }
            else if (i < bounds[3])
            {
                green = Mathf.Lerp(max, min, per);
            }
            else if (i < bounds[4])
            {
                red = Mathf.Lerp(min, max, per);
            }
            else
            {
                blue = Mathf.Lerp(max, min, per);
            }

            cols[i] = new Color(red, green, blue);
        }

        return cols;
    }

    void SetColorImage(Color color)
    {
        _colorImage.color = color;
    }

    void SliderCall(float x)
    {
        // x is the slider fraction. x = 1 gives index 40, which is clamped to the last entry, 39.
        int pixelIndex = (int)(pixleLine.Length * x);
        Color col = pixleLine[pixelIndex >= pixleLine.Length ? pixleLine.Length - 1 : pixelIndex];
        SetColorImage(col);

        if (HueCall != null)
            HueCall(col);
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
        bool res = RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, data.position, UIRootMgr.Instance.Canvas.worldCamera, out pos);
        if (res)
            _slider.SetPos(pos);
    }

    /// <summary>
    /// h is a 0..1 fraction, such as the hue from Color.RGBToHSV; the slider reports back through
    /// SliderCall.
    /// </summary>
    public void SetHuePos(float h)
    {
        _slider.SetPos(h);
    }
}
