/*
 * A clickable batch-paint button whose layout can slide. GetComponent looks up the child button,
 * its circle and text background, and the UIAnchorAnim, and records the starting anchored
 * position. AddEvent connects the button's click to BtnCall, which plays a scale tween and then
 * runs Action if one is set. SetAnchorPos chooses a resting position, InitAnchorPlay snaps the
 * panel off to a fixed spot, and AnchorPlay tweens it to either position.
 */
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 批量涂色 按钮
/// </summary>
public class BatchPaint : UIBase
{
    private Button _batchPaintBtn;

    private GameObject _batchPaintCircle;

    private GameObject _txtBG;

    private Text _text;

    public UnityAction Action;

    private UIAnchorAnim _anchorAnim;

    /// <summary>
    /// _initAnchorPos is the position from GetComponent and never changes. _preAnchorPos is the
    /// resting position, which SetAnchorPos may raise. _tarAnchorPos is the off-screen spot, and it
    /// stays zero until InitAnchorPlay sets it.
    /// </summary>
    private Vector2 _initAnchorPos = Vector2.zero;
    private Vector2 _preAnchorPos = Vector2.zero;
    private Vector2 _tarAnchorPos = Vector2.zero;

    public BatchPaint(Transform tran) : base(tran)
    {
    }

    protected override void GetComponent()
    {
        RectTransform rect = (RectTransform)transform;
        Transform batch = transform.Find("Button_BatchPaint");
        _batchPaintBtn = batch.GetComponent<Button>();
        _batchPaintCircle = batch.Find("Circle").gameObject;
        _txtBG = batch.Find("Image").gameObject;
        _text = _txtBG.transform.Find("Text").GetComponent<Text>();
        _anchorAnim = transform.GetComponent<UIAnchorAnim>();
        _preAnchorPos = rect.anchoredPosition;
        _initAnchorPos = rect.anchoredPosition;
    }

    protected override void AddEvent()
    {
        _batchPaintBtn.onClick.AddListener(BtnCall);
    }

    protected void BtnCall()
    {
        // The scale tween runs before the callback, so Action fires at the start of the bounce and
        // does not wait for it to finish.
        DoScale(_batchPaintBtn.transform, Vector3.one * .8F, Vector3.one, null, .2F, Ease.OutBack);
        if (Action != null) Action();
    }

    public void InteractiveBtn(bool state)
    {
        _batchPaintBtn.interactable = state;
    }

    public void Select(bool state)
    {
        // Compares with activeSelf first, so repeated calls with the same state do not call
        // SetActive again.
        if (_batchPaintCircle.activeSelf != state)
            _batchPaintCircle.SetActive(state);
    }

    /// <summary>
    /// 显示数字
    /// </summary>
    /// <param name="num"></param>
    public void ShowNum(int num)
    {
        ShowTxt(true);
        _text.text = num.ToString();
    }

    public void ShowTxt(bool state = true)
    {
        _txtBG.SetActive(state);
    }

    /// <summary>
    /// 改变定位
    /// </summary>
    /// <param name="state"></param>
    public void SetAnchorPos(bool state, float height)
    {
        // When state is true, the height goes through UIRootMgr.TranslateHeight and is added to
        // the initial y, not to the current y, so repeated calls do not stack. For example, an
        // initial y of 100 and a translated 50 give 150 every time. The new position is also
        // applied at once.
        _preAnchorPos = state ? new Vector2(_initAnchorPos.x, _initAnchorPos.y + UIRootMgr.Instance.TranslateHeight(height, true)) : _initAnchorPos;
        ((RectTransform)transform).anchoredPosition = _preAnchorPos;
    }

    /// <summary>
    /// 初始化动画
    /// </summary>
    public void InitAnchorPlay()
    {
        // Puts the panel at (0, -500) and remembers that spot as the target, then tweens back to
        // the resting position.
        _tarAnchorPos = ((RectTransform)transform).anchoredPosition = new Vector2(0, -500);
        AnchorPlay(false);
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    /// <param name="state"></param>
    public void AnchorPlay(bool state)
    {
        // Both directions use the same 2 second UIAnchorAnim move with no completion callback.
        if (state)
            _anchorAnim.AnchorMove(_tarAnchorPos, 2F, null);
        else
            _anchorAnim.AnchorMove(_preAnchorPos, 2F, null);
    }

}
