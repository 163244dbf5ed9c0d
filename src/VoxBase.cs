using UnityEngine;

/// <summary>
/// 体素基类
/// </summary>
public class VoxBase : MonoBehaviour
{
    /// <summary>
    /// 每个体素的字节数 [x][y][z][i][painted][paintIndex:3]
    /// </summary>
    public const int Size = 8;

    /// <summary>
    /// 模型中心, 由 VoxelModel.GetModelCenter 设置
    /// </summary>
    public static Vector3 CenterOffset = Vector3.zero;
}
