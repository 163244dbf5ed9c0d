/*
 * These xUnit tests drive the game through the Game helper, which starts a map from an "id#slot"
 * string, clicks UI paths, sends messages and records log lines. Tests then check the logged host
 * calls, the files under the user save folder and the voxel state that results. The constructor
 * clears the shared Game.Lines log before each test, so line counts only see that test's output.
 * The static helpers at the end build chunked .vox byte streams for the import test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using LightBlock;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests
{
    /// <summary>
    /// xUnit creates a new instance for every test, so this constructor runs once per test and
    /// resets the shared log; asserts such as exactly one reportError line depend on it.
    /// </summary>
    public RuleTests()
    {
        Game.Lines.Clear();
    }

    /// <summary>
    /// Reads the shipped model_1 file again on each access; tests cut it to 40 or 16 bytes to get
    /// data that is too short.
    /// </summary>
    static byte[] BuiltIn
    {
        get { return File.ReadAllBytes(Path.Combine(Application.streamingAssetsPath, "Android/res/modelfile/model_1.bytes")); }
    }

    [Fact]
    public void BrokenOrMissingModel_IsRetried_ThenConfirmDeletesSavedFilesAndGoesBack()
    {
        // Slot 4 of map 1 gets a saved model cut to 40 bytes and a one-byte preview, so loading it
        // must fail.
        File.WriteAllBytes(Game.Saved("model_1_4.bytes"), BuiltIn.Take(40).ToArray());
        File.WriteAllBytes(Game.Saved("preview_1_4.txt"), new byte[] { 1 });
        Game.Start("1#4");
        // The failure reaches the host once and is handled without an exception line in the log.
        Assert.Equal(1, Game.Count("[host] reportError(currentActivity, data loading failed!)"));
        Assert.DoesNotContain(Game.Lines, l => l.StartsWith("[exception]"));
        string win = "UIRoot/Top/ConfirmWin/Child0/";
        Assert.Equal("Data loading failed!", GameObject.Find(win + "Text_Msg").GetComponent<Text>().text);

        // Confirming deletes both saved files for 1#4 and asks the host to go back once.
        Game.Click(win + "Button_Confirm");
        Assert.False(File.Exists(Game.Saved("model_1_4.bytes")));
        Assert.False(File.Exists(Game.Saved("preview_1_4.txt")));
        Assert.Equal(1, Game.Count("[host] goBackStart()"));
        Assert.Null(GameObject.Find("UIRoot/Top/ConfirmWin"));

        // A user model that is not there takes the same path and reuses the window.
        Game.Start("50002#0");
        // Closing the room UI brings the failed-load window up again; Top keeping one child shows
        // the window is reused, not stacked.
        SceneRoot.Instance.RoomUI.CloseUI();
        Assert.NotNull(GameObject.Find(win + "Button_Confirm"));
        Assert.Equal(1, GameObject.Find("UIRoot/Top").transform.childCount);
        // Escape dismisses the window without a goBackStart call.
        Game.Run("key Escape");
        Assert.Null(GameObject.Find("UIRoot/Top/ConfirmWin"));
        Assert.Equal(0, Game.Count("[host] goBackStart()"));

        // A model opened by its file retries that file, not the picture before it.
        Game.Start("1#0");
        string broken = Path.Combine(Game.DataPath, "broken.bytes");
        File.WriteAllBytes(broken, BuiltIn.Take(40).ToArray());
        // Loading a truncated file by its path leaves the model with no voxels after five frames,
        // and closing the room UI shows the same confirm window.
        SceneRoot.Instance.VM.NewVoxelModel(broken);
        StandIn.Frames(5);
        Assert.Empty(Game.Model.AllVoxels);
        SceneRoot.Instance.RoomUI.CloseUI();
        Assert.NotNull(GameObject.Find(win + "Button_Confirm"));
        Game.Run("key Escape");
    }

    [Fact]
    public void BundleForms_LoadTheirPrefab()
    {
        // Without an asset path the bundle's file name names the prefab.
        OBJBase plain = new OBJBase("res/modelfile");
        UIForm form = new UIForm("res/modelfile", "model_1");
        StandIn.Frames(2);
        Assert.Equal("modelfile", plain.gameObject.name);
        Assert.Equal("model_1", form.gameObject.name);
    }

    [Fact]
    public void MalformedStartParameter_IsIgnored()
    {
        Game.Start("1#0");
        Game.PaintColour(0);
        Game.Lines.Clear();
        // "1" has too few parts and "1#2#3" too many; each one logs one parse error and changes
        // nothing.
        Game.Send("StartGame", "1");
        Game.Send("StartGame", "1#2#3");
        Assert.Equal(2, Game.Lines.Count(l => l.StartsWith("[error]") && l.Contains("地图参数解析错误")));
        // The nine voxels painted with colour 0 before the bad messages stay painted.
        Assert.Equal(9, Game.Model.AllVoxels.Count(v => v.Painted));
    }

    [Fact]
    public void ModelFile_ReaderFindsBlocks_ShortDataFailsOnlyInTheBlocks()
    {
        GalvelioVoxelReader reader = new GalvelioVoxelReader(BuiltIn);
        // After the 12 skipped bytes come three values read as the size (1,1,1). The model has 27
        // voxels and 27 colour bytes, which is 9 RGB entries.
        reader.SkipBytes(12);
        Assert.Equal(new Vector3(1, 1, 1), reader.ReadVec3());
        Assert.Equal(3 * 9, reader.ColorData().Length);
        Assert.Equal(27 * VoxBase.Size, reader.VoxelData().Length);

        GalvelioVoxelReader shortReader = new GalvelioVoxelReader(BuiltIn.Take(16).ToArray());
        shortReader.SkipBytes(12);
        // With only 4 bytes after the header, the missing parts of the size read as zero and do
        // not fail; only reading the colour block throws.
        Assert.Equal(new Vector3(1, 0, 0), shortReader.ReadVec3());
        Assert.ThrowsAny<Exception>(() => shortReader.ColorData());
        // Writing 4 bytes with a null second argument reports false.
        Assert.False(new GalvelioVoxelWriter(Game.Saved("never.bytes"), 1024).Write(new byte[4], null));
    }

    [Fact]
    public void SavedGame_KeepsPaintOrderAcrossFurtherPainting()
    {
        // Colour 2 is painted on slot 5 before Back leaves the map. After reopening, colour 0 is
        // painted. The paint indices run 0 to 17 and the first nine hold colour 2, so numbering
        // carries on from the saved order.
        Game.Start("1#5");
        Game.PaintColour(2);
        Game.Click(Game.Room + "ButtonDummy/Button_Back");
        Game.Start("1#5");
        Game.PaintColour(0);
        List<Voxel> order = Game.Model.AllVoxels.Where(v => v.Painted).OrderBy(v => v.PaintIndex).ToList();
        Assert.Equal(Enumerable.Range(0, 18), order.Select(v => v.PaintIndex));
        Assert.All(order.Take(9), v => Assert.Equal(2, v.ColorNum));
    }

    [Fact]
    public void PathUtils_NamesFollowArchiveRules()
    {
        // Slot 0 adds no suffix, a positive slot adds "_slot", and false drops the ".bytes"
        // extension. CombineModelName adds the slot even when it is 0.
        Assert.Equal("model_5.bytes", PathUtils.ToModelName(5, 0));
        Assert.Equal("model_5_2.bytes", PathUtils.ToModelName(5, 2));
        Assert.Equal("model_5", PathUtils.ToModelName(5, -1, false));
        Assert.Equal("model_5_0.bytes", PathUtils.CombineModelName(5, 0));
        Assert.EndsWith("/UserSaved/preview_3_1.txt", 3.ToUserPreviewFile(1));
        Assert.EndsWith("/UserSaved/capture_3_1.png", 3.ToUserCaptureFile(1));
        Assert.EndsWith("/UserSaved/12.mp4", PathUtils.ToShareVideoPath("12.mp4"));
    }

    [Fact]
    public void DataUtils_PreviewArchiveAndCaptureFiles()
    {
        new byte[] { 1, 2 }.SavePreview(8, 1);
        Assert.Equal(new byte[] { 1, 2 }, File.ReadAllBytes(8.ToUserPreviewFile(1)));
        DataUtils.DeletePreview(8, 1);
        Assert.False(File.Exists(8.ToUserPreviewFile(1)));

        new byte[] { 0, 255, 7 }.SaveArchive(8, 1);
        // The archive is stored as Base64 text, so bytes 00 FF 07 become "AP8H". Loading a slot
        // with no file gives null.
        Assert.Equal("AP8H", File.ReadAllText(8.ToUserArchiveFile(1)));
        Assert.Equal(new byte[] { 0, 255, 7 }, 8.LoadArchive(1));
        Assert.Null(8.LoadArchive(2));

        new byte[] { 9 }.SaveCapture(8, 1);
        Assert.Equal(new byte[] { 9 }, File.ReadAllBytes(8.ToUserCaptureFile(1)));
        File.WriteAllBytes(Game.Saved("model_8.bytes"), new byte[1]);
        // DeleteMap with slot 0 removes the file named without a slot suffix, matching
        // ToModelName.
        DataUtils.DeleteMap(8, 0);
        Assert.False(File.Exists(Game.Saved("model_8.bytes")));
    }

    [Fact]
    public void LinkEvents_PassStateAlongTheChain_TrailGetsTheResult()
    {
        List<string> seen = new List<string>();
        // pass returns the state it is given and take returns false.
        GalvelioLinkEvent pass = s => { seen.Add("pass " + s); return s; };
        GalvelioLinkEvent take = s => { seen.Add("take " + s); return false; };
        EventMgr.Instance.RegisterLinkEvent(70001, pass);
        EventMgr.Instance.RegisterLinkEvent(70001, take);
        EventMgr.Instance.RegisterLinkEvent(70001, pass);
        EventMgr.Instance.RegisterTrailEvent(70001, s => seen.Add("trail " + s));
        // The chain starts at true and stops once take returns false. The third handler never runs
        // and the trail receives false.
        EventMgr.Instance.ThrowLinkEvent(70001, true);
        Assert.Equal(new[] { "pass True", "take True", "trail False" }, seen);

        seen.Clear();
        EventMgr.Instance.RemoveLinkEvent(70001, take);
        // With take removed, "pass" shows up once even though it was registered twice. Thrown with
        // no argument, the chain starts at true.
        EventMgr.Instance.ThrowLinkEvent(70001);
        Assert.Equal(new[] { "pass True", "trail True" }, seen);

        object[] got = null;
        EventMgr.Instance.RegisterEvent(70002, p => got = p);
        EventMgr.Instance.ThrowEvent(70002, 4, "x");
        Assert.Equal(new object[] { 4, "x" }, got);
        // Once the handlers are cleared, the second throw reaches nothing and got keeps 4.
        EventMgr.Instance.ClearEvents(70002);
        EventMgr.Instance.ThrowEvent(70002, 5);
        Assert.Equal(4, got[0]);
    }

    [Fact]
    public void BucketCount_NeverGoesBelowZero_VipAlwaysMayFill()
    {
        UserDataMgr data = UserDataMgr.Instance;
        // The count is clamped at zero, Minus at zero stays zero and an unparsable string is
        // ignored. Batch stays false at zero unless VIP is set.
        data.Add(-1000);
        Assert.Equal(0, data.BatPaintCount);
        data.Minus();
        Assert.Equal(0, data.BatPaintCount);
        data.Add("not a number");
        Assert.Equal(0, data.BatPaintCount);
        Assert.False(data.Batch);
        data.VIP = true;
        Assert.True(data.Batch);
        data.VIP = false;
        data.Add("2");
        Assert.Equal(2, data.BatPaintCount);
    }

    [Fact]
    public void VoxImport_ReadsSizeVoxelsAndPalette_PassesOverOtherChunks()
    {
        string path = Path.Combine(Game.DataPath, "test.vox");
        // Two voxels of four bytes each, given as x, y, z and colour index.
        byte[] xyzi = { 0, 0, 0, 1, 1, 2, 3, 5 };
        // 1024 bytes make 256 RGBA entries whose byte values run 0 to 255 four times.
        byte[] palette = Enumerable.Range(0, 1024).Select(i => (byte)i).ToArray();
        byte[] children = Concat(
            Chunk("PACK", Ints(1)),
            Chunk("SIZE", Ints(2, 3, 4)),
            Chunk("XYZI", Concat(Ints(2), xyzi)),
            Chunk("MATL", Concat(Ints(1, 1), Str("_type"), Str("_glass"))),
            Chunk("nTRN", Concat(Ints(0, 0, 1, -1, 0, 1, 0))),
            Chunk("ZZZZ", new byte[] { 7, 7, 7 }),
            Chunk("RGBA", palette));
        // The header is "VOX ", version 150, then a MAIN chunk with empty content whose children
        // size covers every chunk built above.
        File.WriteAllBytes(path, Concat(Encoding.ASCII.GetBytes("VOX "), Ints(150), Encoding.ASCII.GetBytes("MAIN"), Ints(0, children.Length), children));

        VoxImport.VoxRead vox = new VoxImport.VoxRead(path);
        Assert.Equal("VOX ", vox.VOX_);
        Assert.Equal(1, vox.Pack.ModelCount);
        Assert.Equal(new[] { 2, 3, 4 }, vox.SizeList.Single().SizeData);
        Assert.Equal(xyzi, vox.XYZIList.Single().XYZIData);
        Assert.Equal(xyzi, vox.VoxelXYZI());
        // VoxelColor32 has four zero bytes before the palette, so every palette entry moves up by
        // one index.
        Assert.Equal(new byte[4].Concat(palette), vox.VoxelColor32);

        // A chunk that claims more bytes than remain fails.
        File.WriteAllBytes(path, Concat(Encoding.ASCII.GetBytes("VOX "), Ints(150), Encoding.ASCII.GetBytes("MAIN"), Ints(0, 20), Chunk("XYZI", Ints(100))));
        Assert.Throws<IOException>(() => new VoxImport.VoxRead(path));
    }

    /// <summary>
    /// Each int becomes four bytes in the machine's byte order, using BitConverter.
    /// </summary>
    static byte[] Ints(params int[] values)
    {
        return values.SelectMany(BitConverter.GetBytes).ToArray();
    }

    /// <summary>
    /// A length-prefixed ASCII string, as the MATL dictionary entries use.
    /// </summary>
    static byte[] Str(string s)
    {
        return Concat(Ints(s.Length), Encoding.ASCII.GetBytes(s));
    }

    /// <summary>
    /// A chunk is a 4-byte id, its content size, a children size of 0, and then the content.
    /// </summary>
    static byte[] Chunk(string name, byte[] content)
    {
        return Concat(Encoding.ASCII.GetBytes(name), Ints(content.Length, 0), content);
    }

    static byte[] Concat(params byte[][] parts)
    {
        return parts.SelectMany(p => p).ToArray();
    }
}
