/*
 * Base recorder holding the success flag, the completion flag and the completion callback for the
 * platform subclasses. Its virtual methods do nothing by default.
 */
using System;
using UnityEngine;
using Lime.Unity.Common;
using AOT;

/**Video/录制*/
public class VideoREC
{

    protected bool _success;
    protected bool _complete;
    protected Action _completeCall;

    public VideoREC(int width, int height, Action call)
    {
        _complete = false;
        _completeCall = call;
    }

    public bool Success
    {
        get { return _success; }
    }

    public virtual void Decode(byte[] data)
    {
    }

    public virtual void Stop()
    {
    }

    public virtual void SetWatermark(byte[] data, int length)
    {
    }

    public virtual void SetComplete(bool state)
    {
        // AndroidVideo reads this flag from its frame callback to decide when the queue has ended.
        _complete = state;
    }

    public void DecodeCompleteCall()
    {
        if (_completeCall != null)
            _completeCall();
    }

    /// <summary>
    /// 转换纹理编码格式
    /// </summary>
    /// <param name="format"></param>
    /// <returns></returns>
    protected int TransTexFormat(TextureFormat format)
    {
        // Only RGB565 maps to 0. Every other format, for example ARGB32, maps to 1.
        return format == TextureFormat.RGB565 ? (int)ColorFormat.RGB565 : (int)ColorFormat.RGBA32;
    }

    public enum ColorFormat
    {
        RGB565 = 0,             // byte[2]
        RGBA32 = 1,             // byte[4]
    };

    public virtual void Dispose()
    {
    }
}
