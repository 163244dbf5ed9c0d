/*
 * Message window variant whose open tweens call DelayClose on completion before the caller's
 * callback. Open tweens start only when IsPlay is false, and Close acts only when IsPlay is true,
 * returning to the stored start position or scale and then clearing IsPlay, hiding the object and
 * calling the callback.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TipsWin : WinBase
{

    public TipsWin(GameObject obj) : base(obj)
    {
    }

    public TipsWin(Transform t) : base(t)
    {
    }

    #region 重写函数
    /// <summary>
    /// 获取组件
    /// </summary>
    protected override void GetComponent()
    {

        base.GetComponent();
        
    }
    /// <summary>
    /// 添加事件
    /// </summary>
    protected override void AddEvent()
    {
        base.AddEvent();
    }
    #endregion

    #region 重写
    public override void PlayPosition(Vector3 start, Vector3 end, float time, Ease ease = Ease.InOutBack, UnityAction<WinBase> call = null)
    {
        if (!IsPlay)
        {
            base.PlayPosition(start, end, time, ease, call);
            transform.DOLocalMove(end, time).SetEase(ease).OnComplete(() =>
            {
                DelayClose();
                if (call != null)
                {
                    call(this);
                }
            });
        }
    }

    public override void PlayScale(Vector3 start, Vector3 end, float time, Ease ease =Ease.OutBack, UnityAction<WinBase> call = null)
    {
        if (!IsPlay)
        {
            base.PlayScale(start, end, time, ease, call);
            transform.DOScale(end, time).SetEase(ease).OnComplete(() =>
            {
                DelayClose();
                if (call != null)
                {
                    call(this);
                }
            });
        }
    }

    public override void Close(float Postime = .5f, float scaletime = .5f, UnityAction<WinBase> call = null, Ease ease =Ease.InOutBack)
    {
        if (IsPlay)
        {
            if (_isPos)
            {
                // Clearing the scale flag here means a window opened with both a move and a scale
                // runs only the move-back tween, so the completion and callback fire once; _isPos
                // itself stays set.
                _isScale = false;
                transform.DOLocalMove(_startPos, Postime).SetEase(ease).OnComplete(() =>
                 {
                     IsPlay = false;
                     SetActive(false);
                     if (call != null)
                     {
                         call(this);
                     }
                 });
            }
            if (_isScale)
            {
                // Reached only when the position flag was not set, that is when the window was
                // opened by scale alone; the scale flag is cleared before the tween starts.
                _isScale=false;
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

    #region 公共方法
    void DelayClose()
    {
    }
    #endregion
}
