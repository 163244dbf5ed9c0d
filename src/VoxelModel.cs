/*
 * Loads a voxel model file and builds its scene objects. Painting, selection, review and save
 * actions are forwarded to its VoxelModelCOM and VoxelOperateCOM components. A load runs
 * NewVoxelModel, then LoadVoxModelData or LoadModelData, and the asset loader then calls
 * LoadDataCall, which builds or reuses the Model/Operat/Dummy hierarchy, reads the model's center
 * and creates the voxels. CreateModelEvent retries a failed load; after repeated failures it shows
 * a confirm window, whose callback deletes the saved files and returns to the menu.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using LightBlock;

/// <summary>
/// Voxel 模型对象
/// </summary>
public class VoxelModel
{
    /// <summary>
    /// When true, every load attempt ends with a CREATEMODEL event carrying its result, including
    /// attempts that will be retried.
    /// </summary>
    private bool IsPreview = false;
    private int _modelId;
    private int _archId;

    /// <summary>
    /// Counts the load attempts for the current model; each NewVoxelModel call and each successful
    /// load reset it.
    /// </summary>
    private int loadCount = 0;

    private GameObject model;
    private GameObject operat;
    private GameObject dummy;

    /// <summary>
    /// 色块
    /// </summary>
    private GameObject _cube;

    /// <summary>
    /// 模型的父对象
    /// </summary>
    private Transform _parent;
    private VoxelOperateCOM OperatCOM;
    private VoxelModelCOM ModelCOM;

    private string _modelName = string.Empty;
    private string _path = string.Empty;
    /// <summary>
    /// 内置的MapId范围
    /// </summary>
    private int mIdBound = 50000;

    /// <summary>
    /// 创建模型
    /// </summary>
    /// <param name="parent">父对象</param>
    public VoxelModel(Transform parent)
    {
        _cube = Resources.Load<GameObject>("vox/Cube");
        _parent = parent;
    }

    /// <summary>
    /// 虚拟点位置
    /// </summary>
    public Vector3 DummyPos
    {
        // Valid only after the first LoadDataCall has created Dummy; before that, dummy is null.
        get { return dummy.transform.position; }
    }

    /// <summary>
    /// 创建模型
    /// </summary>
    /// <param name="path">模型文件路径</param>
    public void NewVoxelModel(string path)
    {
        // A retry reads the same file again; no map id belongs to it, so none is left from an
        // earlier model.
        loadCount = 0;
        IsPreview = true;
        _modelId = _archId = 0;
        _path = path;
        _modelName = System.IO.Path.GetFileNameWithoutExtension(path);
        LoadAssetsMgr.Instance.LoadStream(path, LoadDataCall, false);
    }

    /// <summary>
    /// 创建模型
    /// </summary>
    public void NewVoxelModel(int modelId, int archieveId, bool preview)
    {
        loadCount = 0;
        IsPreview = preview;
        _modelId = modelId;
        _archId = archieveId;
        _modelName = PathUtils.ToModelName(_modelId, _archId, true);
        // Saved progress is looked for first: map 7, archive 3 gives UserSaved/model_7_3.bytes.
        _path = PathUtils.ToUserModelBackPath(true) + _modelName;
        LoadVoxModelData();
    }

    /// <summary>
    /// 加载模型文件
    /// </summary>
    private void LoadVoxModelData()
    {
        // The attempt is counted before loading, so the id-based path tries 4 times, with the
        // counter going from 1 to 4, before the failure window appears.
        loadCount++;
        if (File.Exists(_path))
        {
            LoadAssetsMgr.Instance.LoadStream(_path, LoadDataCall, false);
        }
        else
        {
            // No saved file exists, so the base model for the map id is loaded instead.
            LoadModelData();
        }
    }

    private void LoadModelData()
    {
        // Rewrites _modelName to the name without the archive id, because LoadDataCall uses it as
        // the key to find the bytes in the loaded assets.
        _modelName = PathUtils.ToModelName(_modelId, 0, true);
        // Ids up to and including mIdBound (50000) load from the streaming-assets model folder
        // through Load; larger ids are streamed from the UserMap folder.
        if (_modelId <= mIdBound)
        {
            string path = PathUtils.ToStreamAssetsPath(false);
            LoadAssetsMgr.Instance.Load(path, LoadDataCall);
        }
        else
        {
            string path = PathUtils.ToModelPath(true) + _modelName;
            LoadAssetsMgr.Instance.LoadStream(path, LoadDataCall, false);
        }
    }

    /// <summary>
    /// 加载回调
    /// </summary>
    private void LoadDataCall(Assets assets)
    {
        if (model == null)
        {
            model = new GameObject(_modelName);
            model.transform.SetParent(_parent);
            operat = new GameObject("Operat");
            // SetParent attaches Operat under the new model object and also stores that object as
            // _parent.
            SetParent(model.transform);
            dummy = new GameObject("Dummy");
            dummy.transform.SetParent(operat.transform);
            dummy.transform.localPosition = Vector3.zero;
            // The model component goes first so that the operate component finds it in Awake, before
            // a failed first load re-initialises both on its retry.
            ModelCOM = operat.AddComponent<VoxelModelCOM>();
            OperatCOM = operat.AddComponent<VoxelOperateCOM>();
        }
        else
        {
            // Later attempts reuse the objects: the model is shown again, renamed to the current
            // ids, and both components are initialised again.
            model.SetActive(true);
            model.name = PathUtils.ToModelName(_modelId, _archId, true);
            OperatCOM.Init();
            ModelCOM.Init();
        }

        bool createSuccess = false;
        string msg = "data loading failed!";
        if (assets.Valid)
        {
            byte[] data = assets.LoadBytes(_modelName);
            if (data != null)
            {
                GalvelioVoxelReader reader = new GalvelioVoxelReader(data);
                // The center is read before CreateModel: 12 bytes are skipped, a Vec3 goes into
                // VoxBase.CenterOffset and the camera is aimed, then the same reader is handed on.
                GetModelCenter(reader);
                createSuccess = ModelCOM.CreateModel(_cube, dummy, reader);
            }
        }
        CreateModelEvent(createSuccess, assets, msg);
    }

    private void CreateModelEvent(bool success, Assets assets, string msg)
    {
        // The loaded assets are released before any retry, whatever the result.
        LoadAssetsMgr.Instance.RemoveAssets(assets, false);
        if (!success)
        {
            // The path-based overload starts with loadCount at 0, so that path gets one more
            // attempt than the id-based one.
            if (loadCount > 3)
            {
                string label = MultiLanguage.Instance.GetLang("Data loading failed!");
                string confirm = MultiLanguage.Instance.GetLang("Confirm");
                ConfirmWin win = WindowMgr.Instance.GetAletWin<ConfirmWin>(WinType.Confirm);
                win.ShowMsg(label, WinCall, confirm)
                    .PlayPosition(new Vector3(0, 1500, 0), Vector3.zero, 0.5f);
                Unity.Common.DebugUtils.ReportError(msg);
            }
            else
            {
                // A retry goes back into LoadVoxModelData, which checks for the saved file again
                // before falling back to the base model.
                LoadVoxModelData();
            }
        }
        else
        {
            loadCount = 0;
        }

        if (IsPreview)
        {
            EventMgr.Instance.ThrowEvent(EventID.CREATEMODEL, success);
        }
    }

    private void WinCall(bool state, bool repeat)
    {
        // Whatever the window reports, the saved preview and model for these ids are deleted and
        // control goes back to the menu.
        DataUtils.DeletePreview(_modelId, _archId);
        DataUtils.DeleteMap(_modelId, _archId);
        UnityAPI.OnBackToMenu();
    }

    /// <summary>
    /// 切换父节点, VoxelMode 节点
    /// </summary>
    public void SetParent(Transform parent)
    {
        _parent = parent;
        if (operat != null && _parent != null)
        {
            operat.transform.SetParent(parent);
        }
    }

    /// <summary>
    /// 获取模型的中心
    /// </summary>
    private void GetModelCenter(GalvelioVoxelReader reader)
    {
        reader.SkipBytes(12);
        VoxBase.CenterOffset = reader.ReadVec3();
        SceneRoot.Instance.CameraMgr.SetCameraPos(VoxBase.CenterOffset, DummyPos);
    }

    ///设置默认位置
    public void SetModelDefault(bool anim = true)
    {
        if (OperatCOM != null)
        {
            OperatCOM.SetDefaultTrans(anim);
        }
    }

    /// <summary>
    /// 批量选中
    /// </summary>
    public void BatMatch(int num)
    {
        if (ModelCOM != null) ModelCOM.BatSelect(num);
    }

    /// <summary>
    /// 批量清除
    /// </summary>
    public void BatMatchClear()
    {
        if (ModelCOM != null) ModelCOM.BatClear();
    }

    /// <summary>
    /// 转换到指定位置
    /// </summary>
    public void Rotate2Voxel(int paintNum)
    {
        Voxel vox = ModelCOM.SearchVoxel(paintNum);
        if (vox != null)
        {
            OperatCOM.Peer2Voxel(vox);
        }
    }

    /// <summary>
    /// 全部染色
    /// </summary>
    /// <param name="state"></param>
    public void AllPaintOrClear(bool state)
    {
        if (state)
        {
            ModelCOM.PaintAll();
        }
        else
        {
            ModelCOM.PaintNone();
        }
        ModelCOM.CheckAllPaintFull();
    }

    /// <summary>
    /// 进入预览模式
    /// </summary>
    public void StartReview(ReviewType rt)
    {
        OperatCOM.StartReview(rt);
        ModelCOM.StartReview(rt);
    }

    /// <summary>
    /// 取消预览
    /// </summary>
    public void StopReview()
    {
        OperatCOM.StopReview();
        ModelCOM.StopReview();
        SceneRoot.Instance.PauseShot();
    }

    /// <summary>
    /// 销毁
    /// </summary>
    public void Destroy()
    {
        OperatCOM = null;
        ModelCOM = null;
        if (operat != null)
        {
            // Destroying Operat also destroys its components and the Dummy child, since Unity
            // destroys children with their parent; the model object itself stays.
            UnityEngine.Object.Destroy(operat);
            operat = null;
        }
    }

    /// <summary>
    /// 数据存储
    /// </summary>
    public void SaveToMenu()
    {
        // Always includes the archive id: map 7, archive 3 writes UserSaved/model_7_3.bytes, the
        // same file NewVoxelModel(7, 3, …) reads first.
        string path = PathUtils.ToUserModelBackPath(true) + PathUtils.CombineModelName(_modelId, _archId, true);
        byte[] head = new byte[] { 0, 0, 0, 1 };
        GalvelioVoxelWriter writer = new GalvelioVoxelWriter(path, 1048576);
        // WriteToFile runs only when serialising the model component succeeds; otherwise an error
        // report is sent instead.
        if (writer.Write(head, ModelCOM))
        {
            writer.WriteToFile();
        }
        else
        {
            Unity.Common.DebugUtils.ReportError("Data Write To File Failed...");
        }
    }

    public void HideToMenu()
    {
        // Hides the model so that the next load's LoadDataCall can reuse it.
        if (model != null) model.SetActive(false);
    }
}
