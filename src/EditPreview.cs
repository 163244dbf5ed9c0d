using UnityEngine;

/// <summary>
/// 编辑器测试
/// </summary>
public class EditPreview : AbsPreview
{
    public override void OnBackToMenu()
    {
        Debug.Log("OnBackToMenu  未实现...");
    }

    public override void SaveImage(int mapId, int archiveId)
    {
        Debug.Log("SaveImage  未实现...");
    }

    public override void Vibrate(int msc)
    {
        Debug.Log("Vibrate  未实现...");
    }

    /// <summary>
    /// Returning false means the VIP flag that UnityAPI.VIPRequest stores stays off in the editor.
    /// </summary>
    public override bool VIPRequest()
    {
        Debug.Log("VIPRequest  未实现...");
        return false;
    }

    public override void IncentiveADRequest()
    {
        Debug.Log("IncentiveRequest  未实现...");
    }

    public override void ShareImage(int mapId, int archiveId, SharePlatform type)
    {
        Debug.Log("ShareImage Not Implemented ");
    }

    public override void ShareVideo(string path, SharePlatform type)
    {
        Debug.Log("ShareVideo Not Implemented ");
    }

    public override void SaveVideo(string path)
    {
        Debug.Log("SaveVideo Not Implemented ");
    }

    /// <summary>
    /// Reporting true lets video sharing paths run in the editor.
    /// </summary>
    public override bool VideoAbility()
    {
        return true;
    }

    public override void CompleteModelCall()
    {
        Debug.Log("CompleteModelCall Not Implemented ");
    }
}
