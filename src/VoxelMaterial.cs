/*
 * Holds one color block's index, its default and paint colors, and its own copies of two
 * materials. It sets shader properties that pick the block's cell on an 8-by-8 texture grid, a
 * gray mask derived from the paint color, and a selection tint. SetData fills the index and colors
 * from packed bytes. SetMaskColor reads PaintColor, so it reflects whatever SetData or
 * UpdataPaintColor stored last.
 */
using UnityEngine;

/// <summary>
/// 色块材质
/// </summary>
public class VoxelMaterial
{
    public byte ColorIndex;
    /// <summary>
    /// 默认
    /// </summary>
    public Color32 DefualtColor = new Color32();
    /// <summary>
    /// 染料颜色
    /// </summary>
    public Color32 PaintColor = new Color32();
    public Material DefaultMate;
    public Material PaintMate;
    /// <summary>
    /// 纹理UV步长 128尺寸的步长
    /// </summary>
    private readonly float delta = 0.125f;
    /// <summary>
    ///  预览状态问题，选中色块的颜色
    /// </summary>
    private Color SelectColor = new Color32(193, 193, 193, 255);

    public VoxelMaterial(Material def, Material paint)
    {
        // Copies the materials so that property changes here do not reach the shared assets or
        // other blocks.
        DefaultMate = Object.Instantiate(def);
        PaintMate = Object.Instantiate(paint);
    }

    /// <summary>
    /// 坐标加载初始化
    /// [Indx:1][Def:4][Paint:4]
    /// </summary>
    /// <param name="data"></param>
    /// <param name="start"></param>
    public void SetData(byte[] data, ref int start)
    {
        const int c = 4;
        // Reads nine bytes from start and moves start past them. At start 0, the index is byte 0,
        // the default color is bytes 1 to 4 and the paint color is bytes 5 to 8, and start ends at
        // 9.
        ColorIndex = data[start++];
        DefualtColor = GetColor32(data, start, c);
        start = start + c;
        PaintColor = GetColor32(data, start, c);
        start = start + c;
        PaintMate.color = PaintColor;
    }

    private Color32 GetColor32(byte[] data, int start, int count)
    {
        byte[] bs = new byte[count];
        System.Buffer.BlockCopy(data, start, bs, 0, bs.Length);
        return new Color32(bs[0], bs[1], bs[2], bs[3]);
    }

    /// <summary>
    /// 设置UV贴图
    /// </summary>
    public void SetNum(int num)
    {
        num += 1;
        // num is shifted by one first, then gives column num % 8 and row num / 8; num 9 becomes
        // 10, which gives 0.25 and 0.125.
        float r = num % 8 * delta;
        float c = (num / 8) * delta;
        SetDefaultValue(r, c);
        SetMaskWeight(0F);
        SetMaskColor();
    }

    /// <summary>
    /// 设置默认颜色状态
    /// </summary>
    public void SetDefaultValue(float v1, float v2)
    {
        DefaultMate.SetFloat("_Row", v1);
        DefaultMate.SetFloat("_Col", v2);
    }

    //设置遮罩颜色
    public void SetMaskColor()
    {
        // Weighted gray of the paint color scaled by 0.0041: pure white gives 255 × 0.0041 ≈ 1.05,
        // and black gives 0.
        float m = (PaintColor.r * 0.3f + PaintColor.g * 0.59f + PaintColor.b * 0.11f) * 0.0041f;
        DefaultMate.SetColor("_MaskColor", new Color(m, m, m, 1));
    }

    //设置遮罩过量值
    public void SetMaskWeight(float value)
    {
        DefaultMate.SetFloat("_Weight", value);
    }

    /// <summary>
    /// 选中状态
    /// </summary>
    /// <param name="state"></param>
    public void Select(bool state)
    {
        DefaultMate.color = state ? SelectColor : Color.white;
    }

    /// <summary>
    /// 更新当前染色的颜色
    /// </summary>
    public void UpdataPaintColor(Color col)
    {
        PaintColor = col;
        PaintMate.color = col;
    }
}
