/*
 * Base for screens loaded from an asset bundle path and then parented under a UI layer. The
 * parameterless constructor asks the virtual SetPath for _ABPath before loading.
 */
using UnityEngine;

/// <summary>
/// 界面基类
/// </summary>
public class UIForm : UIBase
{
    public UIForm()
    {
        // SetPath runs inside the base constructor, so an override sees the derived class's field
        // initializers but not its constructor body.
        SetPath();
        LoadAsset();
    }
    public UIForm(GameObject obj) : base(obj)
    {
    }
    public UIForm(Transform tran) : base(tran)
    {
    }

    public UIForm(string abPath,string assetPath)
    {
        _ABPath = abPath;
        _AssetPath = assetPath;
        LoadAsset();
    }

    protected virtual void SetPath()
    {
        if (string.IsNullOrEmpty(_ABPath))
        {
           Debug.LogError("SetPath 设置的路径为空");
        }
    }

    protected void LoadAsset()
    {
        LoadAsset(_ABPath, false);
    }

    /// <summary>
    /// 移动设置
    /// </summary>
    /// <param name="layer"></param>
    protected virtual void SetUILayer(UILayers layer)
    {
        RectTransform rectTransform= transform.GetComponent<RectTransform>();
        rectTransform.SetParent(UIRootMgr.Instance.GetLayer(layer),false);
        // With stretched anchors a zero sizeDelta makes the form exactly fill the layer it was
        // moved into.
        rectTransform.sizeDelta = Vector2.zero;
    }

    protected virtual void SetUILayer(Transform t, UILayers layer)
    {
        t.SetParent(UIRootMgr.Instance.GetLayer(layer), false);
        t.localScale = Vector3.one;
    }
}
