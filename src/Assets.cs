/*
 * Loads one resource, either as an AssetBundle through a coroutine or as a plain file read at
 * once. It records the outcome in State and Valid, then runs the queued callbacks. Callbacks added
 * with AddEventCall before loading ends are each run once by Finish, in the order they were added.
 * Ones added later stay queued until Finish runs again. LoadBytes then reads bytes from the bundle
 * by name or returns the file's contents, and UnLoadAsset drops both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 资源包 (AssetBundle 或普通文件)
/// </summary>
public class Assets
{
    /// <summary>
    /// 0 加载中, 1 成功, 2 失败
    /// </summary>
    public int State { get; private set; }
    public bool Valid { get; private set; }
    public string Path { get; private set; }
    /// <summary>
    /// 常驻
    /// </summary>
    public bool Resident { get; private set; }
    public AssetBundle Asset { get; private set; }

    private byte[] _bytes;
    private Queue<Action<Assets>> _calls = new Queue<Action<Assets>>();

    public Assets(string path, bool resident)
    {
        Path = path;
        Resident = resident;
    }

    /// <summary>
    /// 加载结束时回调 (每个一次)
    /// </summary>
    public void AddEventCall(Action<Assets> call)
    {
        if (call != null)
            _calls.Enqueue(call);
    }

    /// <summary>
    /// 协程加载 AssetBundle
    /// </summary>
    public void Start(MonoBehaviour mono)
    {
        mono.StartCoroutine(LoadBundle());
    }

    private IEnumerator LoadBundle()
    {
        // The yield defers the load to a later frame, so StartCoroutine returns first and a
        // callback added right after Start(mono) is still queued in time.
        yield return null;
        try
        {
            Asset = AssetBundle.LoadFromFile(Path);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
            Asset = null;
        }
        Finish(Asset != null);
    }

    /// <summary>
    /// 同步读取普通文件
    /// </summary>
    public void Start()
    {
        try
        {
            _bytes = File.ReadAllBytes(Path);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
            _bytes = null;
        }
        Finish(_bytes != null);
    }

    private void Finish(bool valid)
    {
        Valid = valid;
        // State and Valid are set before the callbacks run, so each callback sees the outcome: 1
        // on success, 2 on failure.
        State = valid ? 1 : 2;
        while (_calls.Count > 0)
            _calls.Dequeue()(this);
    }

    /// <summary>
    /// 读取字节: 资源包按名字, 普通文件直接返回内容
    /// </summary>
    public byte[] LoadBytes(string name)
    {
        // Without a bundle the name is ignored and the plain-file bytes are returned; these are
        // null after a failed read or after UnLoadAsset.
        if (Asset == null)
            return _bytes;
        TextAsset text = Asset.LoadAsset<TextAsset>(name);
        return text != null ? text.bytes : null;
    }

    public void UnLoadAsset(bool unloadAll)
    {
        if (Asset != null)
        {
            Asset.Unload(unloadAll);
            Asset = null;
        }
        _bytes = null;
    }
}
