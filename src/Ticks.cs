/*
 * Builds a row of indicator items from the children of its transform and marks the selected one.
 * GetComponent wraps the existing children with every mark hidden; SetTick moves the mark by
 * clearing the previous item first.
 */
using System.Collections.Generic;
using UnityEngine;



public class Ticks : UIBase
{
    public Ticks(GameObject o) : base(o)
    {
    }

    public Ticks(Transform t) : base(t)
    {
    }

    #region 成员变量
    List<TickItem> ticks;
    TickItem select;
    float space = 60f;
    int _count= -1;

    #endregion


    #region 私有函数
    protected override void GetComponent()
    {
        GetTicks();
    }


    /// <summary>
    /// With _count left at -1 this falls back to wrapping the existing children; a positive count
    /// clones the first child that many times, appending the clones after it, and centres them.
    /// </summary>
    void InitTicks()
    {
        if (_count > 0)
        {

            InstantialTicks();
            RePositionTicks();
        }
        else
        {
            GetTicks();
        }
    }


    private void GetTicks()
    {
        int count = transform.childCount;
        ticks = new List<TickItem>(count);
        for (int i = 0; i < count; i++)
        {
            var tick = new TickItem(transform.GetChild(i));
            tick.Tick(false);
            ticks.Add(tick);
        }
    }

    private void InstantialTicks()
    {
        ticks = new List<TickItem>(_count);
        var childTick = transform.GetChild(0).gameObject;
        for (int i = 0; i < _count; i++)
        {
            var tick = new TickItem(GameObject.Instantiate(childTick, transform));
            tick.DefualtTrans();
            tick.Tick(false);
            ticks.Add(tick);
        }
    }

    void RePositionTicks()
    {
        // Centres the row around x = 0: with 3 ticks and space 60, start is -60 and the positions
        // are -60, 0 and 60.
        float start = (ticks.Count - 1) * space * -0.5f;

        for (int i = 0; i < ticks.Count; i++)
        {
            ticks[i].SetPos(new Vector3(start + space * i, 0, 0));
        }
    }


    #endregion


    #region 公共函数
    /// <summary>
    /// Marks the item without clearing any earlier selection, unlike SetTick; an index outside the
    /// list throws from the List indexer.
    /// </summary>
    public void InitSelect(int index=0)
    {
        select = ticks[index];
        select.Tick(true);
    }

    public void SetTick(int index)
    {
        if (select!=null)
        {
            select.Tick(false);
        }
        select = ticks[index];
        select.Tick(true);
    }
    #endregion
}
