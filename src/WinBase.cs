/*
 * Base for popup windows: GetComponent caches the message text and its load-time colour, which
 * SetColor() restores after SetColor(Color) changes it. PlayPosition and PlayScale only set the
 * start position or scale, show the window and record which kind of opening ran. Close clears
 * those flags, hides the window at once and then calls the callback.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 弹窗基类: 提示/确认/取消窗口共用的消息文本、颜色与开关动画状态。
/// 子类先调用 PlayPosition/PlayScale 记录起点, 再自己播放补间。
/// </summary>
public class WinBase : UIBase
{
    public WinBase(GameObject obj) : base(obj)
    {
    }

    public WinBase(Transform t) : base(t)
    {
    }

    #region 成员变量
    /// <summary>
    /// 窗口是否处于显示中
    /// </summary>
    public bool IsPlay = false;
    /// <summary>
    /// Record which opening ran, so a closing tween can return to _startPos or _startScale.
    /// </summary>
    protected bool _isPos = false;
    protected bool _isScale = false;
    protected Vector3 _startPos = Vector3.zero;
    protected Vector3 _startScale = Vector3.one;

    /// <summary>
    /// 按钮回调 (确认/取消, 重复)
    /// </summary>
    public UnityAction<bool, bool> BtnCall;

    protected Text _msgTxt;
    protected Color _msgColor = new Color();
    #endregion

    protected override void GetComponent()
    {
        // Child 0 must hold "Text_Msg"; otherwise Find gives null and GetComponent throws.
        _msgTxt = transform.GetChild(0).Find("Text_Msg").GetComponent<Text>();
        _msgColor = _msgTxt.color;
    }

    public void SetColor(Color msgColor)
    {
        _msgTxt.color = msgColor;
    }

    /// <summary>
    /// 还原加载时的颜色
    /// </summary>
    public virtual void SetColor()
    {
        _msgTxt.color = _msgColor;
    }

    /// <summary>
    /// Returns this so calls can be chained.
    /// </summary>
    public WinBase ShowMsg(string msg)
    {
        _msgTxt.text = msg;
        SetActive(true);
        return this;
    }

    /// <summary>
    /// 从 start 移入: 记录关闭时返回的位置
    /// </summary>
    public virtual void PlayPosition(Vector3 start, Vector3 end, float time, Ease ease = Ease.InOutBack, UnityAction<WinBase> call = null)
    {
        // Only the start state is applied; end, time, ease and call are not used here, so a
        // subclass runs its own tween after calling this.
        IsPlay = _isPos = true;
        _startPos = start;
        transform.localPosition = start;
        SetActive(true);
    }

    /// <summary>
    /// 从 start 缩放: 记录关闭时返回的大小
    /// </summary>
    public virtual void PlayScale(Vector3 start, Vector3 end, float time, Ease ease = Ease.OutBack, UnityAction<WinBase> call = null)
    {
        IsPlay = _isScale = true;
        _startScale = start;
        transform.localScale = start;
        SetActive(true);
    }

    public virtual void Close(float Postime = .5f, float scaletime = .5f, UnityAction<WinBase> call = null, Ease ease = Ease.InOutBack)
    {
        // Closing clears all three flags before hiding.
        IsPlay = _isPos = _isScale = false;
        SetActive(false);
        if (call != null)
        {
            call(this);
        }
    }
}
