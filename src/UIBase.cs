/*
 * Base for UI wrappers around a scene object, with helpers for button listeners, scale tweens and
 * destroying the wrapped GameObject.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// UIbase
/// </summary>
public class UIBase : OBJBase
{
    public UIBase()
    {
    }

    public UIBase(GameObject obj) : base(obj)
    {
    }
    public UIBase(Transform tran) : base(tran)
    {
    }


    protected void AddBtnEvent(Button btn, UnityAction call)
    {
        btn.onClick.AddListener(call);
    }

    protected void DoScale(Transform t, Vector3 start, Vector3 end, UnityAction call = null, float time = 0.2f, Ease ease = Ease.OutBack)
    {
        // Snapping to start first makes the tween begin from a known scale even if an earlier
        // tween left it elsewhere; call runs only after the tween completes.
        t.localScale = start;

        t.DOScale(end, time).SetEase(ease).OnComplete(() =>
        {
            if (call != null) call();
        });
    }

    public virtual void Destroy()
    {
        if (transform != null)
            GameObject.Destroy(transform.gameObject);
    }
}
