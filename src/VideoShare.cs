/*
 * Encodes queued YUV 4:2:0 frames into an MP4 through a Java encoder object, on a background
 * thread. Callers enqueue frames into Buff, and StartDecode starts DecodeMP4, which sends the
 * frames to the encoder in batches. Once DecodeFlag is set, the worker drains the queue, releases
 * the encoder and invokes Action.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.Events;

public class VideoShare
{
    private AndroidJavaObject andr;

    /// <summary>
    /// 支持的色域空间
    /// </summary>
    public int YUVFormat = 19;

    public UnityAction Action;

    /// <summary>
    /// 是否开始解码
    /// </summary>
    public bool DecodeFlag = false;

    // The main thread enqueues while the worker thread dequeues.
    public ConcurrentQueue<byte[]> Buff = new ConcurrentQueue<byte[]>();

    private int _frameSize;

    private Thread _thread;

    private int slice = 30;

    public VideoShare(int width, int height, string path)
    {
        // Size of one 4:2:0 frame: a full-size luma plane plus two quarter-size chroma planes, so
        // 640x480 gives 460800 bytes.
        _frameSize = (int)(width * height * 1.5f);
        andr = new AndroidJavaObject("me.norvitec.common.grafika.Yuv420ToMp4Unity", width, height, path);
        // Replaces the default with the color format the encoder reports.
        YUVFormat = andr != null ? andr.Call<int>("getSupportColorFormat") : 19;
    }

    /// <summary>
    /// 开始转码
    /// </summary>
    public void StartDecode()
    {
        // A second call does nothing while a thread object exists.
        if (_thread == null)
        {
            _thread = new Thread(DecodeMP4);
            _thread.IsBackground = true;
            _thread.Start();
        }
    }

    /// <summary>
    /// 解析Video
    /// </summary>
    private void DecodeMP4()
    {
        // The worker has to be attached to the JVM before it can call the Java encoder, and
        // detached before it ends.
        AndroidJNI.AttachCurrentThread();
        while (true)
        {
            if (DecodeFlag)
            {
                // While finishing, more than 30 queued frames go out 8 at a time. Once 30 or fewer
                // remain, they go as one block, and an empty queue ends the loop.
                if (Buff.Count > slice)
                {
                    OnFrame(YUVSlice(8));
                }
                else if (Buff.Count > 0)
                {
                    OnFrame(YUVBlock());
                }
                else
                {
                    break;
                }
            }
            else
            {
                // Before DecodeFlag is set, only full groups of 8 are sent; with fewer queued,
                // YUVSlice returns null and OnFrame skips it.
                OnFrame(YUVSlice(8));
            }
        }
        // 一次性解码
        if (DecodeFlag)
        {
            Release();
            if (Action != null) Action.Invoke();
        }
        AndroidJNI.DetachCurrentThread();
    }

    private void OnFrame(byte[] bs)
    {
        if (andr != null && bs != null && bs.Length > 0)
        {
            andr.Call("onFrame", bs);
        }
    }

    /// <summary>
    /// 生成YUV
    /// </summary>
    private byte[] YUVBlock()
    {
        // Frames are placed at fixed _frameSize strides; a shorter frame leaves zero bytes up to
        // the stride.
        // Only the frames counted here are taken; frames queued meanwhile wait for the next block.
        int count = Buff.Count;
        byte[] data = new byte[_frameSize * count];
        int index = 0;
        while (count-- > 0)
        {
            Buff.TryDequeue(out var b);
            System.Buffer.BlockCopy(b, 0, data, index, b.Length);
            index += _frameSize;
        }
        return data;
    }

    private byte[] YUVSlice(int count = 8)
    {
        byte[] data = null;
        // Checked before dequeuing; only this thread dequeues, so all 8 counted frames are still
        // there. With frame size F, the 8 frames land at offsets 0, F, 2F and so on up to 7F.
        if (Buff.Count >= count)
        {
            data = new byte[_frameSize * count];
            int index = 0;
            byte[] bs;
            for (; count > 0; count--)
            {
                Buff.TryDequeue(out bs);
                System.Buffer.BlockCopy(bs, 0, data, index, bs.Length);
                index += _frameSize;
            }
        }
        return data;
    }

    /// <summary>
    /// 释放解码器
    /// </summary>
    private void Release()
    {
        if (andr != null)
            andr.Call("release");
        andr = null;
    }

    public void Dipose()
    {
        Release();
        if (_thread != null)
            _thread.Abort();
        _thread = null;
    }
}
