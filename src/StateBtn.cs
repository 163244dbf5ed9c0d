using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// 状态按钮 3 状态，图片背景不变，前景 ,btn 交互状态
/// </summary>
public class StateBtn : MonoBehaviour
{
    #region 成员变量
    /// <summary>
    /// 按钮组件
    /// </summary>
    protected Button _btn;
    /// <summary>
    /// 背景图片
    /// </summary>
    protected Image _backImage;
    /// <summary>
    /// 前景图片
    /// </summary>
    protected Image _foreImage;

    /// <summary>
    /// 按钮事件
    /// </summary>
    protected UnityAction _btnEvent;
    /// <summary>
    /// 状态
    /// </summary>
    [Tooltip("状态")]
    public int State;
    /// <summary>
    /// 背景图片
    /// </summary>
    [Tooltip("背景图片")]
    public List<Sprite> BackImages = new List<Sprite>();
    /// <summary>
    /// 前景图片
    /// </summary>
    [Tooltip("前景图片")]
    public List<Sprite> ForeImages = new List<Sprite>();
    #endregion
    #region 私有函数
    /// <summary>
    /// 获取按钮
    /// </summary>
    public virtual Button Btn { get {
            // Looked up on first access and cached; if no Button is present this stays null and
            // the lookup runs again on every access.
            if (_btn == null)
            {
                _btn = transform.GetComponent<Button>();
            }
            return _btn; } }
    /// <summary>
    /// 获取背景图片
    /// </summary>
    public virtual Image BackImage
    {
        get
        {
            if (_backImage == null)
            {
                _backImage = transform.GetComponent<Image>();
            }
            return _backImage;
        }
    }
    /// <summary>
    /// 获取前景图片
    /// </summary>
    public virtual Image ForeImage
    {
        get
        {
            if (_foreImage == null)
            {
                // The foreground image must sit on the first child; with no children GetChild(0)
                // throws.
                _foreImage = transform.GetChild(0).GetComponent<Image>();
            }
            return _foreImage;
        }
    }

    /// <summary>
    /// 设置按钮点击事件
    /// </summary>
    /// <param name="_btnCall">按钮事件</param>
    public void SetBtnEvent(UnityAction _btnCall)
    {
        // AddListener adds and never replaces, so calling this twice runs both handlers on one
        // click.
        Btn.onClick.AddListener(_btnCall);
    }

    /// <summary>
    /// 设置背景状态
    /// </summary>
    /// <param name="state">状态值</param>
    public void SetBackState(int state)
    {
        // A state at or past the end of the list, or an empty list, leaves the current sprite as
        // it is.
        if (BackImages.Count > 0 && state < BackImages.Count)
        {
            BackImage.sprite = BackImages[state];
        }
    }
    /// <summary>
    /// 设置前景状态
    /// </summary>
    /// <param name="state">状态值</param>
    public void SetForeState(int state)
    {
        if (ForeImages.Count > 0 && state < ForeImages.Count)
        {
            ForeImage.sprite = ForeImages[state];
        }
    }

    /// <summary>
    /// 设置状态
    /// </summary>
    /// <param name="state">状态值</param>
    public void SetState(int state)
    {
        // State is stored even when neither list has a sprite for it, so the shown images can
        // differ from State.
        State = state;
        SetBackState(state);
        SetForeState(state);
    }

    /// <summary>
    /// 设置交互状态
    /// </summary>
    /// <param name="state"></param>
    public void SetInteract(bool state)
    {
        if (Btn.interactable != state)
        {
            Btn.interactable = state;
        }
    }
    #endregion
}
