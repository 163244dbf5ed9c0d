using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Lime.Unity.Common;
using System.Threading;
using AOT;

/// <summary>
/// Android 录制api
/// </summary>
public class AndroidVideo : VideoREC
{
    protected Queue<byte[]> _buff;

    private AndroidREC _arec = null;

    private Thread _thread;

    private bool startFlag;

    // Guards the queue between the main thread and the encoder's callback thread.
    private readonly object _lock = new object();


    public AndroidVideo(int width, int height, int fps, TextureFormat tf, string path, Action call) : base(width, height, call)
    {
        _buff = new Queue<byte[]>();
        _thread = null;
        startFlag = false;

        _arec = new AndroidREC(width, height, fps, TransTexFormat(tf), path);
        _arec.SetCallBack(RECCall);
        _success = _arec.State;
    }

    /// <summary>
    /// Frames queue here until the encoder's callback thread pulls them.
    /// </summary>
    public override void Decode(byte[] data)
    {
        lock (_lock)
            _buff.Enqueue(data);
        Start();
    }

    public override void SetWatermark(byte[] data, int length)
    {
        if (_arec != null)
            _arec.SetWatermark(data);
    }

    /// <summary>
    /// Starts the encoder on the first frame only. Every call also resumes the callback thread if
    /// it is waiting.
    /// </summary>
    private void Start()
    {
        if (!startFlag)
        {
            startFlag = true;
            if (_arec != null)
                _arec.Start();
        }
        ResetThead(true);
    }

    /// <summary>
    /// 停止录制
    /// </summary>
    public override void Stop()
    {
        if (_arec != null)
        {
            _arec.Stop();
            _arec.Dispose();
        }
    }

    /// <summary>
    /// Runs on the thread that calls the native callback, which is remembered on first use.
    /// Returning null ends the frame pull.
    /// </summary>
    private byte[] RECCall()
    {
        if (_thread == null)
            _thread = Thread.CurrentThread;
        lock (_lock)
        {
            if (_buff.Count > 0)
                return _buff.Dequeue();
            else
            {
                // 结束录制
                if (_complete)
                {
                    // Queue drained after SetComplete(true): this is the only place the completion
                    // callback fires.
                    DecodeCompleteCall();
                    return null;
                }
            }
            // Waits, with the lock released, until Decode or Dispose wakes it, then takes a frame if
            // one arrived. A frame queued before the wait is seen above, so no wake-up is missed.
            ResetThead(false);
            return _buff != null && _buff.Count > 0 ? _buff.Dequeue() : null;
        }
    }

    private void ResetThead(bool state)
    {
        // Does nothing until the callback thread has run at least once.
        if (_thread == null)
            return;
        lock (_lock)
        {
            if (state)
                Monitor.Pulse(_lock);
            else
                Monitor.Wait(_lock);
        }
    }

    public override void Dispose()
    {
        if (_arec != null)
            _arec.Dispose();
        // Decode must not be called after this, since the queue is gone; a waiting callback thread
        // is woken and finds no frame.
        lock (_lock)
            _buff = null;
        ResetThead(true);
        _thread = null;
    }
}
