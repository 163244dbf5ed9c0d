/*
 * Base for objects that wrap a scene Transform. When built from a GameObject or Transform, it runs
 * GetComponent and then AddEvent at once. When built from an asset bundle path, it has
 * LoadAssetsMgr load the bundle; the callback instantiates the prefab and then runs the same two
 * steps. Subclasses override GetComponent to look up their parts and AddEvent to hook handlers to
 * them, which relies on GetComponent having run first.
 */
using UnityEngine;

public class OBJBase
{
    public Transform transform;
    protected string _ABPath = string.Empty;
    protected string _AssetPath = string.Empty;

    public OBJBase() { }

    public OBJBase(GameObject obj)
    {
        transform = obj.transform;
        OBJFunc();
    }

    public OBJBase(Transform tran)
    {
        transform = tran;
        OBJFunc();
    }

    public OBJBase(string abPath, string assetPath = null, bool stream = false)
    {
        _ABPath = abPath;
        _AssetPath = assetPath;
        LoadAsset(_ABPath, stream);
    }

    /// <summary>
    /// Setting gameObject replaces transform; reading it gives null while no transform is set, such
    /// as before an asset load completes.
    /// </summary>
    public GameObject gameObject
    {
        get { return transform != null ? transform.gameObject : null; }
        set { transform = value.transform; }
    }

    protected void OBJFunc()
    {
        GetComponent();
        AddEvent();
    }

    protected virtual void GetComponent() { }

    protected virtual void AddEvent() { }

    protected void LoadAsset(string path, bool stream = false)
    {
        if (!string.IsNullOrEmpty(path))
        {
            // stream chooses LoadStream over LoadFromStreamAssets; both report back through
            // LoadAssetCall.
            if (stream)
                LoadAssetsMgr.Instance.LoadStream(path, LoadAssetCall);
            else
                LoadAssetsMgr.Instance.LoadFromStreamAssets(path, LoadAssetCall);
        }
        else
        {
            Debug.LogError("loading " + GetType() + "failed");
        }
    }

    protected virtual void LoadAssetCall(Assets asset)
    {
        GetPrefabs(asset);
        OBJFunc();
    }

    protected virtual void GetPrefabs(Assets asset)
    {
        // An empty or null asset path falls back to the bundle's file name. For example,
        // "ui/palette" looks up "palette.prefab".
        if (string.IsNullOrEmpty(_AssetPath))
            _AssetPath = System.IO.Path.GetFileName(_ABPath);

        if (!string.IsNullOrEmpty(_AssetPath))
        {
            gameObject = GameObject.Instantiate(asset.Asset.LoadAsset<GameObject>(_AssetPath + ".prefab"));
        }
    }

    public void SetActive(bool active)
    {
        // Calls SetActive only when the state actually changes.
        if (gameObject != null && gameObject.activeSelf != active)
            gameObject.SetActive(active);
    }
}
