/*
 * Sets up one game that every test shares. The static constructor points
 * UNITY_PERSISTENT_DATA_PATH at a fresh temp folder, sets the UI culture to en-US, sends each
 * StandIn output line into Lines, builds the scene through Host, then keeps a copy of the start-up
 * log and records whether Help exists. The helpers pass text commands to Host.Run or messages to
 * the UnityAPI object, and reach the model through SceneRoot. Test parallelization is off for the
 * assembly because the tests share this scene and log.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The scene as examples/Player builds it, once per run, on a fresh persistent data folder; the tests
/// drive it through the host's commands and UnitySendMessage.
/// </summary>
static class Game
{
    public const string Room = "UIRoot/Middle/RoomUI/";
    public static readonly List<string> Lines = new List<string>();
    public static readonly List<string> StartLines;
    public static readonly bool HelpShownAtStart;
    /// <summary>
    /// The GUID in N format is 32 hex digits without hyphens, so each run gets its own empty
    /// folder.
    /// </summary>
    public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "voxel-tests-" + Guid.NewGuid().ToString("N"));

    static Game()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        StandIn.Output = Lines.Add;
        Host.BuildScene();
        // Copied now because tests clear Lines, so start-up host calls can still be checked
        // through this list.
        StartLines = Lines.ToList();
        HelpShownAtStart = GameObject.Find(Room + "Help") != null;
    }

    public static string Saved(string name)
    {
        return LightBlock.PathUtils.ToUserModelBackPath() + name;
    }

    public static void Run(params string[] commands)
    {
        foreach (string c in commands)
            Host.Run(c);
    }

    public static void Send(string method, string arg)
    {
        Assert.True(StandIn.SendMessage("UnityAPI", method, arg));
        // Runs Host.CommandFrames frames after the message so its effects show before a test
        // asserts.
        StandIn.Frames(Host.CommandFrames);
    }

    /// <summary>Starts a picture with an empty log.</summary>
    public static void Start(string param)
    {
        Lines.Clear();
        Send("StartGame", param);
    }

    public static void Click(string path)
    {
        Assert.NotNull(GameObject.Find(path));
        Run("click " + path);
    }

    public static int Count(string line)
    {
        return Lines.Count(l => l == line);
    }

    public static VoxelModelCOM Model
    {
        get { return SceneRoot.Instance.transform.GetChild(0).Find("Operat").GetComponent<VoxelModelCOM>(); }
    }

    public static VoxelOperateCOM Operate
    {
        get { return Model.GetComponent<VoxelOperateCOM>(); }
    }

    /// <summary>A screen point whose ray hits a voxel that matches.</summary>
    public static Vector2 PointOn(Func<Voxel, bool> match)
    {
        // Scans a 16-pixel grid row by row from the bottom-left and returns the first point that
        // matches.
        for (int y = 0; y < Screen.height; y += 16)
            for (int x = 0; x < Screen.width; x += 16)
            {
                Voxel v = Operate.PointValid(new Vector2(x, y));
                if (v != null && match(v))
                    return new Vector2(x, y);
            }
        throw new Exception("no such voxel on screen");
    }

    public static Voxel Tap(Vector2 p)
    {
        // Read before the touch is sent, so it names the voxel the tap aimed at.
        Voxel v = Operate.PointValid(p);
        Run("touch Began " + p.x + " " + p.y, "touch Ended " + p.x + " " + p.y);
        return v;
    }

    /// <summary>Paints the voxels of one colour slot through the touch path.</summary>
    public static void PaintColour(int num)
    {
        SceneRoot.Instance.RoomUI.SelectModelColor(num);
        // ToList fixes the set of unpainted voxels before the touches start painting them.
        foreach (Voxel v in Model.GetSameColorVoxelList(num).Where(v => !v.Painted).ToList())
            Operate.CastTouch(v, false);
    }
}
