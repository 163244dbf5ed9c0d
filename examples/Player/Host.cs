// The Android host's part, as a console program: builds the top of the scene (placeholders, as the
// engine stand-in describes), runs the start methods, then feeds the game the commands read from
// standard input and prints the game's log and its calls to the host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the game as a console loop: each input line becomes input events, then a number of frames,
/// then Report prints the model and any newly saved files.
/// </summary>
public static class Host
{
    /// <summary>Frames run after a command; a touch is one input frame.</summary>
    public const int CommandFrames = 15;

    /// <summary>
    /// The loop body is empty because the condition reads and runs each line. It stops at end of
    /// input or when Run returns false.
    /// </summary>
    public static void Main()
    {
        BuildScene();
        string line;
        while ((line = Console.ReadLine()) != null && Run(line))
        {
        }
    }

    /// <summary>
    /// SceneRoot's Awake reads Camera.main and UIRootMgr's Middle layer, so the camera and UIRoot
    /// are built before SceneRoot is added. StandIn.RunStartMethods runs last, followed by one
    /// frame.
    /// </summary>
    public static void BuildScene()
    {
        GameObject cam = Node("Main Camera", null);
        // The MainCamera tag is what lets Camera.main return this camera.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();

        GameObject ui = Node("UIRoot", null);
        ui.AddComponent<Canvas>();
        // The 720-unit width matches the 720-unit steps used for help pages and the background
        // viewport below.
        ui.AddComponent<CanvasScaler>().referenceResolution = new Vector2(720, 1280);
        // One child is created under UIRoot for each UILayers name before UIRootMgr is added.
        foreach (string layer in Enum.GetNames(typeof(UILayers)))
            Node(layer, ui.transform);
        ui.AddComponent<UIRootMgr>();

        // Panels the scene keeps hidden until opened.
        Transform room = ui.transform.Find("Middle/RoomUI");
        // The palette, background-colour and help panels start inactive, so they appear only when
        // opened.
        foreach (string panel in new[] { "Palette", "BGColor", "Help" })
            room.Find(panel).gameObject.SetActive(false);
        ui.transform.Find("Middle/ReviewUI").gameObject.SetActive(false);
        // The help screen's four pages (UIVideo names four) and their page dots.
        Transform help = room.Find("Help/BG");
        Transform content = help.Find("VideoView/Content");
        for (int i = 0; i < 4; i++)
        {
            // Pages sit 720 apart ending at x = 0: Page0 at -2160, Page1 at -1440, Page2 at -720,
            // Page3 at 0.
            content.Find("Page" + i).localPosition = new Vector3((i - 3) * 720, 0, 0);
            help.Find("Ticks/Tick" + i);
        }
        help.Find("VideoView").gameObject.AddComponent<ScrollStep>().Content = (RectTransform)content;
        // The background panel: a screen-wide viewport whose content starts at its left edge.
        RectTransform view = (RectTransform)room.Find("BGColor/BGColorUI");
        RectTransform swatches = (RectTransform)view.Find("Content");
        // Viewport and content share one 720x100 size; the chained assignment sets both.
        view.sizeDelta = swatches.sizeDelta = new Vector2(720, 100);
        // A left-middle pivot anchors both rects at their left edge, so the content starts at the
        // viewport's left side.
        view.pivot = swatches.pivot = new Vector2(0, 0.5f);
        view.gameObject.AddComponent<ScrollRect>().content = swatches;

        Node("SceneRoot", null).AddComponent<SceneRoot>();
        Node("UnityAPI", null).AddComponent<UnityAPI>();
        // Start methods are run for the assembly holding SceneRoot, then one frame is run.
        StandIn.RunStartMethods(typeof(SceneRoot).Assembly);
        StandIn.Frames(1);
    }

    /// <summary>
    /// SetParent with false keeps the local transform unchanged; a null parent leaves the object as
    /// a root.
    /// </summary>
    static GameObject Node(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        StandIn.MarkPlaceholder(go);
        return go;
    }

