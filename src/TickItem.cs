/*
 * Wraps one indicator child whose "Select" sub-object is shown or hidden to mark it as chosen, and
 * lets its owner reset or place it by local position.
 */
using UnityEngine;

class TickItem : UIBase
{
    public TickItem(GameObject o) : base(o)
    {
    }

    public TickItem(Transform t) : base(t)
    {
    }

    #region 成员变量
    GameObject _select;
   public Rect TransRect;
    #endregion
    #region 重写函数
    protected override void GetComponent()
    {
        _select = transform.Find("Select").gameObject;
        // The rect is read once here, so later layout changes do not show up in TransRect.
        TransRect = ((RectTransform)transform).rect;
    }
    #endregion

    #region 私有函数
    /// <summary>
    /// 点击控制选中显示
    /// </summary>
    /// <param name="select"></param>
    public void Tick(bool select)
    {
        if (_select.activeSelf != select)
            _select.SetActive(select);
    }

    /// <summary>
    /// 复制时还原状态
    /// </summary>
    public void DefualtTrans()
    {
        // Clones made by Instantiate keep the template's position and scale, so they are reset
        // before being laid out.
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
    }

    /// <summary>
    /// 设置位置
    /// </summary>
    /// <param name="localPos">布局</param>
    public void SetPos(Vector3 localPos)
    {
        transform.localPosition = localPos;
    }
    #endregion
}
