/*
 * Declares the platform bridge that game code calls for going back to the menu, sharing, saving,
 * vibration, VIP and ad requests and the completion notice. One subclass forwards each call to
 * Android Java code, and another only writes log lines in the editor.
 */
using System;
using UnityEngine;

/// <summary>
/// 支付逻辑对接
/// </summary>
public abstract class AbsPreview
{
    public abstract void OnBackToMenu();
    public abstract void ShareImage(int mapId, int archiveId, SharePlatform type);
    public abstract void ShareVideo(string path, SharePlatform type);
    public abstract void SaveImage(int mapId, int archiveId);
    public abstract void SaveVideo(string path);
    public abstract void Vibrate(int msc);
    public abstract bool VIPRequest();
    public abstract void IncentiveADRequest();
    public abstract bool VideoAbility();
    public abstract void CompleteModelCall();
    public Action<int, int, Action<byte[]>> PreviewCall;
}
