/*
 * Records on iOS by calling native functions linked into the app binary through "__Internal". Each
 * override passes its arguments straight to the matching native call.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// IOS 录制api
/// </summary>
public class IOSVideo : VideoREC
{
    [DllImport("__Internal")]
    private static extern int _InitREC(int width, int height, int fps, int format, string path);

    [DllImport("__Internal")]
    private static extern void _DecodeREC(byte[] data);

    [DllImport("__Internal")]
    private static extern void _WatermarkREC(byte[] data, int length);

    [DllImport("__Internal")]
    private static extern void _StopREC();

    [DllImport("__Internal")]
    private static extern void _CompleteREC();

    public IOSVideo(int width, int height, int fps, TextureFormat tf, string path, Action call) : base(width, height, call)
    {
        // A native result greater than zero means failure, so success is true only when _InitREC
        // returns zero or less.
        _success = _InitREC(width, height, fps, TransTexFormat(tf), path) > 0 ? false : true;
    }

    public override void Decode(byte[] data)
    {
        _DecodeREC(data);
        data = null;
    }

    public override void SetWatermark(byte[] data, int length)
    {
        _WatermarkREC(data, length);
    }

    /// <summary>
    /// 停止录制
    /// </summary>
    public override void Stop()
    {
        _StopREC();
    }

    /// <summary>
    /// Only true has an effect. It finishes the native recording and then runs the completion
    /// callback at once on the calling thread. The base _complete field is not set here.
    /// </summary>
    public override void SetComplete(bool state)
    {
        if (state)
        {
            _CompleteREC();
            DecodeCompleteCall();
        }
    }

    /// <summary>
    /// 释放资源
    /// </summary>
    public override void Dispose()
    {
    }
}
