/*
 * Holds one shared copy of player progress: a first-game flag and a count of remaining batch
 * paints, which Batch allows while the count is positive or VIP is set. Init loads both from
 * PlayerPrefs, and Minus and Add write them back at once through SavePlayerData. SaveData and
 * ReadData keep the same two values in a 128-byte file instead. Per-model background colours sit
 * in PlayerPrefs under the model name.
 */
using System;
using System.IO;
using UnityEngine;

public class UserDataMgr {
    private static UserDataMgr _instance = null;
    public bool VIP;
    private int firstGame = 1;
    private readonly string firstGameKey = "FirstGame";
    private int _batPaintCount = 5;
    private readonly string paintCountKey = "BatPaintCount";

    private readonly int FileLength = 128;
    private readonly byte step = 8;

	private UserDataMgr () {

    }

    /// <summary>
    /// Created lazily on first access; the constructor is private, so this property is the only way
    /// to get one.
    /// </summary>
    public static UserDataMgr Instance {
        get {
            if (_instance == null) {
                _instance = new UserDataMgr ();
            }
            return _instance;
        }
    }

    public bool FirstGame {
        get {
            return firstGame > 0;
        }
        set {
            firstGame = value ? 1 : 0;
        }
    }

    public int BatPaintCount {
        get {
            return _batPaintCount;
        }
    }

    public bool Batch {
        get {
            return VIP || _batPaintCount > 0;
        }
    }

    public void Init () {
        ReadPlayerData ();
    }

    public void Minus () {
        // Clamps at zero, so calling this with a count of 0 leaves 0, not -1.
        _batPaintCount = (_batPaintCount -= 1) > 0 ? _batPaintCount : 0;
        SavePlayerData ();
    }

    public void Add (int count) {
        _batPaintCount += count;
        // A negative count is floored at 0, so Add(-10) on 3 gives 0.
        _batPaintCount = _batPaintCount < 0 ? 0 : _batPaintCount;
        SavePlayerData ();
    }

    public void Add (string str) {
        int t = 0;
        // A string that is not an integer is ignored, and nothing is saved.
        if (Int32.TryParse (str, out t)) {
            Add (t);
        }
    }

    void ReadPlayerData () {
        if (PlayerPrefs.HasKey (firstGameKey)) {
            firstGame = PlayerPrefs.GetInt (firstGameKey, firstGame);
        }
        if (PlayerPrefs.HasKey (paintCountKey)) {
            _batPaintCount = PlayerPrefs.GetInt (paintCountKey, _batPaintCount);
        }
    }

    void ReadData (string path) {
        if (File.Exists (path)) {
            byte[] fileBuffer = File.ReadAllBytes (path);
            // A file of any other length resets the count to 0, while a missing file changes
            // nothing.
            if (fileBuffer.Length == FileLength) {
                firstGame = fileBuffer[0];
                byte[] buffer = new byte[4];
                // The offset doubles from step, giving 8, 16, 32 and 64, the places where GetData
                // writes the count's four bytes.
                for (int i = 0, j = step; i < buffer.Length; ++i) {
                    buffer[i] = fileBuffer[j];
                    j += j;
                }

                _batPaintCount = BitConverter.ToInt32 (buffer, 0);
            } else {
                _batPaintCount = 0;
            }
        }
    }

    byte[] GetData () {
        byte[] buffer = BitConverter.GetBytes (BatPaintCount);
        int index = 0;
        byte[] bytes = new byte[FileLength];
        // i takes 8, 16, 32 and 64, each a multiple of step, so those places get the count's bytes
        // in order.
        for (int i = step; i < bytes.Length; i += i) {
            if (i % step == 0) {
                bytes[i] = buffer[index++];
            } else {
                bytes[i] = (byte) UnityEngine.Random.Range (0, 129);
            }
        }
        bytes[0] = (byte) firstGame;
        return bytes;
    }

    public void SaveData (string path) {
        try {
            File.WriteAllBytes (path, GetData ());
        } catch (Exception e) {
            Debug.Log(e.Message);
        }
    }
    public void SaveFirstState () {
        // Unlike SavePlayerData, this does not call PlayerPrefs.Save.
        PlayerPrefs.SetInt (firstGameKey, firstGame);
    }

    public void SavePlayerData () {
        PlayerPrefs.SetInt (firstGameKey, firstGame);
        PlayerPrefs.SetInt (paintCountKey, _batPaintCount);
        PlayerPrefs.Save ();
    }

    public void SetBGColor (string modelname, int value) {
        // Model names share keys with firstGameKey and paintCountKey, so a model with either name
        // would overwrite that value.
        PlayerPrefs.SetInt (modelname, value);
        PlayerPrefs.Save ();
    }

    public int GetBGColor (string modelname) {
        return PlayerPrefs.HasKey (modelname) ? PlayerPrefs.GetInt (modelname) : 0;
    }
}