    /// <summary>Runs one command line; false on quit.</summary>
    public static bool Run(string line)
    {
        // Empty entries are dropped, so repeated spaces are allowed. A blank line returns true
        // without running frames or Report.
        string[] a = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0)
            return true;
        int frames = CommandFrames;
        switch (a[0])
        {
            // Form: send OBJECT METHOD [ARG]; the argument is passed only when a fourth token
            // exists.
            case "send":
                // Billing and ads answer unpaid here: only a test's own call sends these.
                if (a[2] == "SubVIP" || a[2] == "Reward")
                    Console.WriteLine("refused: " + a[2] + " comes from the billing or ad service");
                else if (!StandIn.SendMessage(a[1], a[2], a.Length > 3 ? a[3] : null))
                    Console.WriteLine("no object " + a[1]);
                break;
            case "touch":
            case "touch2":
                // Coordinates come in x y pairs after the phase. For example, touch Began 10 20 30
                // 40 gives 2 points, and an odd trailing number is dropped by the integer
                // division.
                Vector2[] points = new Vector2[(a.Length - 2) / 2];
                for (int i = 0; i < points.Length; i++)
                    points[i] = new Vector2(Number(a[2 + 2 * i]), Number(a[3 + 2 * i]));
                StandIn.Touch((TouchPhase)Enum.Parse(typeof(TouchPhase), a[1]), points);
                // A touch runs a single frame instead of CommandFrames.
                frames = 1;
                break;
            case "click":
            case "press":
            case "drag":
                GameObject target = Find(a[1]);
                // A missing or inactive target only prints a message, yet the command's frames and
                // Report still run after the switch.
                if (target == null || !target.activeInHierarchy)
                {
                    Console.WriteLine("no object " + a[1]);
                    break;
                }
                if (a[0] == "click")
                {
                    StandIn.Pointer(target, "Click", Vector2.zero, Vector2.zero);
                    break;
                }
                // Pixels from the object's centre.
                RectTransform box = target.transform as RectTransform;
                // For a RectTransform the rect's local centre is moved into world space. For
                // example, rect x -50 and width 100 give centre x 0. Any other object uses its
                // transform position.
                Vector2 at = box == null ? target.transform.position
                    : target.transform.TransformPoint(new Vector3(box.rect.x + box.rect.width / 2, box.rect.y + box.rect.height / 2, 0));
                // The offset is read in pixels from the object's centre.
                Vector2 by = new Vector2(Number(a[2]), Number(a[3]));
                if (a[0] == "press")
                {
                    StandIn.Pointer(target, "Down", at + by, Vector2.zero);
                    break;
                }
                // A drag sends BeginDrag at the centre, a single Drag to centre plus offset
                // carrying the offset as its delta, then EndDrag there.
                StandIn.Pointer(target, "BeginDrag", at, Vector2.zero);
                StandIn.Pointer(target, "Drag", at + by, by);
                StandIn.Pointer(target, "EndDrag", at + by, Vector2.zero);
                break;
            case "key":
                // The key is given by KeyCode name, for example key Escape, which SceneRoot.Update
                // checks for the back action.
                StandIn.Key((KeyCode)Enum.Parse(typeof(KeyCode), a[1]));
                break;
            case "frames":
                // Runs only the given number of frames with no input, then reports.
                frames = int.Parse(a[1]);
                break;
            case "dump":
                // Dump runs no frames; it prints either the subtree at a path or every root.
                frames = 0;
                if (a.Length > 1)
                {
                    GameObject root = Find(a[1]);
                    if (root == null)
                        Console.WriteLine("no object " + a[1]);
                    else
                        Dump(root.transform, "");
                }
                else
                {
                    foreach (GameObject root in StandIn.Roots)
                        Dump(root.transform, "");
                }
                break;
            case "quit":
                // Quit returns before any frames or Report run.
                return false;
            default:
                Console.WriteLine("unknown command: " + a[0]);
                // An unknown command runs no frames, but Report still runs.
                frames = 0;
                break;
        }
        StandIn.Frames(frames);
        Report();
        return true;
    }

    /// <summary>
    /// The last model line printed; an empty string means the model is hidden, so a hidden model on
    /// the first report prints nothing.
    /// </summary>
    static string _model = "";
    /// <summary>
    /// Maps each file path to the last UTC write time seen, used to detect new and rewritten files.
    /// </summary>
    static readonly Dictionary<string, DateTime> _files = new Dictionary<string, DateTime>();

    /// <summary>Prints what a command changed: the model and its painted voxels, and the files the game saved.</summary>
    static void Report()
    {
        // The model is SceneRoot's first child and is described only while that child is active,
        // for example "Name: 120 voxels, 30 painted".
        Transform root = SceneRoot.Instance.transform;
        string model = "";
        if (root.childCount > 0 && root.GetChild(0).gameObject.activeSelf)
        {
            VoxelModelCOM com = root.GetChild(0).Find("Operat").GetComponent<VoxelModelCOM>();
            model = root.GetChild(0).name + ": " + com.AllVoxels.Count + " voxels, " + com.AllVoxels.FindAll(v => v.Painted).Count + " painted";
        }
        // A line is printed only when the description differs from the last one.
        if (model != _model)
            Console.WriteLine(model == "" ? "model hidden" : "model " + model);
        _model = model;

        // Every file under the persistent data path is checked on each report. A file is printed
        // when unseen or when its write time changed, except PlayerPrefs.txt. Times are always
        // recorded, so the first report lists all existing files.
        foreach (string file in Directory.GetFiles(Application.persistentDataPath, "*", SearchOption.AllDirectories))
        {
            DateTime time = File.GetLastWriteTimeUtc(file);
            DateTime seen;
            if (Path.GetFileName(file) != "PlayerPrefs.txt" && (!_files.TryGetValue(file, out seen) || seen != time))
                Console.WriteLine("saved " + Path.GetRelativePath(Application.persistentDataPath, file));
            _files[file] = time;
        }
    }

    /// <summary>A path from a root; NAME[i] names the i-th (from 0) of the children called NAME.</summary>
    static GameObject Find(string path)
    {
        // Matching starts at the scene roots, and each path part descends into the found object's
        // children.
        List<GameObject> level = StandIn.Roots;
        GameObject found = null;
        foreach (string part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
        {
            int open = part.IndexOf('[');
            string name = open < 0 ? part : part.Substring(0, open);
            // The index is the text between '[' and the final character. For example, Tick[2] has
            // open 4 and length 7, giving Substring(5, 1) = "2". A part without brackets means
            // index 0.
            int index = open < 0 ? 0 : int.Parse(part.Substring(open + 1, part.Length - open - 2));
            List<GameObject> named = level.FindAll(g => g.name == name);
            // A name with too few matches returns null instead of throwing.
            if (index >= named.Count)
                return null;
            found = named[index];
            level = new List<GameObject>();
            for (int i = 0; i < found.transform.childCount; i++)
                level.Add(found.transform.GetChild(i).gameObject);
        }
        // A path with no parts, such as "" or "/", returns null.
        return found;
    }

    static float Number(string s)
    {
        // The invariant culture makes "1.5" parse the same whatever the machine's locale.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Prints the tree depth-first, indenting each level by two more spaces.
    /// </summary>
    static void Dump(Transform t, string indent)
    {
        // A name several siblings share gets the index a path takes.
        string name = t.name;
        List<Transform> named = new List<Transform>();
        // Roots have no parent and never get an index. Among siblings the index counts only
        // same-named ones, matching the NAME[i] form Find accepts.
        for (int i = 0; t.parent != null && i < t.parent.childCount; i++)
        {
            if (t.parent.GetChild(i).name == t.name)
                named.Add(t.parent.GetChild(i));
        }
        if (named.Count > 1)
            name += "[" + named.IndexOf(t) + "]";
        // activeSelf is used, so only objects switched off themselves are marked inactive, not
        // children of inactive parents.
        string line = indent + name + (t.gameObject.activeSelf ? "" : " (inactive)");
        // Text contents and Image colours are appended so a dump shows what the UI displays.
        foreach (Component c in t.gameObject.GetComponents<Component>())
        {
            if (c is Text)
                line += " text=\"" + ((Text)c).text + "\"";
            else if (c is Image)
                line += " color=" + ((Image)c).color;
        }
        Console.WriteLine(line);
        for (int i = 0; i < t.childCount; i++)
            Dump(t.GetChild(i), indent + "  ");
    }
}
