/*
 * Builds a voxel model from a reader's colour bytes and voxel bytes, reusing pooled voxels before
 * cloning new ones, and indexes every voxel three ways: by position key for neighbour lookups, by
 * colour number for grouped painting, and by paint order for replay. CreateModel runs SetData,
 * GenerateVoxel, MapShaderMate and SetColorDummies in that order, then hands the colour groups to
 * the room UI. Paint, PaintAll and PaintNone change paint state and append to or clear the paint
 * order, while the check methods report progress to the UI. StartReview replays painted voxels
 * across Update frames. Init recycles everything into the pool before the next CreateModel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class VoxelModelCOM : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every instance. StartReview sets it to true only when more than
    /// 50 voxels are painted, and ShowProgress advances the bar only while it is true.
    /// </summary>
    public static bool IsProgress = false;
    #region Params
    private GameObject _cube;
    private GameObject _parent;
    /// <summary>
    /// Keyed by Voxel.Flag. AddPosDic keeps the first voxel seen for each key, and the flood fill
    /// looks neighbours up here through RoundVoxel keys.
    /// </summary>
    private Dictionary<string, Voxel> VoxelPosDic = new Dictionary<string, Voxel>();
    [HideInInspector()]
    public List<Voxel> AllVoxels = new List<Voxel>(1000);
    /// <summary>
    /// Set to the data length divided by 8. PaintedState, PaintComplete and PretendPaintedComplete
    /// compare the PaintQueue count against it.
    /// </summary>
    private int VoxCount;
    private byte[] _colorData;
    private byte[] _data;

    private Transform _poolDummy;

    /// <summary>
    /// Holds voxels parked under PoolDummy by RecycleVoxel. GenerateVoxel drains it before it
    /// instantiates any new cubes.
    /// </summary>
    private Queue<Voxel> VoxelsPool = new Queue<Voxel>();
    // 根据颜色类别 划分的颜色集
    private Dictionary<int, List<Voxel>> VoxelsColorDic = new Dictionary<int, List<Voxel>>();
    // 根据颜色类别来划分路径层级的
    private List<Transform> VoxelsColorDummies = new List<Transform>(10);

    // 所有颜色索引集, 涂色按照颜色类别顺序显示
    private int[] ColorNumIndex;
    // 刻画顺序 -> VoxelIndex(in allVoxelsList)
    private List<Voxel> PaintQueue = new List<Voxel>(1000);
    private VoxelOperateCOM operateCOM;

    /// <summary>
    /// Index of the colour group last highlighted by BatSelect. -1 means none, and Init sets it
    /// back to -1.
    /// </summary>
    private int lastSelect = -1;
    [HideInInspector()]
    public List<VoxelMaterial> voxelMates = new List<VoxelMaterial>(10);

    #endregion

    /// <summary>
    /// Created on first use at x = 1000 and made inactive, so pooled voxels parented under it stay
    /// hidden without each one being destroyed.
    /// </summary>
    public Transform PoolDummy
    {
        get
        {
            if (_poolDummy == null)
            {
                _poolDummy = new GameObject("PoolDummy").transform;
                _poolDummy.localPosition = new Vector3(1000, 0, 0);
                _poolDummy.gameObject.SetActive(false);
            }
            return _poolDummy;
        }
    }

    /// <summary>
    /// Cached here because UpdateActive calls StopRotateCall on this component when a replay
    /// finishes.
    /// </summary>
    void Start()
    {
        operateCOM = transform.GetComponent<VoxelOperateCOM>();
    }

    void Update()
    {
        UpdateActive();
    }

    /// <summary>
    /// The two ifs are nested, so a failure in either SetData or GenerateVoxel returns false and
    /// skips the material and UI setup. MapShaderMate must run before SetColorDummies and
    /// InitColorItem, because it is what fills ColorNumIndex.
    /// </summary>
    public bool CreateModel(GameObject cube, GameObject parent, GalvelioVoxelReader reader)
    {
        if (SetData(cube, parent, reader))
        //设置模型相关
        if (GenerateVoxel()) //初始化模型
        {
            MapShaderMate();
            SetColorDummies();  // 生成颜色分组父对象
            if (SceneRoot.Instance.RoomUI != null)  /// 初始化颜色UI池 按颜色下标设置图标
                SceneRoot.Instance.RoomUI.InitColorItem(ColorNumIndex, VoxelsColorDic, PaintedState);
            return true;
        }
        return false;
    }

    #region Voxel Create
    /// <summary>
    /// 初始化体素参数
    /// </summary>
    /// <param name="cube">体素mesh对象cube</param>
    /// <param name="parent">体素父物体</param>
    /// <param name="reader">体素数据</param>
    private bool SetData(GameObject cube, GameObject parent, GalvelioVoxelReader reader)
    {
        // Any exception from the reader is logged and turned into a false return. Capacities only
        // ever grow: for example, 800 voxel bytes gives 100 voxels, and the lists are raised to
        // 100 only when they are smaller.
        try
        {
            //数据转换 (颜色数据，体素数据)
            _colorData = reader.ColorData();
            _data = reader.VoxelData();
            //初始化 体素个数  8个bytes表述一个体素的 xyz i
            VoxCount = _data.Length >> 3;
            if (AllVoxels.Capacity < VoxCount)
            {
                AllVoxels.Capacity = VoxCount;
                PaintQueue.Capacity = VoxCount;
            }
            _cube = cube;
            _parent = parent;
            return true;
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
            return false;
        }
    }

    /// <summary>
    /// 生成体素
    /// </summary>
    private bool GenerateVoxel()
    {
        // poolLEN is the number of data bytes the pool can cover. With 10 pooled voxels and an
        // item size of 8, poolLEN is 80. For 200 data bytes, the first 80 bytes reuse the pooled
        // voxels and the remaining 120 bytes create 15 new clones.
        try
        {
            Voxel vox;
            int n = VoxBase.Size;
            //循环数组 每8位bytes一个体素
            int poolLEN = VoxelsPool == null ? 0 : VoxelsPool.Count * n;
            if (poolLEN >= _data.Length)
            {
                // 池中体素足够 
                for (int i = 0; i < _data.Length;)
                {
                    vox = VoxelsPool.Dequeue();
                    vox.SetVoxelColorData(_data, i);
                    AddVoxel(vox);
                    i = i + n;
                }
            }
            else
            {
                for (int i = 0; i < poolLEN;)
                {
                    vox = VoxelsPool.Dequeue();
                    vox.SetVoxelColorData(_data, i);
                    AddVoxel(vox);
                    i = i + n;
                }

                for (int i = poolLEN; i < _data.Length;)
                {
                    // New clones get the Voxel component and the shared uv table. They are not
                    // parented here; SetColorDummies reparents them afterwards.
                    vox = Instantiate(_cube).AddComponent<Voxel>();
                    vox.GetComponent<MeshFilter>().mesh.uv = uv;
                    vox.transform.localScale = Vector3.one;
                    vox.SetVoxelColorData(_data, i);
                    AddVoxel(vox);
                    i = i + n;
                }
            }
            // The model is given a fixed 30° yaw. _data is dropped once all voxels are built, and
            // PaintQueue is ordered by PaintIndex for replay.
            transform.localEulerAngles = new Vector3(0f, 30f, 0.0f);
            _data = null;
            SortPaintIndex();
            return true;
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
            return false;
        }
    }

    /// <summary>
    /// Every voxel goes into all indexes at once. Voxels already painted in the data also join
    /// PaintQueue, so a resumed model keeps its earlier strokes.
    /// </summary>
    private void AddVoxel(Voxel vox)
    {
        vox.SetActive(true);
        AllVoxels.Add(vox);
        AddPaintQueue(vox);
        AddPosDic(vox);
        AddColorIndex(vox);
    }

    private void AddPaintQueue(Voxel vox)
    {
        if (vox.Painted)
        {
            PaintQueue.Add(vox);
        }
    }

    /// <summary>
    /// Only sorts when there are at least two entries. A single already-painted voxel needs no
    /// ordering.
    /// </summary>
    private void SortPaintIndex()
    {
        if (PaintQueue.Count > 1)
            Sort(0, PaintQueue.Count - 1, PaintQueue);
    }

    /// <summary>
    /// In-place quicksort by PaintIndex. It takes the first element as pivot and fills holes from
    /// both ends. Trace [3,1,2]: the pivot 3 ends at the last slot, giving [2,1,3]; the left pair
    /// then sorts to [1,2,3]. Recursion depth grows with the list size on already ordered input.
    /// </summary>
    public void Sort(int lhs, int rhs, List<Voxel> list)
    {
        if (lhs > rhs) return;
        Voxel temp = list[lhs];
        int i = lhs, j = rhs;
        while (i < j)
        {
            while (j > i && list[j].PaintIndex >= temp.PaintIndex)
            {
                j--;
            }
            list[i] = list[j];
            while (i < j && list[i].PaintIndex <= temp.PaintIndex)
            {
                i++;
            }
            list[j] = list[i];
        }
        list[i] = temp;
        Sort(lhs, i - 1, list);
        Sort(i + 1, rhs, list);
    }

    /// <summary>
    /// Voxels with a duplicate Flag stay in AllVoxels and in their colour group but cannot be
    /// reached as neighbours.
    /// </summary>
    private void AddPosDic(Voxel vox)
    {
        if (!VoxelPosDic.ContainsKey(vox.Flag))
            VoxelPosDic[vox.Flag] = vox;
    }

    /// <summary>
    /// Groups by the colour number I. MapShaderMate later turns the key order of this dictionary
    /// into the group positions used by the UI.
    /// </summary>
    private void AddColorIndex(Voxel vox)
    {
        if (!VoxelsColorDic.ContainsKey(vox.I))
            VoxelsColorDic[vox.I] = new List<Voxel>();
        VoxelsColorDic[vox.I].Add(vox);
    }

    /// <summary>
    /// 生成颜色集 按颜色角度划分层级，最后整合
    /// </summary>
    private void SetColorDummies()
    {
        // Only creates dummies beyond the ones that already exist, so transforms are reused across
        // models. Each dummy is named after its group position.
        Transform tran;
        for (int i = VoxelsColorDummies.Count; i < ColorNumIndex.Length; i++)
        {
            tran = new GameObject("" + i).transform;
            tran.SetParent(_parent.transform);
            tran.localPosition = Vector3.zero;
            tran.localScale = Vector3.one;
            tran.localRotation = Quaternion.identity;
            VoxelsColorDummies.Add(tran);
        }

        List<Voxel> vs;
        // Dummy i holds group ColorNumIndex[i]. Dummies left over from a model with more colours
        // stay inactive, because Init deactivated them all.
        for (int i = 0; i < ColorNumIndex.Length; i++)
        {
            vs = VoxelsColorDic[ColorNumIndex[i]];
            tran = VoxelsColorDummies[i];
            tran.gameObject.SetActive(true);
            for (int j = 0; j < vs.Count; j++)
            {
                vs[j].SetParentWithLocalPos(tran);
            }
        }
    }

    /// <summary>
    /// 激活颜色集组 影响颜色层级关系
    /// </summary>
    /// <param name="state">是否激活</param>
    private void ActiveColorDummies(bool state = false)
    {
        // Only toggles objects whose state differs, to avoid redundant SetActive calls.
        for (int i = 0; i < VoxelsColorDummies.Count; i++)
        {
            if (VoxelsColorDummies[i].gameObject.activeSelf != state)
                VoxelsColorDummies[i].gameObject.SetActive(state);
        }
    }

    /// <summary>
    /// Appends at most one material per call, so callers pass consecutive indexes starting from 0.
    /// Existing entries are returned as they are and not reset.
    /// </summary>
    private VoxelMaterial GetVoxelMaterial(int index)
    {
        Material mat = Resources.Load<Material>("vox/DefaultMat");
        Material pmat = Resources.Load<Material>("vox/PaintedMat");
        if (index >= voxelMates.Count)
        {
            voxelMates.Add(new VoxelMaterial(mat, pmat));
        }
        return voxelMates[index];
    }
    /// <summary>
    /// 初始化体素材质参数
    /// 
    /// </summary>
    /// <param name="data">体素数据</param>
    public void GetVoxelMaterial(byte[] data)
    {
        // i is advanced by each VoxelMaterial.SetData through ref, so every material consumes its
        // own stretch of bytes. j counts materials until the colour data is used up.
        VoxelMaterial VM;
        for (int i = 0, j = 0; i < data.Length; j++)
        {
            VM = GetVoxelMaterial(j);//获取材质体素材质
            VM.SetData(data, ref i);//写入数据
        }
        data = null;//清空
    }

    /// <summary>
    /// Applied to the mesh of every newly cloned cube in GenerateVoxel. Pooled voxels keep the uv
    /// they already had.
    /// </summary>
    private static readonly Vector2[] uv =
    {
        new Vector2(0f,0f),
        new Vector2(1f,0f),
        new Vector2(0f,1f),
        new Vector2(1f,1f),
        new Vector2(1f,0f),
        new Vector2(0f,0f),
        new Vector2(1f,0f),
        new Vector2(0f,0f),
        new Vector2(1f,1f),
        new Vector2(0f,1f),
        new Vector2(1f,1f),
        new Vector2(0f,1f),
        new Vector2(0f,0f),
        new Vector2(0f,1f),
        new Vector2(1f,1f),
        new Vector2(1f,0f),
        new Vector2(0f,0f),
        new Vector2(0f,1f),
        new Vector2(1f,1f),
        new Vector2(1f,0f),
        new Vector2(0f,0f),
        new Vector2(0f,1f),
        new Vector2(1f,1f),
        new Vector2(1f,0f)
    };
    #endregion

    #region Voxel Paint
    /// <summary>
    /// 设置ShaderMat 材质
    /// </summary>
    private void MapShaderMate()
    {
        //获取色差材质
        GetVoxelMaterial(_colorData);

        // Group positions follow the enumeration order of VoxelsColorDic. For example, keys
        // enumerated as 7 then 2 give ColorNumIndex [7,2], so voxels of colour 7 get render number
        // 0.
        ColorNumIndex = new int[VoxelsColorDic.Keys.Count];
        List<Voxel> voxels;
        VoxelMaterial mate;
        int j = 0;
        foreach (int colorNum in VoxelsColorDic.Keys)
        {
            //i是索引位置， j是颜色
            ColorNumIndex[j] = colorNum;
            //如果颜色相同，就划分到一个分组里，按分组方式
            voxels = VoxelsColorDic[colorNum];
            mate = FindVoxelMaterial(colorNum);
            mate.SetNum(j);

            for (int i = 0; i < voxels.Count; i++)
            {
                voxels[i].SetRenderNum(j, mate);
            }
            j += 1;
        }
    }

    /// <summary>
    /// 选择对应材质
    /// </summary>
    /// <param name="colorIndex"></param>
    /// <returns></returns>
    private VoxelMaterial FindVoxelMaterial(int colorIndex)
    {
        // Linear match on ColorIndex. Returns null when no loaded material carries that colour
        // number.
        for (int i = 0; i < voxelMates.Count; i++)
        {
            if (voxelMates[i].ColorIndex == colorIndex)
                return voxelMates[i];
        }
        return null;
    }

    /// <summary>
    /// 进行色素涂色
    /// </summary>
    /// <param name="vox">触碰到的色素</param>
    /// <returns></returns>
    public bool Paint(Voxel vox)
    {
        // Both branches return true only if something was painted. The caller receives false when
        // the tap was rejected or when the ad path was taken.
        bool result = false;
        // In batch mode, one tap fills the whole connected region of the same colour. Otherwise
        // the tapped voxel must match the colour currently selected in the UI.
        if (RoomUI.BatchPaintFlag)
        {
            if (UserDataMgr.Instance.Batch)
            {
                int cNum = vox.ColorNum;                                 // 体素颜色下标
                Queue<Voxel> voxels = GetNearVoxel(vox);                // 体素邻近集
                // For regions of more than 10 voxels, only every delta-th voxel gets the true
                // flag. num is incremented before the modulo, so with delta 2 voxels 1, 3, 5… pass
                // true, and with delta 3 voxels 1, 4, 7… pass true.
                bool select = voxels.Count > 10;                        // 是否缓慢生长
                result = voxels.Count > 0;                              // 是否可涂色
                int delta = voxels.Count > 60 ? 3 : 2;                  // 生长间隔
                int num = 0;
                while (voxels.Count > 0)                                //生长全部出队 一一判断可否
                {
                    Voxel _vox = voxels.Dequeue();
                    // Each successful voxel is stamped with the current PaintQueue count as its
                    // order, so replay shows the batch in the sequence it was filled.
                    if (_vox.SetTouch(PaintQueue.Count, select ? ((num += 1) % delta == 1) : true))
                    {
                        PaintQueue.Add(_vox);
                    }
                }
                //可涂色则消减进度条
                if (result) SceneRoot.Instance.RoomUI.MinusBatchCount();
                //当此类包裹颜色可以涂满 颜色格式变对勾
                if (CheckPaintFull(cNum))
                    SceneRoot.Instance.RoomUI.FullPaint(cNum, true, false);
            }
            else if (AdQuest)
            {
                // AdQuest makes this a one-shot request. Init sets it back to true for the next
                // model.
                AdQuest = false;
                UnityAPI.IncentiveADRequest();
            }
        }
        else
        {
            // 设置第一个还没有涂色的体素
            int curPaintIndex = SceneRoot.Instance.RoomUI.PaintNum;
            // A negative PaintNum means no colour group is selected, so the tap is ignored and
            // false is returned.
            if (curPaintIndex >= 0)
            {
                // A rejected touch makes the voxel flash and rotate instead. FullPaint is only
                // sent once the selected group has no unpainted voxel left.
                result = vox.SetTouch(curPaintIndex, PaintQueue.Count, true);
                if (result)
                {
                    PaintQueue.Add(vox);
                    if (CheckPaintFull(curPaintIndex))   // 当此种颜色可以涂满
                        SceneRoot.Instance.RoomUI.FullPaint(-1, true, true);
                }
                else
                {
                    vox.SetDeltaRotate(true);           // 不符合 高亮闪烁并旋转
                }
            }
        }
        return result;
    }

    /// <summary>
    /// 一键完成，直接完成
    /// </summary>
    public void PaintAll()
    {
        Voxel vox;
        // Voxels already in PaintQueue are skipped. Contains is a linear search, so each check
        // scans the whole queue.
        for (int i = 0; i < AllVoxels.Count - 1; i++)
        {
            vox = AllVoxels[i];
            if (!PaintQueue.Contains(vox))
            {
                vox.SetTouch(PaintQueue.Count, false);
                PaintQueue.Add(vox);
            }
        }
    }

    /// <summary>
    /// Resets every voxel and empties the paint order, which leaves PaintedState at None.
    /// </summary>
    public void PaintNone()
    {
        for (int i = 0; i < AllVoxels.Count; i++)
        {
            AllVoxels[i].SetDefault();
        }

        PaintQueue.Clear();
    }


    /// <summary>
    /// 获得子集编码
    /// </summary>
    public int GetColorNumIndex(int paintNum)
    { return ColorNumIndex[paintNum]; }

    /// <summary>
    /// 获得同色数集
    /// </summary>
    public List<Voxel> GetSameColorVoxelList(int paintNum)
    { return VoxelsColorDic[ColorNumIndex[paintNum]]; }

    /// <summary>
    /// 寻找涂色的第一个包裹配色
    /// </summary>
    /// <param name="paintNum"> 包裹子集（下标）</param>
    public Voxel SearchVoxel(int paintNum)
    {
        // Returns the first unpainted voxel of the group in list order, or null when the group is
        // fully painted.
        List<Voxel> voxels = GetSameColorVoxelList(paintNum);
        Voxel vox = null;
        for (int i = 0; i < voxels.Count; i++)
        {
            if (!voxels[i].Painted)
            {
                vox = voxels[i];
                break;
            }
        }
        return vox;
    }

    /// <summary>
    /// 让当前包裹颜色集全体偏移位置
    /// </summary>
    /// <param name="num">数集</param>
    public void BatSelect(int num)
    {
        // The selection is stored even when num is negative. In that case nothing is highlighted,
        // and BatClear later does nothing.
        lastSelect = num;
        if (lastSelect >= 0)
        {
            List<Voxel> voxels = GetSameColorVoxelList(lastSelect);
            for (int i = 0; i < voxels.Count; i++)
                voxels[i].Select(true);
        }
    }

    /// <summary>
    /// 清除当前集并复位
    /// </summary>
    public void BatClear()
    {
        // Deselects the group recorded by the last BatSelect. lastSelect itself is left unchanged.
        if (lastSelect >= 0)
        {
            List<Voxel> voxels = GetSameColorVoxelList(lastSelect);
            for (int i = 0; i < voxels.Count; i++)
                voxels[i].Select(false);
        }
    }

    /// <summary>
    /// 检查当前颜色的体素集是否填满
    /// </summary>
    /// <param name="paintNum">体素集下标</param>
    /// <returns></returns>
    public bool CheckPaintFull(int paintNum)
    {
        // paintNum is a group position, not a colour number. An empty group counts as full.
        List<Voxel> voxels = GetSameColorVoxelList(paintNum);
        for (int i = 0; i < voxels.Count; i++)
        {
            if (!voxels[i].Painted)
                return false;
        }
        return true;
    }

    /// <summary>
    /// 全体检查是否完成
    /// </summary>
    public void CheckAllPaintFull()
    {
        // Sends a full or not-full state for every group, so the UI ticks can be rebuilt after a
        // load.
        for (int i = 0; i < ColorNumIndex.Length; i++)
        {
            SceneRoot.Instance.RoomUI.FullPaint(i, CheckPaintFull(i), false);
        }
    }

    /// <summary>
    /// 检查是否完成  是半开启还是全开启
    /// </summary>
    public void CheckValidPaint()
    {
        // Passes None, Valid or Complete, derived from the PaintQueue count, to the confirm
        // button.
        SceneRoot.Instance.RoomUI.SetConfirmBtn(PaintedState);
    }

    /// <summary>
    /// 伪造的作品依赖项 上传
    /// </summary>
    public void PretendPaintedComplete()
    {
        // Reports completion when the painted count is within 10 of the total. For example, with
        // 500 voxels, 490 painted is enough.
        if (PaintQueue.Count + 10 >= VoxCount)
            UnityAPI.CompleteModelCall();
    }

    /// <summary>
    /// 检查是否完成
    /// </summary>
    public bool CheckPaintComplete()
    {
        // Checks each voxel's own Painted flag, unlike PaintComplete, which only compares counts.
        for (int i = 0; i < AllVoxels.Count; i++)
        {
            if (!AllVoxels[i].Painted)
                return false;
        }
        return true;
    }

    /*Get------*/
    public PaintState PaintedState { get { return PaintQueue.Count == VoxCount ? PaintState.Complete : PaintQueue.Count > 0 ? PaintState.Valid : PaintState.None; } }
    /// <summary>
    /// PaintedState is Complete when the queue count equals VoxCount, Valid when any voxel is
    /// queued, and None otherwise.
    /// </summary>
    public bool PaintValid { get { return PaintQueue.Count > 0; } }
    public bool PaintComplete { get { return PaintQueue.Count == VoxCount; } }

    /// <summary>
    /// voxQueue collects every same-colour voxel reached from vox. Their Contain marks are cleared
    /// afterwards so the next search starts clean, and only unpainted voxels are returned.
    /// </summary>
    public Queue<Voxel> GetNearVoxel(Voxel vox)
    {
        Queue<Voxel> voxQueue = new Queue<Voxel>();
        Queue<Voxel> que = new Queue<Voxel>();
        voxQueue.Enqueue(vox);
        que.Enqueue(vox);
        FindNearVoxelRecursive(voxQueue, que);
        Queue<Voxel> result = new Queue<Voxel>();
        while (voxQueue.Count > 0)
        {
            Voxel _vox = voxQueue.Dequeue();
            _vox.Contain = false;
            if (!_vox.Painted)
                result.Enqueue(_vox);
        }
        return result;
    }

    /// <summary>
    /// Breadth-first search over position keys. The while loop keeps draining que, including voxels
    /// enqueued during the loop, so the whole connected region is covered in one pass.
    /// </summary>
    private void FindNearVoxelRecursive(Queue<Voxel> queue, Queue<Voxel> que)
    {
        if (que.Count <= 0) return;
        while (que.Count > 0)
        {
            //获得第一个存入queue的邻近体素
            Voxel vox = que.Dequeue();
            // RoundVoxel yields neighbour position keys. Keys with no voxel in VoxelPosDic, such
            // as those outside the model, are skipped.
            string[] rounds = vox.RoundVoxel;
            Voxel rVox;
            //queue头位置有体素，周围的体素先判断颜色，再存入queue， que，这时que比queue多一个，que是旧集，queue是新集

            for (int i = 0; i < rounds.Length; i++)
            {
                if (VoxelPosDic.ContainsKey(rounds[i]))
                {
                    rVox = VoxelPosDic[rounds[i]];
                    //如果颜色相同，周围体素不包含queue头位置，还在回环中
                    if (rVox.ColorNum == vox.ColorNum && (!rVox.Contain))
                    {
                        rVox.Contain = true;
                        queue.Enqueue(rVox);  //这样才不会有重复相交的体素  
                        que.Enqueue(rVox);
                    }
                }
            }
        }
        // que is empty by the time this runs, so the call returns at its first check.
        FindNearVoxelRecursive(queue, que);
    }

    #endregion

    #region Effect
    /// <summary>
    /// 更改stroke厚度，挤压时会更厚
    /// </summary>
    public void UpdateMaskWeight()
    {
        // A scale of 1 or less gives 0, a scale of 1.2 gives 0.6, and any scale from about 1.333
        // up is clamped to 1. The same weight is sent to every material.
        float weight = Mathf.Clamp01((transform.localScale.x - 1) * 3);
        for (int i = 0; i < voxelMates.Count; i++)
        {
            voxelMates[i].SetMaskWeight(weight);
        }
    }

    /// <summary>
    /// 设置模型隐藏
    /// </summary>
    /// <param name="state">状态</param>
    public void SetVoxelActive(bool state)
    {
        // Toggles every voxel, painted or not.
        for (int i = 0; i < AllVoxels.Count; i++)
        {
            AllVoxels[i].SetActive(state);
        }
    }
    /// <summary>
    /// 设置体素涂色部分显隐
    /// </summary>
    /// <param name="state"></param>
    public void SetPaintedActive(bool state)
    {
        // Only voxels in PaintQueue are affected, which is what the picture review relies on after
        // hiding everything.
        for (int i = 0; i < PaintQueue.Count; i++)
        {
            PaintQueue[i].SetActive(state);
        }
    }

    /// <summary>
    /// 涂色是否开启回顾
    /// </summary>
    private bool _preview = false;

    /// <summary>
    /// 自转积数
    /// </summary>
    private int frame = 0;
    /// <summary>
    /// 涂色过程分段数
    /// </summary>
    private int delta = 4;
    /// <summary>
    ///分段数上线 1.1的涂色过程回顾
    /// </summary>
    private int line;
    /// <summary>
    /// 当涂色体素最后 规避delta整除问题
    /// </summary>
    private int trail = 10;
    /// <summary>
    /// 分段取余
    /// </summary>
    private int mod = 0;
    /// <summary>
    /// 进度条进度
    /// </summary>
    private float progress = 0;
    /// <summary>
    /// 进度条delta越大越快
    /// </summary>
    private float barDelta = 0;

    /// <summary>
    /// 初始化激活回顾参数
    /// </summary>
    private void InitActive()
    {
        // Splits the paint order into frames of delta voxels. With 3000 voxels, delta = 3000/300 =
        // 10, line = 300 and mod = 0. With 1000 voxels, delta = ceil(2.5) = 3, line = 333 and mod
        // = 1.
        frame = 0;
        progress = 0;
        delta = PaintQueue.Count > 1000 ? PaintQueue.Count / 300 : Mathf.CeilToInt(PaintQueue.Count / 400f);
        // Guards against a delta of 0, which would divide by zero in the next lines.
        delta = delta == 0 ? 1 : delta;
        line = PaintQueue.Count / delta;
        // Adds 10 idle frames after the last voxel so the finished model stays on screen briefly
        // before the rotation stops.
        trail = line + 10;
        mod = PaintQueue.Count % delta;
        // Each frame adds delta/count to the bar. For 1000 voxels with delta 3, that is 0.003 per
        // frame.
        barDelta = PaintQueue.Count > 0 ? delta / (float)PaintQueue.Count : 1;
    }

    /// <summary>
    /// 数组激活
    /// </summary>
    private void UpdateActive()
    {
        // Advances the replay one step per frame. When Active reports the end, the preview flag is
        // cleared and auto-rotation is stopped. The progress bar still advances on that final
        // frame.
        if (_preview)
        {
            if (!Active(ref frame))
            {
                _preview = false;
                // 在查看完成后停止自转
                operateCOM.StopRotateCall();
            }
            // 进度条激活
            ShowProgress();
        }
    }
    /// <summary>
    /// 进度条播放进度 读取 分段数 加法
    /// </summary>
    private void ShowProgress()
    {
        // progress is not clamped. It keeps growing by barDelta for every frame the replay runs,
        // including the idle trail frames.
        if (IsProgress)
        {
            progress += barDelta;
            SceneRoot.Instance.RoomUI.SetAnimProgress(progress);
        }
    }

    /// <summary>
    /// 激活逐个体素 读取 分段数 调用ActiveColorDummies
    /// 一共三步分析，而且会在有分段余的地方加租
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    private bool Active(ref int index)
    {

        // Frames before line reveal delta voxels each. The frame equal to line reveals the mod
        // leftovers. For 1000 voxels, frames 0–332 show 999 voxels, frame 333 shows the last one,
        // and frames 334–343 are idle.
        if (index < line)
        {
            for (int i = 0; i < delta; i++)
            {
                PaintQueue[index * delta + i].SetActive(true);
            }
        }
        else if (index == line)
        {
            for (int i = 0; i < mod; i++)
            {
                PaintQueue[index * delta + i].SetActive(true);
            }
        }
        // Returns false on the call that pushes index past trail, which is frame 343 in the
        // 1000-voxel example.
        return (index += 1) <= trail;
    }


    /// <summary>
    /// 开始回顾过程
    /// </summary>
    /// <param name="rt"> 回顾方式 </param>
    public void StartReview(ReviewType rt)
    {
        // The picture review shows only the painted voxels at once. The animated review hides
        // everything and lets Active reveal voxels in paint order.
        if (rt == ReviewType.Picture)
        {
            SetVoxelActive(false);
            SetPaintedActive(true);
        }
        else
        {
            // With an empty PaintQueue, nothing starts and the bar stays off.
            IsProgress = PaintQueue.Count > 50;
            if (PaintQueue.Count > 0)
            {
                _preview = true;
                InitActive();
                SetVoxelActive(false);
            }
        }
    }

    /// <summary>
    /// Shows every voxel again, including unpainted ones, whether or not the replay had finished.
    /// </summary>
    public void StopReview()
    {
        _preview = false;
        SetVoxelActive(true);
    }
    #endregion

    #region Recycle
    /// <summary>
    /// 回收体素
    /// </summary>
    private void RecycleVoxel()
    {
        // Each voxel is parked under the hidden PoolDummy and queued for reuse. Its group entries
        // are removed later, when Init clears the dictionaries.
        Voxel vox;
        for (int i = 0; i < AllVoxels.Count; i++)
        {
            vox = AllVoxels[i];
            vox.SetParent(PoolDummy, Vector3.zero);
            vox.gameObject.SetActive(false);
            VoxelsPool.Enqueue(vox);
        }
        AllVoxels.Clear();
    }

    /// <summary>
    /// CreateModel only appends to these collections, so Init is what empties them between models.
    /// Material entries are cleared, so GetVoxelMaterial rebuilds them from the next colour data.
    /// </summary>
    public void Init()
    {
        transform.localEulerAngles = Vector3.zero;
        lastSelect = -1;
        _preview = false;
        PaintQueue.Clear();
        VoxelPosDic.Clear();
        voxelMates.Clear();
        VoxelsColorDic.Clear();
        ActiveColorDummies(false);
        // Recycles after the dummies are deactivated. The voxels then move under PoolDummy before
        // a full GC.Collect runs.
        RecycleVoxel();
        AdQuest = true;
        //回收内存
        GC.Collect();
    }
    #endregion
    /// <summary>
    /// Allows one incentive ad request per model when batch painting is not available. Paint sets
    /// it to false and Init restores it.
    /// </summary>
    public bool AdQuest = true;
}
