/*
 * Builds a voxel-file image in memory from a VoxelModelCOM, using the same offsets
 * GalvelioVoxelReader reads: counts at 4 and 8, centre at 12, colours from 24, then voxels. Write
 * has to succeed before WriteToFile, because WriteToFile writes the buffer from the last
 * successful Write to the path given at construction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 模型文件写出, 与 GalvelioVoxelReader 同一格式
/// </summary>
public class GalvelioVoxelWriter
{
    private readonly string _path;
    private readonly int _bufferSize;
    private byte[] _buffer;

    public GalvelioVoxelWriter(string path, int bufferSize)
    {
        _path = path;
        _bufferSize = bufferSize;
    }

    /// <summary>
    /// 生成数据: 头部, 中心, 当前颜色 (含自定义染色), 体素 (含涂色状态与顺序)
    /// </summary>
    public bool Write(byte[] head, VoxelModelCOM model)
    {
        if (model == null)
            return false;
        try
        {
            List<VoxelMaterial> mates = model.voxelMates;
            List<Voxel> voxels = model.AllVoxels;
            int colorSize = GalvelioVoxelReader.ColorSize;
            // Example: 3 materials and 10 voxels give 24 + 3×9 + 10×8 = 131 bytes. A model larger
            // than bufferSize returns false and leaves the previous buffer in place.
            int length = GalvelioVoxelReader.HeadSize + mates.Count * colorSize + voxels.Count * VoxBase.Size;
            if (length > _bufferSize)
                return false;

            byte[] data = new byte[length];
            // At most 4 head bytes are copied; a shorter head leaves the remaining header bytes
            // zero.
            Buffer.BlockCopy(head, 0, data, 0, Math.Min(head.Length, 4));
            WriteBytes(data, 4, BitConverter.GetBytes(mates.Count));
            WriteBytes(data, 8, BitConverter.GetBytes(voxels.Count));
            // The centre comes from the static VoxBase.CenterOffset, not from the model passed in.
            Vector3 center = VoxBase.CenterOffset;
            WriteBytes(data, 12, BitConverter.GetBytes(center.x));
            WriteBytes(data, 16, BitConverter.GetBytes(center.y));
            WriteBytes(data, 20, BitConverter.GetBytes(center.z));

            int p = GalvelioVoxelReader.HeadSize;
            for (int i = 0; i < mates.Count; i++)
            {
                // Each 9-byte colour entry is the index byte, then the default RGBA, then the
                // paint RGBA.
                data[p] = mates[i].ColorIndex;
                WriteColor(data, p + 1, mates[i].DefualtColor);
                WriteColor(data, p + 5, mates[i].PaintColor);
                p += colorSize;
            }
            for (int i = 0; i < voxels.Count; i++)
            {
                // Each voxel fills its own 8 bytes at p, in AllVoxels order, so the file keeps the
                // voxel order.
                voxels[i].GetVoxelColorData(data, p);
                p += VoxBase.Size;
            }
            // The buffer is replaced only after the whole image is built, so a failed Write never
            // leaves a partial buffer.
            _buffer = data;
            return true;
        }
        catch (Exception ex)
        {
            // Any exception during building is logged and reported as false.
            Debug.LogError(ex.Message);
            return false;
        }
    }

    /// <summary>
    /// 写入文件
    /// </summary>
    public void WriteToFile()
    {
        try
        {
            string dir = Path.GetDirectoryName(_path);
            // The target directory is created first when missing; a bare file name has no
            // directory and skips this step.
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            File.WriteAllBytes(_path, _buffer);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
        }
    }

    private static void WriteBytes(byte[] data, int start, byte[] bytes)
    {
        Buffer.BlockCopy(bytes, 0, data, start, bytes.Length);
    }

    private static void WriteColor(byte[] data, int start, Color32 col)
    {
        data[start] = col.r;
        data[start + 1] = col.g;
        data[start + 2] = col.b;
        data[start + 3] = col.a;
    }
}
