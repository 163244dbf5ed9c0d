/*
 * Holds one voxel's state on its cube and reads or writes it as an 8-byte record: x, y, z, the
 * colour index I, a painted flag and a 24-bit little-endian paint order. SetVoxelColorData loads a
 * record and resets every other field, because instances are reused from a pool, and
 * GetVoxelColorData writes the same layout back. SetRenderNum must run after loading and before
 * SetTouch, SetDefault or Select, since those reach VoxMate, which loading sets to null. Flag and
 * RoundVoxel give "x_y_z" keys so neighbours can be found by string, and Contain is a mark for a
 * fill search.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 体素 (每个色块实例上)
/// 数据 [x][y][z][i][painted][paintIndex:3 小端]
/// </summary>
public class Voxel : VoxBase
{
    /// <summary>
    /// Start scale of the paint pop; SetTouch tweens from here back to one.
    /// </summary>
    private static readonly Vector3 popScale = new Vector3(0.6f, 0.6f, 0.6f);

    private MeshRenderer _render;
    /// <summary>
    /// Grid coordinates from the record, not the transform position; GetVoxelColorData casts them
    /// back to bytes.
    /// </summary>
    private Vector3 _pos;

    /// <summary>
    /// 颜色索引 (VoxelMaterial.ColorIndex)
    /// </summary>
    public byte I { get; private set; }
    /// <summary>
    /// 颜色槽位 (涂色下标)
    /// </summary>
    public int ColorNum { get; private set; }
    /// <summary>
    /// 是否已涂色
    /// </summary>
    public bool Painted { get; private set; }
    /// <summary>
    /// 涂色顺序
    /// </summary>
    public int PaintIndex { get; private set; }
    /// <summary>
    /// 位置键 "x_y_z"
    /// </summary>
    public string Flag { get; private set; }
    /// <summary>
    /// 六个相邻位置键
    /// </summary>
    public string[] RoundVoxel { get; private set; }
    public VoxelMaterial VoxMate { get; private set; }
    /// <summary>
    /// 填充搜索标记
    /// </summary>
    public bool Contain;

    void Awake()
    {
        // 色块预制体不存在时补上射线检测需要的碰撞体与标签
        BoxCollider box = GetComponent<BoxCollider>();
        if (box == null)
            box = gameObject.AddComponent<BoxCollider>();
        box.size = Vector3.one;
        gameObject.tag = "Voxel";
        _render = GetComponent<MeshRenderer>();
        if (_render == null)
            _render = gameObject.AddComponent<MeshRenderer>();
    }

    /// <summary>
    /// 读取一个体素的8个字节 (池中复用时重置状态)
    /// </summary>
    public void SetVoxelColorData(byte[] data, int i)
    {
        // Each coordinate is one byte, so grid positions run from 0 to 255.
        int x = data[i], y = data[i + 1], z = data[i + 2];
        _pos = new Vector3(x, y, z);
        I = data[i + 3];
        Painted = data[i + 4] != 0;
        // Three bytes, low first: bytes 44, 1, 0 give 44 | 256 = 300.
        PaintIndex = data[i + 5] | (data[i + 6] << 8) | (data[i + 7] << 16);
        Flag = ToFlag(x, y, z);
        // Order is +x, -x, +y, -y, +z, -z; at the edges a key such as "-1_0_0" or "256_0_0" can
        // come from no record.
        RoundVoxel = new string[]
        {
            ToFlag(x + 1, y, z), ToFlag(x - 1, y, z),
            ToFlag(x, y + 1, z), ToFlag(x, y - 1, z),
            ToFlag(x, y, z + 1), ToFlag(x, y, z - 1),
        };
        // Clears what a pooled instance carried over; VoxMate stays null until SetRenderNum.
        Contain = false;
        ColorNum = 0;
        VoxMate = null;
        transform.localScale = Vector3.one;
        transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// 写出一个体素的8个字节
    /// </summary>
    public void GetVoxelColorData(byte[] data, int i)
    {
        data[i] = (byte)_pos.x;
        data[i + 1] = (byte)_pos.y;
        data[i + 2] = (byte)_pos.z;
        data[i + 3] = I;
        data[i + 4] = (byte)(Painted ? 1 : 0);
        // Only the low 24 bits survive; 300 writes 44, 1, 0.
        data[i + 5] = (byte)PaintIndex;
        data[i + 6] = (byte)(PaintIndex >> 8);
        data[i + 7] = (byte)(PaintIndex >> 16);
    }

    private static string ToFlag(int x, int y, int z)
    {
        return x + "_" + y + "_" + z;
    }

    public void SetActive(bool state)
    {
        // The check skips SetActive when the state would not change.
        if (gameObject.activeSelf != state)
            gameObject.SetActive(state);
    }

    public void SetParent(Transform parent, Vector3 localPos)
    {
        // false keeps the local values, so the localPosition set next is relative to the new
        // parent.
        transform.SetParent(parent, false);
        transform.localPosition = localPos;
    }

    /// <summary>
    /// 换父节点, 位置为网格位置减去模型中心
    /// </summary>
    public void SetParentWithLocalPos(Transform parent)
    {
        // Centres the model on the parent: grid (10,0,4) with CenterOffset (5,0,2) sits at
        // (5,0,2).
        SetParent(parent, _pos - CenterOffset);
    }

    /// <summary>
    /// 设置颜色槽位与材质
    /// </summary>
    public void SetRenderNum(int num, VoxelMaterial mate)
    {
        ColorNum = num;
        VoxMate = mate;
        UpdateMate();
    }

    /// <summary>
    /// 单色涂色: 只涂未涂且颜色槽位相同的体素
    /// </summary>
    public bool SetTouch(int paintNum, int paintIndex, bool anim)
    {
        // Compares the slot given by SetRenderNum, not the colour index I; a mismatch returns
        // false and changes nothing.
        if (ColorNum != paintNum)
            return false;
        return SetTouch(paintIndex, anim);
    }

    /// <summary>
    /// 批量涂色: 涂任何未涂的体素
    /// </summary>
    public bool SetTouch(int paintIndex, bool anim)
    {
        // An already painted voxel returns false and keeps its first PaintIndex, so callers can
        // count only new paints.
        if (Painted)
            return false;
        Painted = true;
        PaintIndex = paintIndex;
        UpdateMate();
        if (anim)
        {
            // Jumps to 0.6, then OutBack overshoots past one before settling at full size.
            transform.localScale = popScale;
            transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
        }
        return true;
    }

    /// <summary>
    /// 颜色不符: 抖动后回正
    /// </summary>
    public void SetDeltaRotate(bool state)
    {
        if (state)
        {
            // Tilts 20 degrees about z and tweens back; false does nothing.
            transform.localRotation = Quaternion.Euler(0, 0, 20f);
            transform.DOLocalRotateQuaternion(Quaternion.identity, 0.3f).SetEase(Ease.OutBack);
        }
    }

    /// <summary>
    /// 恢复未涂色
    /// </summary>
    public void SetDefault()
    {
        Painted = false;
        PaintIndex = 0;
        UpdateMate();
    }

    /// <summary>
    /// 选中高亮
    /// </summary>
    public void Select(bool state)
    {
        VoxMate.Select(state);
    }

    public void SetDebug()
    {
        Debug.Log("Voxel " + Flag);
    }

    private void UpdateMate()
    {
        // Needs VoxMate set by SetRenderNum, else this throws NullReferenceException.
        _render.sharedMaterial = Painted ? VoxMate.PaintMate : VoxMate.DefaultMate;
    }
}
