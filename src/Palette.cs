/*
 * Runs the colour palette dialog. It builds a Hue and a ColorRect from its children and feeds each
 * hue choice into the ColorRect. The colour sampled there is kept as the selection and shown
 * beside the material's default colour. Done passes the selection to SelectColorCall and the
 * default button passes the default colour; both, like Close, shrink the panel and then hide it.
 * It also joins the RETURNBTNCALL link chain, so a return press closes an open palette and is
 * consumed.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Palette : UIBase {
    private Transform _palette;
    private Button _closeBtn;
    private Button _defualtBtn;
    private Button _doneBtn;
    private Image _defualtImage;
    private Image _SelectImage;
    private Hue _hue;
    private ColorRect _colRect;

    private Color _defualtCol = new Color();
    private Color _selectCol = new Color();

    public UnityEngine.Events.UnityAction<Color> SelectColorCall;

    public Palette(Transform t) : base(t)
    {

    }

    public Palette(GameObject o) : base(o)
    {

    }

    protected override void GetComponent()
    {
        _closeBtn = transform.Find("CloseBtn").GetComponent<Button>();
        _palette = transform.Find("PaletteBG");
        _defualtBtn = _palette.Find("DefualtBtn").GetComponent<Button>();
        _doneBtn = _palette.Find("Done").GetComponent<Button>();
        _defualtImage = _palette.Find("SelectColor/Defualt").GetComponent<Image>();
        _SelectImage = _palette.Find("SelectColor/Select").GetComponent<Image>();

        _hue = new Hue(_palette.Find("Hue"));
        _colRect = new ColorRect(_palette.Find("Brightness"));
    }

    protected override void AddEvent()
    {
        AddBtnEvent(_closeBtn, CloseBtnCall);
        AddBtnEvent(_defualtBtn, DefualtBtnCall);
        AddBtnEvent(_doneBtn, DoneBtnCall);

        _hue.HueCall = HueCall;
        _colRect.RectColor = ColRectCall;

        EventMgr.Instance.RegisterLinkEvent(EventID.RETURNBTNCALL, ReturnBtnLinkCall);
    }

    /// <summary>
    /// Returning false hands false to later link handlers and to the trail handlers. When the
    /// palette is hidden, or an earlier handler already passed false, the state goes through
    /// unchanged.
    /// </summary>
    bool ReturnBtnLinkCall(bool state)
    {
        if (state && gameObject.activeSelf)
        {
            ClosePalette();
            state = false;
        }
        return state;
    }

    public void CloseBtnCall()
    {
        ClosePalette();
    }

    public void DefualtBtnCall()
    {
        ExcuteEvent(_defualtCol);
        ClosePalette();
    }

    public void DoneBtnCall()
    {
        ExcuteEvent(_selectCol);
        ClosePalette();
    }

    void ExcuteEvent(Color color)
    {
        if (SelectColorCall != null)
            SelectColorCall(color);
    }

    protected void HueCall(Color hueColor)
    {
        _colRect.SetRectRawImageColor(hueColor);
    }

     protected void ColRectCall(Color col)
    {
        _selectCol = col;
        _SelectImage.color = _selectCol;
    }

    /// <summary>
    /// Moves both pickers to the material's paint colour before the 0.2 s pop-in scale tween.
    /// </summary>
    public void ShowPalette(VoxelMaterial vmate)
    {
        SetActive(true);
        _defualtCol = vmate.DefualtColor;
        _defualtImage.color = _defualtCol;
        CalColorPos(vmate.PaintColor);
        _palette.transform.localScale = Vector3.zero;
        _palette.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutCubic);
    }

    public void ClosePalette()
    {
        // Deactivation waits for the 0.2 s shrink tween to complete.
        _palette.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InCubic).OnComplete(()=> { SetActive(false); });
    }

    /// <summary>
    /// The hue slider is set first because its callback rebuilds the ColorRect gradient; the rect
    /// slider is then placed and samples from that gradient. For pure red, RGBToHSV gives h = 0, s
    /// = 1 and v = 1. The hue handle then goes to the left end and the rect handle to the top right
    /// corner.
    /// </summary>
    public void CalColorPos(Color col)
    {
        float h = 0;
        float s = 0;
        float v = 0;
        Color.RGBToHSV(col, out h, out s, out v);

        _hue.SetHuePos(h);
        _colRect.SetRectSliderPos(s, v);     
    }
}
