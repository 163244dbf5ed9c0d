/*
 * Single-button message window that stores a two-flag callback in BtnCall, invokes it with true
 * when the confirm button is pressed, and also closes on the shared return-button event while
 * shown. Opening and closing are tweened: PlayPosition and PlayScale start a move or scale tween
 * only when IsPlay is false, and Close acts only when IsPlay is true, tweening back to _startPos
 * or _startScale and, on completion, clearing IsPlay, hiding the object and calling the supplied
 * callback. Colours captured in GetComponent are the defaults that the parameterless SetColor
 * restores.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ConfirmWin : WinBase
{
    public ConfirmWin(GameObject obj) : base(obj)
    {
    }

    public ConfirmWin(Transform t) : base(t)
    {
    }

    #region 成员变量
    protected Button _confromBtn;
    protected Text _confirmBtnTxt;
    protected Color _confirmColor = new Color();
    #endregion
    #region 重写
    protected override void GetComponent()
    {

        base.GetComponent();
        // The button is searched under the first child, so the panel needs a child at index 0
        // containing "Button_Confirm", whose own first child holds a Text.
        _confromBtn = transform.GetChild(0).Find("Button_Confirm").GetComponent<Button>();
        _confirmBtnTxt = _confromBtn.transform.GetChild(0).GetComponent<Text>();
        _confirmColor = _confirmBtnTxt.color;
    }

    protected override void AddEvent()
    {
        _confromBtn.onClick.AddListener(ConfirmBtnCall);
        EventMgr.Instance.RegisterLinkEvent(EventID.RETURNBTNCALL, ReturnBtnLinkCall);
    }

    /// <summary>
    /// Returns false when it closed the window, otherwise hands back the incoming state unchanged;
    /// for example state true while not shown returns true, and state false is always returned as
    /// false.
    /// </summary>
    protected bool ReturnBtnLinkCall(bool state)
    {
        if (state && IsPlay)
        {
            Close();
            state = false;
        }

        return state;
    }

    /// <param name="msgColor"></param>
    /// <param name="btnColor"></param>
    public void SetColor(Color msgColor,  Color btnColor)
    {
        SetColor(msgColor);
        _confirmBtnTxt.color = btnColor;
    }


    public override void SetColor()
    {
        base.SetColor();
        _confirmBtnTxt.color = _confirmColor;
    }

    #endregion

    #region 公共
    /// <param name="msg"></param>
    /// <param name="call"></param>
    /// <param name="btnTxt"></param>
    /// <returns></returns>
    public virtual WinBase ShowMsg(string msg, UnityAction<bool,bool> call, string btnTxt = "Confirm")
    {
        
        _confirmBtnTxt.text = btnTxt;
        // Replaces any previous callback, so only the most recent ShowMsg caller is notified; with
        // a null call the buttons just close the window.
        BtnCall = call;
        return ShowMsg(msg);
    }


    protected virtual void ConfirmBtnCall()
    {
        Close();
        if (BtnCall != null)
        {
            BtnCall(true,false);
        }
    }
    #endregion

    #region 重写动画播放

    /// <summary>
    /// 重写用于UI动画
    /// </summary>
    /// <param name="start"></param>
    /// <param name="end"></param>
    /// <param name="time"></param>
    /// <param name="call"></param>
    public override void PlayPosition(Vector3 start, Vector3 end, float time, Ease ease = Ease.InOutBack, UnityAction<WinBase> call = null)
    {
        if (!IsPlay)
        {
            base.PlayPosition(start, end, time, ease, call);
            transform.DOLocalMove(end, time).SetEase(ease).OnComplete(() =>
            {
                if (call != null)
                {
                    call(this);
                }
            });
        }
    }
    /// <param name="start"></param>
    /// <param name="end"></param>
    /// <param name="time"></param>
    /// <param name="call"></param>
    public override void PlayScale(Vector3 start, Vector3 end, float time, Ease ease = Ease.OutBack, UnityAction<WinBase> call = null)
    {
        if (!IsPlay)
        {
            base.PlayScale(start, end, time, ease, call);
            transform.DOScale(end, time).SetEase(ease).OnComplete(() =>
            {
                if (call != null)
                {
                    call(this);
                }
            });
        }
    }

    /// <summary>
    /// 关闭动画
    /// </summary>

    public override void Close(float Postime = .5f, float scaletime = .5f, UnityAction<WinBase> call = null, Ease ease = Ease.InOutBack)
    {
        // If both the position and scale flags are set, both tweens run and each completion clears
        // IsPlay, hides the object and invokes call.
        if (IsPlay)
        {
            if (_isPos)
            {

                transform.DOLocalMove(_startPos, Postime).SetEase(ease).OnComplete(() =>
                                            {
                                                IsPlay = false;
                                                SetActive(false);
                                                if (call != null)
                                                {
                                                    call(this);
                                                }
                                            });
                // The flag is cleared right after the tween starts, so a second Close made before
                // IsPlay is reset skips this branch.
                _isPos = false;
            }
            if (_isScale)
            {
                _isScale = false;
                transform.DOScale(_startScale, scaletime).SetEase(ease).OnComplete(() =>
                {
                    IsPlay = false;
                    SetActive(false);
                    if (call != null)
                    {
                        call(this);
                    }
                });
            }
            
        }
    }
    #endregion
}
