/*
 * Reads a voxel-file byte array and returns copies of its colour block and voxel block. Their
 * offsets come from the two counts in the header rather than from a cursor. SkipBytes and ReadVec3
 * move a separate cursor that stays inside the array. ColorData and VoxelData do not touch that
 * cursor.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// 模型文件读取 (小端)
/// [head:4][颜色数:4][体素数:4][中心:3*float][颜色块: 颜色数*9][体素块: 体素数*8]
/// </summary>
public class GalvelioVoxelReader
{
    /// <summary>
    /// 头部与中心的字节数, 颜色块的起点
    /// </summary>
    public const int HeadSize = 24;
    /// <summary>
    /// 每个颜色 [index][default RGBA][paint RGBA]
    /// </summary>
    public const int ColorSize = 9;

    private readonly byte[] _data;
    private int _pos;

    public GalvelioVoxelReader(byte[] data)
    {
        _data = data;
    }

    /// <summary>
    /// 跳过字节 (不越过末尾)
    /// </summary>
    public void SkipBytes(int count)
    {
        // The clamp works both ways: a negative count can move the cursor back, but never below 0.
        _pos = Mathf.Clamp(_pos + count, 0, _data.Length);
    }

    /// <summary>
    /// 读取3个float, 不足时为0
    /// </summary>
    public Vector3 ReadVec3()
    {
        return new Vector3(ReadFloat(), ReadFloat(), ReadFloat());
    }

    private float ReadFloat()
    {
        // A short read moves the cursor to the end, so this read and every later one returns 0.
        if (_pos + 4 > _data.Length)
        {
            _pos = _data.Length;
            return 0f;
        }
        float f = BitConverter.ToSingle(_data, _pos);
        _pos += 4;
        return f;
    }

    /// <summary>
    /// 颜色块拷贝
    /// </summary>
    public byte[] ColorData()
    {
        return Block(HeadSize, (long)Count(4) * ColorSize);
    }

    /// <summary>
    /// 体素块拷贝
    /// </summary>
    public byte[] VoxelData()
    {
        // Example: with 3 colours and 10 voxels the voxel block starts at 24 + 27 = 51 and is 80
        // bytes long, so the data needs at least 131 bytes.
        return Block(HeadSize + (long)Count(4) * ColorSize, (long)Count(8) * VoxBase.Size);
    }

    private int Count(int offset)
    {
        if (_data.Length < offset + 4)
            throw new EndOfStreamException("voxel file header is truncated");
        return BitConverter.ToInt32(_data, offset);
    }

    private byte[] Block(long start, long length)
    {
        // The offsets are long so large counts cannot overflow before this check; a negative count
        // gives a negative length and throws here.
        if (length < 0 || start + length > _data.Length)
            throw new EndOfStreamException("voxel file block runs past the end");
        byte[] block = new byte[length];
        Buffer.BlockCopy(_data, (int)start, block, 0, (int)length);
        return block;
    }
}
