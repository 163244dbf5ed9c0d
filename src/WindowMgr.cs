/*
 * A lazily created singleton that keeps one popup wrapper per WinType and builds it on first
 * request from the prefab "ui/<type>Win" under the top UI layer.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 弹窗管理: 在最上层UI创建提示、确认、取消窗口, 存在时复用
/// </summary>
public class WindowMgr
{
    private static WindowMgr _instance = null;

    public static WindowMgr Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new WindowMgr();
            }
            return _instance;
        }
    }

    private Dictionary<WinType, WinBase> _wins = new Dictionary<WinType, WinBase>();

    public T GetAletWin<T>(WinType type) where T : WinBase
    {
        WinBase win;
        // A destroyed window compares equal to null, so it is built again; WinType.Tips loads
        // "ui/TipsWin".
        if (!_wins.TryGetValue(type, out win) || win.gameObject == null)
        {
            GameObject prefab = Resources.Load<GameObject>("ui/" + type + "Win");
            Transform t = Object.Instantiate(prefab, UIRootMgr.Instance.GetLayer(UILayers.Top)).transform;
            switch (type)
            {
                case WinType.Tips:
                    win = new TipsWin(t);
                    break;
                case WinType.Confirm:
                    win = new ConfirmWin(t);
                    break;
                // Any type other than Tips and Confirm gets a CancelConfirmWin.
                default:
                    win = new CancelConfirmWin(t);
                    break;
            }
            _wins[type] = win;
        }
        // Throws InvalidCastException when T does not match the stored window.
        return (T)win;
    }
}
