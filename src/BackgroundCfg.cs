/*
 * Lazily creates one object that wraps the Bottom layer's Background image. SetBGColor paints that
 * image and the main camera's background with the same colour.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 背景配置: 底层UI的背景图与相机底色
/// </summary>
public class BackgroundCfg
{
    private static BackgroundCfg _instance = null;

    public static BackgroundCfg Instance
    {
        get
        {
            if (_instance == null)
            {
                // Created on first access, so UIRootMgr's Bottom layer with its Background child
                // must already exist by then.
                _instance = new BackgroundCfg();
            }
            return _instance;
        }
    }

    public BGItem MainItem;

    private BackgroundCfg()
    {
        MainItem = new BGItem(UIRootMgr.Instance.GetLayer(UILayers.Bottom).Find("Background"));
    }

    public void SetBGColor(int id, Color color)
    {
        MainItem.BGImage.color = color;
        // 截图与录屏读取相机底色
        SceneRoot.Instance.CameraMgr.MainCamera.backgroundColor = color;
    }
}

public class BGItem : UIBase
{
    public Image BGImage;

    public BGItem(Transform t) : base(t)
    {
    }

    protected override void GetComponent()
    {
        BGImage = transform.GetComponent<Image>();
    }
}
