/*
 * Drives one numbered palette swatch bound to a VoxelMaterial. SetData stores the index and
 * material, recolours the swatch from the material's paint colour, picks the display mode and
 * wires the click callback. The colour has to be applied before FullPaint, because both the text
 * colour and the choice between the Full_Black and Full_White overlays read the background image's
 * colour. Selection and full mode share the Effect image, and full mode hides it even while
 * _selectState is true.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class ColorItem : UIBase
{

    public static readonly Vector3 animScale = new Vector3(0.6f, 0.6f, 0.6f);

    Image _bg;//背景色
    Image _circle;//空心小圆和小圆内数字的背景底板
    Image _select;//选中的底板
    Button btn;
    Text _text;
    GameObject _fullBlack, _fullWhite;

    public int Num { get; private set; }

    public float Width;

    UnityAction<ColorItem> _evenCall;

    public bool _selectState = false;//是否选中当前色块

    public bool Full = false;//是否加载出大色块候选框

    public VoxelMaterial VoxMate;

    public ColorItem(GameObject obj) : base(obj)
    {

    }

    protected override void GetComponent()
    {
        Width = (transform as RectTransform).rect.width;
        _bg = transform.GetComponent<Image>();
        btn = transform.GetComponent<Button>();
        _circle = transform.Find("Circle").GetComponent<Image>();
        _text = transform.Find("Text").GetComponent<Text>();
        _select = transform.Find("Effect").GetComponent<Image>();

        _fullBlack = transform.Find("Full_Black").gameObject;
        _fullWhite = transform.Find("Full_White").gameObject;
    }

    protected override void AddEvent()
    {
        btn.onClick.AddListener(BtnCall);
    }

    void BtnCall()
    {
        // Snaps to 0.6 scale and eases back to 1 over 0.3 s, then invokes the callback if one is
        // set.
        transform.localScale = animScale;
        transform.DOScale(1, 0.3f).SetEase(Ease.InOutBack);
        if (_evenCall != null)
        {
            _evenCall.Invoke(this);
        }

    }

    public void SetData(int num, bool full, VoxelMaterial mate, UnityAction<ColorItem> btnCall)
    {
        Num = num;
        VoxMate = mate;
        // UpdateBgColor must come before FullPaint, because IsBlack reads _bg.color.
        UpdateBgColor();
        FullPaint(full);
        // The label is 1-based, so Num 0 shows "1".
        _text.text = (Num + 1).ToString();
        _evenCall = btnCall;
    }

    /// <summary>
    /// 更改所属颜色 同时改变背景颜色
    /// </summary>
    public void UpdataMateColor(Color col)
    {
        // Unlike UpdateBgColor, this does not check VoxMate for null. SetData must have given it a
        // material.
        VoxMate.UpdataPaintColor(col);
        UpdateBgColor();
    }

    void UpdateBgColor()
    {
        if (VoxMate != null)
        {
            Color newColor = VoxMate.PaintColor;
            _bg.color = newColor;
            // Squaring each component and scaling by 0.9 darkens the tint. For example, 0.5
            // becomes 0.225, and an alpha of 1 becomes 0.9.
            _circle.color = _select.color = newColor * newColor * 0.9f;
            _text.color = IsBlack() ? Color.black : Color.white;
        }
    }

    /// <summary>
    /// 选中效果
    /// </summary>
    public void Selected(bool state)
    {
        _selectState = state;
        if (_select.gameObject.activeSelf != _selectState)
        {
            _select.gameObject.SetActive(_selectState);
        }
    }

    /// <summary>
    /// 是否是黑色
    /// </summary>
    bool IsBlack()
    {
        var col = _bg.color;
        // Luma above 0.91 counts as true here. White (1.0) gets black text, while pure yellow
        // (0.89) gets white text.
        var y = col.r * 0.3f + col.g * 0.59f + col.b * 0.11f;//ntsc
        return y > 0.91f;
    }

    public void FullPaint(bool full = true)
    {
        Full = full;
        // The selection highlight shows only outside full mode, while the remembered _selectState
        // is kept.
        _select.gameObject.SetActive(!Full && _selectState);
        _text.gameObject.SetActive(!Full);
        _fullBlack.SetActive(Full && IsBlack());
        _fullWhite.SetActive(Full && !IsBlack());
    }

    /// <summary>
    /// 非选中状态的表现
    /// </summary>
    public void SetDefault()
    {
        // Only the overlays and the number are reset. Full and the highlight keep their values.
        _fullBlack.SetActive(false);
        _fullWhite.SetActive(false);
        _text.gameObject.SetActive(true);
    }

    public void TransformDefualt()
    {
        transform.localPosition = Vector3.zero;
        transform.localEulerAngles = Vector3.zero;
        transform.localScale = Vector3.one;
    }

}
