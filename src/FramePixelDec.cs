/*
 * Holds the frame geometry for a recording and passes recording control to an AndroidVideo it
 * creates. Decode, SetWatermark, Stop, SetComplete and Dispose are each forwarded only while the
 * recorder exists. Private helpers convert Color32 pixels to YUV 4:2:0 frames, either planar or
 * with interleaved chroma, using static fixed-point lookup tables. The protected helpers join
 * queued frames into one buffer with a stride of one frame size.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 帧图像解析
/// </summary>
public class FramePixelDec
{
    private static int COLORSIZE = 256;

    /// <summary>
    /// The tables are shared by all instances and hold channel value times weight, shifted right by
    /// 12. For example, Y_R[255] = (255 * 1224) &gt;&gt; 12 = 76.
    /// </summary>
    private static readonly ushort[] Y_R = new ushort[COLORSIZE];
    private static readonly ushort[] Y_G = new ushort[COLORSIZE];
    private static readonly ushort[] Y_B = new ushort[COLORSIZE];
    private static readonly ushort[] U_R = new ushort[COLORSIZE];
    private static readonly ushort[] U_G = new ushort[COLORSIZE];
    private static readonly ushort[] U_B = new ushort[COLORSIZE];
    private static readonly ushort[] V_G = new ushort[COLORSIZE];
    private static readonly ushort[] V_B = new ushort[COLORSIZE];

    private int _width;

    private int _height;

    /// <summary>
    /// Y分量长度
    /// </summary>
    private int _ySize;

    /// <summary>
    /// UV分量长度
    /// </summary>
    private int _uvSize;

    private int _frameSize;

    private VideoREC _rec;

    public FramePixelDec(int width, int height, int fps, TextureFormat fmt, string path, Action call)
    {
        _width = width;
        _height = height;
        _ySize = width * height;
        // In 4:2:0, each chroma plane is a quarter of the luma plane, so a frame is 1.5 times the
        // luma size. For 640x480 that gives _ySize 307200, _uvSize 76800 and _frameSize 460800.
        _uvSize = _ySize >> 2;
        _frameSize = _ySize + (_ySize >> 1);
        _rec = new AndroidVideo(_width, height, fps, fmt, path, call);
    }

    // 初始化一些查找表，可根据个人需求自行修改
    private void InitArr()
    {
        for (int i = 0; i < COLORSIZE; ++i)
        {
            // Each weight is divided by 4096. 1224, 2404 and 469 come to about 0.299, 0.587 and
            // 0.115, and U_B is exactly half.
            Y_R[i] = (ushort)((i * 1224) >> 12);
            Y_G[i] = (ushort)((i * 2404) >> 12);
            Y_B[i] = (ushort)((i * 469) >> 12);
            U_R[i] = (ushort)((i * 692) >> 12);
            U_G[i] = (ushort)((i * 1356) >> 12);
            U_B[i] = (ushort)(i >> 1);
            V_G[i] = (ushort)((i * 1731) >> 12);
            V_B[i] = (ushort)((i * 334) >> 12);
        }
    }

    /// <summary>
    /// 录制状态
    /// </summary>
    public bool Success
    {
        get { return _rec == null ? false : _rec.Success; }
    }

    /// <summary>
    /// 设置水印
    /// </summary>
    /// <param name="data"></param>
    /// <param name="length"></param>
    public void SetWatermark(byte[] data, int length)
    {
        if (_rec != null)
            _rec.SetWatermark(data, length);
    }

    public void Decode(byte[] data)
    {
        if (_rec != null)
            _rec.Decode(data);
    }

    /// <summary>
    /// 停止录制
    /// </summary>
    public void Stop()
    {
        if (_rec != null)
            _rec.Stop();
    }

    /// <summary>
    /// 设置录制完成
    /// </summary>
    /// <param name="state"></param>
    public void SetComplete(bool state = true)
    {
        if (_rec != null)
            _rec.SetComplete(state);
    }

    /// <summary>
    /// 释放资源
    /// </summary>
    public void Dispose()
    {
        if (_rec != null)
        {
            // Setting _rec to null makes all later forwards do nothing, and Success then reports
            // false.
            _rec.Dispose();
            _rec = null;
        }
    }

    private void Write2File(string path, byte[] data)
    {
        File.WriteAllBytes(path, data);
    }

    private byte[] Color2YUV420P(Color32[] pixels)
    {
        byte[] data = new byte[_frameSize];
        int pos = 0, t = _width >> 1;
        Color32 color;

        for (int j = 0; j < _height; ++j)
        {
            for (int i = 0; i < _width; ++i)
            {
                // Source rows are read from last to first, so output row 0 comes from the input's
                // last row. With width 4 and height 2, j = 0 reads indexes 4 to 7.
                color = pixels[_ySize - ((j + 1) * _width) + i];
                data[pos] = (byte)(Y_R[color.r] + Y_G[color.g] + Y_B[color.b]);
                if ((j % 2 == 1) && (i % 2 == 1))
                {
                    // Chroma is taken from the odd-row, odd-column pixel of each 2x2 block. With
                    // width 4 and height 2, U goes to 8 and 9 and V to 10 and 11, which fills the
                    // 12-byte frame.
                    int clrIndex = _ySize + t * (j >> 1) + (i >> 1);
                    // U = blue - red - green + 128, V = red - green - blue + 128
                    data[clrIndex] = (byte)(U_B[color.b] - U_R[color.r] - U_G[color.g] + 128);
                    data[clrIndex + _uvSize] = (byte)(U_B[color.r] - V_G[color.g] - V_B[color.b] + 128);
                }
                ++pos;
            }
        }
        return data;
    }

    private byte[] Color2YUV420SP(Color32[] pixels)
    {
        byte[] data = new byte[_frameSize];

        // p starts right after the luma plane and moves forward by U then V for each 2x2 block.
        // With width 4 and height 2, the pairs land at 8 and 9, then 10 and 11.
        int pos = 0, p = _ySize;
        Color32 color;

        for (int j = 0; j < _height; ++j)
        {
            for (int i = 0; i < _width; ++i)
            {
                color = pixels[_ySize - ((j + 1) * _width) + i];
                data[pos] = (byte)(Y_R[color.r] + Y_G[color.g] + Y_B[color.b]);
                if ((j % 2 == 1) && (i % 2 == 1))
                {
                    // U = blue - red - green + 128, V = red - green - blue + 128
                    data[p++] = (byte)(U_B[color.b] - U_R[color.r] - U_G[color.g] + 128);
                    data[p++] = (byte)(U_B[color.r] - V_G[color.g] - V_B[color.b] + 128);
                }
                ++pos;
            }
        }
        return data;
    }

    /// <summary>
    /// 剪切辑
    /// </summary>
    /// <param name="buff"></param>
    /// <returns></returns>
    protected byte[] YUVBlock(Queue<byte[]> buff)
    {
        // Empties the queue. Each frame starts at a multiple of _frameSize, so a shorter buffer
        // leaves zero bytes before the next frame, and an empty queue gives an empty array.
        byte[] data = new byte[_frameSize * (buff.Count)];
        for (int i = 0; buff.Count > 0; i += _frameSize)
        {
            byte[] buffer = buff.Dequeue();
            Buffer.BlockCopy(buffer, 0, data, i, buffer.Length);
        }
        return data;
    }

    // 获取帧
    protected byte[] YUVSlice(Queue<byte[]> buff, int count = 8)
    {
        byte[] data = null;
        // Returns null until at least count frames are queued, and then takes exactly count of
        // them. For example, 8 frames at 640x480 give 3686400 bytes, and later frames stay queued.
        if (buff.Count >= count)
        {
            data = new byte[_frameSize * count];
            byte[] buffer;
            int k = 0;
            while (count > 0)
            {
                buffer = buff.Dequeue();
                Buffer.BlockCopy(buffer, 0, data, k, buffer.Length);
                k += _frameSize;
                --count;
            }
        }
        return data;
    }
}
