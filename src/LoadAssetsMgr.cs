/*
 * Caches asset loads by path in a lazily created singleton, so each path starts loading only once.
 * Later requests get their callback at once if the entry's State is above zero, or are queued on
 * the entry otherwise. Load passes a MonoBehaviour to Start, using the one from Init unless the
 * caller supplies one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoadAssetsMgr
{
    private LoadAssetsMgr()
    {
    }

    /// <summary>
    /// Paths given to LoadFromStreamAssets are appended to this, so "a.ab" becomes
    /// streamingAssetsPath + "/Android/a.ab".
    /// </summary>
    private static readonly string StreamAssetsPath = string.Concat(Application.streamingAssetsPath, "/Android/");

    static LoadAssetsMgr _instance = null;

    public static LoadAssetsMgr Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LoadAssetsMgr();
            }
            return _instance;
        }
    }

    private MonoBehaviour _mono;

    public void Init(MonoBehaviour mono)
    {
        _mono = mono;
    }

    /// <summary>
    /// Each entry is stored before loading starts, so a repeat request during loading joins the
    /// queue rather than starting a second load.
    /// </summary>
    private Dictionary<string, Assets> assetsDic = new Dictionary<string, Assets>();

    public void Load(string fullPath, Action<Assets> call, bool resident = false, MonoBehaviour mono = null)
    {
        Assets assets = null;

        if (assetsDic.ContainsKey(fullPath))
        {
            assets = assetsDic[fullPath];

            // State above zero counts as finished; otherwise the callback waits on the entry.
            if (assets.State > 0)
            {
                if (call != null)
                    call(assets);
            }
            else
            {
                assets.AddEventCall(call);
            }
        }
        else
        {
            assets = new Assets(fullPath, resident);
            assetsDic[fullPath] = assets;

            assets.AddEventCall(call);
            assets.Start(mono == null ? _mono : mono);
        }

    }

    public void LoadStream(string fullPath, Action<Assets> call, bool resident = false)
    {
        Assets assets = null;

        if (assetsDic.ContainsKey(fullPath))
        {
            assets = assetsDic[fullPath];

            if (assets.State > 0)
            {
                if (call != null)
                    call(assets);
            }
            else
            {
                assets.AddEventCall(call);
            }
        }
        else
        {
            assets = new Assets(fullPath, resident);
            assetsDic[fullPath] = assets;

            assets.AddEventCall(call);
            // Unlike Load, Start is called here with no MonoBehaviour.
            assets.Start();
        }
    }


    /// <summary>
    /// 从StreamAsset下获取AB包
    /// </summary>
    public void LoadFromStreamAssets(string path, Action<Assets> call, bool resident = false, MonoBehaviour mono = null)
    {
        Load(StreamAssetsPath + path, call, resident, mono);
    }

    /// <summary>
    /// The cache entry stays, so later loads of this path return this same object.
    /// </summary>
    public void UnloadAssets(Assets assets, bool unloadAll = false)
    {
        assets.UnLoadAsset(unloadAll);
    }

    public void RemoveAssets(Assets assets, bool unloadAll = false)
    {
        // Resident entries are neither removed nor unloaded here.
        if (!assets.Resident)
        {
            if (assetsDic.ContainsKey(assets.Path))
                assetsDic.Remove(assets.Path);
            else
                Debug.LogError("delete data failed，Path：" + assets.Path);

            assets.UnLoadAsset(unloadAll);
        }
    }
}
