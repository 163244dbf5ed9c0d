/*
 * Runs the game end to end through the shared scene in Game. Each test starts a picture with a
 * StartGame argument such as 1#3, which the saved file names below show as model_1_3. It then
 * drives touches, clicks, keys and host messages, and checks scene objects found by path,
 * UserDataMgr values, files in the persistent data folder and the "[host] ..." lines logged for
 * calls to the host. Values such as the bucket count carry over from test to test, so tests read
 * them before changing them.
 */
using System.IO;
using System.Linq;
using LightBlock;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test for each job of the game, through the scene as the host builds it.</summary>
public class JobTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test begins with an empty log and Count
    /// sees only its own host calls.
    /// </summary>
    public JobTests()
    {
        Game.Lines.Clear();
    }

    static RoomUI Room { get { return SceneRoot.Instance.RoomUI; } }

    /// <summary>
    /// q and -q are the same rotation, hence the absolute value; the dot with identity is cos(θ/2),
    /// so 0.9999 counts any turn above about 1.6 degrees.
    /// </summary>
    static bool Turned(Quaternion q)
    {
        return Mathf.Abs(Quaternion.Dot(q, Quaternion.identity)) < 0.9999f;
    }

    [Fact]
    public void StartGame_LoadsBuiltInAndUserModels()
    {
        Game.Start("1#0");
        // Model 1 holds 27 voxels in 3 colour slots, with one bar item per slot, and painting
        // starts at slot 0.
        Assert.Equal(27, Game.Model.AllVoxels.Count);
        Assert.Equal(3, Game.Model.voxelMates.Count);
        Assert.Equal(3, GameObject.Find(Game.Room + "Paint/Color_Select/ScrollRect").transform.childCount);
        Assert.Equal(0, Room.PaintNum);
        // The camera sits more than 3 units back along -z.
        Assert.True(Camera.main.transform.position.z < -3);

        // A user model (id above 50000) is read from the UserMap folder the same way.
        File.Copy(Path.Combine(Application.streamingAssetsPath, "Android/res/modelfile/model_1.bytes"), PathUtils.ToUserModelPath() + "model_50001.bytes", true);
        // The copied file makes user model 50001; its holder object is named after the file, and
        // it loads the same 27 voxels.
        Game.Start("50001#0");
        Assert.Equal("model_50001.bytes", Game.Model.transform.parent.name);
        Assert.Equal(27, Game.Model.AllVoxels.Count);
        // Exceptions reach the log as lines starting with [exception]; none may appear in either
        // load.
        Assert.DoesNotContain(Game.Lines, l => l.StartsWith("[exception]"));
    }

    [Fact]
    public void Touch_PaintsSelectedColourOnly_ThenCompletesOnce()
    {
        Game.Start("1#0");
        int colour = Room.PaintNum;
        // A tap on a voxel of another colour paints nothing and leaves the model's state at None.
        Voxel wrong = Game.Tap(Game.PointOn(v => v.ColorNum != colour));
        Assert.False(wrong.Painted);
        Assert.Equal(PaintState.None, Game.Model.PaintedState);

        Voxel right = Game.Tap(Game.PointOn(v => v.ColorNum == colour));
        Assert.True(right.Painted);
        // The first voxel painted gets PaintIndex 0, and a right touch sets the state to Valid.
        Assert.Equal(0, right.PaintIndex);
        Assert.Equal(PaintState.Valid, Game.Model.PaintedState);

        // Finishing a colour moves the bar to the next unfinished one.
        foreach (Voxel v in Game.Model.GetSameColorVoxelList(colour).Where(v => !v.Painted).ToList())
            Game.Operate.CastTouch(v, false);
        Assert.NotEqual(colour, Room.PaintNum);

        // Painting every slot from 0 to 2 fills the model; five frames let the completion show.
        for (int i = 0; i < 3; i++)
            Game.PaintColour(i);
        StandIn.Frames(5);
        Assert.Equal(PaintState.Complete, Game.Model.PaintedState);
        Assert.True(GameObject.Find(Game.Room + "CompleteEffect").activeSelf);
        // Count 1: completion is reported to the host exactly once.
        Assert.Equal(1, Game.Count("[host] finishGeqOneWork()"));

        // The effect sends only the frames it has.
        UVAnim effect = Room.Effect;
        // With 2 frames the _Index value can reach only 1, so the highest value seen over 30
        // frames is 1.
        effect.SetFrameCount(2);
        float top = 0;
        for (int i = 0; i < 30; i++)
        {
            StandIn.Frames(1);
            top = Mathf.Max(top, effect._mate.GetFloat("_Index"));
        }
        Assert.Equal(1f, top);
    }

    [Fact]
    public void Bucket_FillsTouchingColour_CountsDown_ThenAsksHost()
    {
        Game.Start("1#0");
        // Gives buckets so the tap below has one to spend; the count is read afterwards because
        // earlier tests change it.
        Game.Send("Reward", "1#2");
        int count = UserDataMgr.Instance.BatPaintCount;
        Game.Click(Game.Room + "Paint/Button_BatchPaint");
        // BatchPaintFlag is static on RoomUI; the button turns bucket mode on.
        Assert.True(RoomUI.BatchPaintFlag);

        Voxel seed = Game.Tap(Game.PointOn(v => true));
        Assert.All(Game.Model.GetSameColorVoxelList(seed.ColorNum), v => Assert.True(v.Painted));
        // This is one slot's 9 of the 27 voxels, so the fill stopped at the seed's colour.
        Assert.Equal(9, Game.Model.AllVoxels.Count(v => v.Painted));
        Assert.Equal(count - 1, UserDataMgr.Instance.BatPaintCount);
        // The button label shows the new count.
        Assert.Equal((count - 1).ToString(), GameObject.Find(Game.Room + "Paint/Button_BatchPaint/Image/Text").GetComponent<Text>().text);

        // None left and unpaid: the touch paints nothing, the host is asked for VIP, then for an ad.
        Game.Send("Reward", "1#-100");
        // Cleared here so IndexOf below sees only the calls made with no buckets left.
        Game.Lines.Clear();
        Voxel other = Game.Tap(Game.PointOn(v => !v.Painted));
        Assert.False(other.Painted);
        // The -100 reward leaves the count at 0, and the tap that painted nothing spends none.
        Assert.Equal(0, UserDataMgr.Instance.BatPaintCount);
        Game.Click(Game.Room + "Paint/Button_BatchPaint");
        Game.Click(Game.Room + "Paint/Button_BatchPaint");
        int vip = Game.Lines.IndexOf("[host] isVip()");
        Assert.True(vip >= 0);
        // IndexOf, started from the VIP line's index, proves the ad request came after the VIP
        // question.
        Assert.True(Game.Lines.IndexOf("[host] getPaintBucketFormWatchAd()", vip) > vip);
        Game.Click(Game.Room + "Paint/Button_BatchPaint");
        // A further click leaves bucket mode.
        Assert.False(RoomUI.BatchPaintFlag);
    }

    [Fact]
    public void Gestures_RotateZoomPan_ShapeButtonResets()
    {
        Game.Start("1#0");
        // Pitch is the parent of the model's scaled transform and yaw is its first child, so the
        // three gestures can be checked separately.
        Transform scale = Game.Model.transform, pitch = scale.parent, yaw = scale.GetChild(0);
        // A one-finger drag turns both pitch and yaw; the frames let the motion finish.
        Game.Run("touch Began 100 300", "touch Moved 150 450", "touch Moved 300 650", "touch Ended 300 650", "frames 15");
        Assert.True(Turned(pitch.rotation));
        Assert.True(Turned(yaw.localRotation));

        // The fingers spread from 120 to 520 pixels apart, about 4.3 times, and the model must
        // scale past 1.5.
        Game.Run("touch2 Began 300 600 420 600", "touch2 Moved 200 600 520 600", "touch2 Moved 100 600 620 600", "touch2 Ended 100 600 620 600", "frames 30");
        Assert.True(scale.localScale.x > 1.5f);

        Vector3 at = yaw.position;
        // Both fingers move by (40, 50) and stay 120 apart, so this is a pan, not a zoom.
        Game.Run("touch2 Began 300 600 420 600", "touch2 Moved 340 650 460 650", "touch2 Ended 340 650 460 650", "frames 15");
        Assert.True(Vector3.Distance(at, yaw.position) > 0.5f);

        Game.Click(Game.Room + "ButtonDummy/Button_Shape");
        Game.Run("frames 60");
        // After 60 frames the Shape button has brought scale back to 1, pitch back to level and
        // yaw near its centre.
        Assert.Equal(1f, scale.localScale.x, 3);
        Assert.False(Turned(pitch.rotation));
        Assert.True(yaw.localPosition.magnitude < 0.05f);

        // One finger holding still while the other spreads zooms too.
        Game.Run("touch2 Began 300 600 420 600", "touch2 Moved 300 600 520 600", "touch2 Moved 300 600 620 600", "touch2 Ended 300 600 620 600", "frames 30");
        // Here one finger stays at (300, 600) while the other goes from 420 to 620, so the gap
        // grows from 120 to 320.
        Assert.True(scale.localScale.x > 1.5f);

        // Turning to a voxel that needs a downward turn while pitched down stays within the pitch limits.
        pitch.eulerAngles = new Vector3(-10, 0, 0);
        // An x angle above 300 is a negative pitch of up to 60 degrees, read in Unity's 0 to 360
        // form.
        Voxel low = Game.Model.AllVoxels.First(v => Quaternion.FromToRotation(v.transform.position - pitch.position, Camera.main.transform.position - pitch.position).eulerAngles.x > 300);
        Game.Operate.Peer2Voxel(low);
        Game.Run("frames 15");
        // In the same form, 295 to 350 means -65 to -10 degrees: from where the pitch started down
        // to 55 degrees further.
        Assert.InRange(pitch.eulerAngles.x, 295f, 350f);
    }

    [Fact]
    public void ColourBar_SelectsColour_PaletteSetsCustomColour()
    {
        Game.Start("1#0");
        string bar = Game.Room + "Paint/Color_Select/ScrollRect";
        // Child 1 of the colour bar is slot 1.
        GameObject item = GameObject.Find(bar).transform.GetChild(1).gameObject;
        StandIn.Pointer(item, "Click", Vector2.zero, Vector2.zero);
        Assert.Equal(1, Room.PaintNum);
        VoxelMaterial mate = Game.Model.GetSameColorVoxelList(1)[0].VoxMate;
        Color before = mate.PaintColor;

        // A second click on the selected slot opens the palette, which needs frames to appear.
        StandIn.Pointer(item, "Click", Vector2.zero, Vector2.zero);
        StandIn.Frames(10);
        Assert.True(GameObject.Find(Game.Room + "Palette").activeSelf);
        string bg = Game.Room + "Palette/PaletteBG/";
        GameObject hue = GameObject.Find(bg + "Hue"), rect = GameObject.Find(bg + "Brightness");
        // Pressing 30 pixels right of the hue control's centre and dragging in the brightness area
        // change the colour before Done applies it.
        StandIn.Pointer(hue, "Down", (Vector2)hue.transform.position + new Vector2(30, 0), Vector2.zero);
        StandIn.Pointer(rect, "Drag", (Vector2)rect.transform.position + new Vector2(40, 30), Vector2.zero);
        Game.Click(bg + "Done");
        Color32 custom = mate.PaintColor;
        Assert.NotEqual(before, (Color)custom);
        // The palette object is gone once Done is clicked.
        Assert.False(GameObject.Find(Game.Room + "Palette") != null);

        // The model shows the custom colour once painted.
        Voxel v = Game.Model.GetSameColorVoxelList(1)[0];
        Game.Operate.CastTouch(v, false);
        Material shown = v.GetComponent<MeshRenderer>().sharedMaterial;
        // Assert.Same: the painted voxel uses the slot's own PaintMate.
        Assert.Same(mate.PaintMate, shown);
        // Compared as Color32, the byte form in which custom was read.
        Assert.Equal(custom, (Color32)shown.color);

        StandIn.Pointer(item, "Click", Vector2.zero, Vector2.zero);
        // Reopening the palette and pressing DefualtBtn puts DefualtColor back.
        Game.Click(bg + "DefualtBtn");
        Assert.Equal((Color)mate.DefualtColor, (Color)mate.PaintColor);
    }

    [Fact]
    public void Background_PickedColourIsKeptPerModel()
    {
        Game.Start("1#2");
        Game.Click(Game.Room + "ButtonDummy/Button_BG");
        // Scrolling the panel shows the next swatches.
        GameObject.Find(Game.Room + "BGColor/BGColorUI").GetComponent<ScrollRect>().onValueChanged.Invoke(new Vector2(0.1f, 0));
        Transform content = GameObject.Find(Game.Room + "BGColor/BGColorUI/Content").transform;
        // Takes the first active swatch that is not white, so the pick differs from the white that
        // another picture shows below.
        Transform swatch = Enumerable.Range(0, content.childCount).Select(content.GetChild)
            .First(t => t.gameObject.activeSelf && t.GetComponent<Image>().color != Color.white);
        StandIn.Pointer(swatch.gameObject, "Click", Vector2.zero, Vector2.zero);
        Color picked = swatch.GetComponent<Image>().color;
        Image background = BackgroundCfg.Instance.MainItem.BGImage;
        Assert.Equal(picked, background.color);
        // The pick is stored under the key model_1_2, which joins the two StartGame numbers.
        Assert.NotEqual(0, UserDataMgr.Instance.GetBGColor("model_1_2"));

        // Picture 1#9 keeps white; going back to 1#2 brings the pick back.
        Game.Start("1#9");
        Assert.Equal(Color.white, background.color);
        Game.Start("1#2");
        Assert.Equal(picked, background.color);
    }

    [Fact]
    public void Review_ReplaysInPaintOrder_PictureIsSavedAndShared()
    {
        Game.Start("1#7");
        // Only slot 2 is painted, so the replay shows its voxels and hides slot 0's.
        Game.PaintColour(2);
        Voxel first = Game.Model.GetSameColorVoxelList(2)[0], unpainted = Game.Model.GetSameColorVoxelList(0)[0];
        Game.Click(Game.Room + "ButtonDummy/Button_Conform");
        Assert.True(GameObject.Find("UIRoot/Upper/ReviewUI").activeSelf);
        Assert.False(unpainted.gameObject.activeSelf);
        Assert.True(first.gameObject.activeSelf);
        // Assert.False on a non-null check: the picture-or-video choice is absent here.
        Assert.False(GameObject.Find("UIRoot/Upper/ReviewUI/ShareBtn/PictureOrVideoBtn") != null);

        Game.Click("UIRoot/Upper/ReviewUI/ShareBtn/Download");
        Game.Run("frames 5");
        byte[] png = File.ReadAllBytes(Game.Saved("capture_1_7.png"));
        // The first four bytes are the PNG signature 0x89 P N G.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4).ToArray());
        Assert.Equal(1, Game.Count("[host] saveImage(1, 7)"));
        Game.Click("UIRoot/Upper/ReviewUI/ShareBtn/More");
        Game.Run("frames 5");
        // Each share button reaches the host once, with the model and picture numbers.
        Assert.Equal(1, Game.Count("[host] shareImage(1, 7, 0)"));

        Game.Click("UIRoot/Upper/ReviewUI/BtnDummy/Button_Back");
        Assert.Null(GameObject.Find("UIRoot/Upper/ReviewUI"));
        // Back removes the review and shows the unpainted voxels again.
        Assert.True(unpainted.gameObject.activeSelf);

        // A picture started during the replay ends the replay.
        GameObject.Find(Game.Room + "ButtonDummy/Button_Conform").GetComponent<Button>().onClick.Invoke();
        // The Invoke above opens a review; starting 1#0 during it must log no exception, and Back
        // then closes that review.
        Game.Start("1#0");
        Assert.DoesNotContain(Game.Lines, l => l.StartsWith("[exception]"));
        Game.Click("UIRoot/Upper/ReviewUI/BtnDummy/Button_Back");
    }

    [Fact]
    public void BackToMenu_SavesProgress_RestartRestoresIt()
    {
        Game.Start("1#3");
        Game.PaintColour(1);
        // The paint order then holds slot 1, a single slot-0 voxel, and whatever FullPaint adds
        // with slot 0 selected.
        Game.Operate.CastTouch(Game.Model.GetSameColorVoxelList(0)[4], false);
        Room.SelectModelColor(0);
        Room.FullPaint();
        // Flags of the painted voxels in PaintIndex order, to compare after the restart.
        var painted = Game.Model.AllVoxels.Where(v => v.Painted).OrderBy(v => v.PaintIndex).Select(v => v.Flag).ToList();
        Color custom = new Color(0.2f, 0.4f, 0.6f, 1);
        Game.Model.voxelMates[0].UpdataPaintColor(custom);

        Game.Click(Game.Room + "ButtonDummy/Button_Back");
        Assert.Equal(1, Game.Count("[host] goBackStart()"));
        // Going back writes the model and preview files named with the StartGame numbers, and
        // hides the model's holder.
        Assert.True(File.Exists(Game.Saved("model_1_3.bytes")));
        Assert.True(File.Exists(Game.Saved("preview_1_3.txt")));
        Assert.False(Game.Model.transform.parent.gameObject.activeSelf);

        Game.Start("1#3");
        // The same voxels in the same order come back, along with the custom slot-0 colour.
        Assert.Equal(painted, Game.Model.AllVoxels.Where(v => v.Painted).OrderBy(v => v.PaintIndex).Select(v => v.Flag).ToList());
        Assert.Equal(custom, (Color)Game.Model.voxelMates[0].PaintColor);
    }

    [Fact]
    public void BackKey_ClosesOpenPanelThenGoesBackToMenu()
    {
        Game.Start("1#0");
        // Closes any open panel first, so Escape meets only the palette.
        Room.CloseUI();
        GameObject item = GameObject.Find(Game.Room + "Paint/Color_Select/ScrollRect").transform.GetChild(0).gameObject;
        // Slot 0 is already selected at start, so one click opens its palette.
        StandIn.Pointer(item, "Click", Vector2.zero, Vector2.zero);
        StandIn.Frames(10);
        Assert.True(GameObject.Find(Game.Room + "Palette") != null);
        // The first Escape only closes the palette; goBackStart follows the second.
        Game.Run("key Escape");
        Assert.Null(GameObject.Find(Game.Room + "Palette"));
        Assert.Equal(0, Game.Count("[host] goBackStart()"));
        Game.Run("key Escape");
        Assert.Equal(1, Game.Count("[host] goBackStart()"));
    }

    [Fact]
    public void HostMessages_RewardVipBannerAndCanvas()
    {
        Game.Start("1#0");
        int count = UserDataMgr.Instance.BatPaintCount;
        Game.Send("Reward", "1#3");
        Game.Send("Reward", "2#3");
        // The two rewards together add 3 to the bucket count.
        Assert.Equal(count + 3, UserDataMgr.Instance.BatPaintCount);

        Game.Send("SubVIP", "");
        Assert.True(UserDataMgr.Instance.VIP);
        // Once VIP, the bucket button loses its count badge.
        Assert.Null(GameObject.Find(Game.Room + "Paint/Button_BatchPaint/Image"));

        RectTransform buttons = (RectTransform)GameObject.Find(Game.Room + "ButtonDummy").transform;
        Vector2 rest = buttons.anchoredPosition;
        Game.Send("SetBannerOffset", "1#128");
        // SetBannerOffset 1#128 raises the buttons by 128.
        Assert.Equal(rest.y + 128, buttons.anchoredPosition.y, 3);

        Game.Send("ResizeUnityCanvas", "1080#1440");
        // At 1080x1440 (width over height 0.75) the match is 0.75; at 1080x2340 (about 0.46) it is
        // 0.
        Assert.Equal(0.75f, GameObject.Find("UIRoot").GetComponent<CanvasScaler>().matchWidthOrHeight, 3);
        Game.Send("ResizeUnityCanvas", "1080#2340");
        Assert.Equal(0f, GameObject.Find("UIRoot").GetComponent<CanvasScaler>().matchWidthOrHeight);
        Game.Start("1#0");
        // A new StartGame clears VIP.
        Assert.False(UserDataMgr.Instance.VIP);
    }

    [Fact]
    public void Help_OpensOnFirstGame_PagesAndSkip()
    {
        // The first game opens Help during the build, clears FirstGame and stores it as 0.
        Assert.True(Game.HelpShownAtStart);
        Assert.False(UserDataMgr.Instance.FirstGame);
        Assert.Equal(0, PlayerPrefs.GetInt("FirstGame"));
        Game.Start("1#0");
        Game.Click(Game.Room + "ButtonDummy/Button_Help");
        string bg = Game.Room + "Help/BG/";
        // Only the first page's tick is selected.
        Assert.NotNull(GameObject.Find(bg + "Ticks/Tick0/Select"));
        Assert.Null(GameObject.Find(bg + "Ticks/Tick1/Select"));

        GameObject view = GameObject.Find(bg + "VideoView");
        StandIn.Pointer(view, "BeginDrag", Vector2.zero, Vector2.zero);
        // A drag of -60 pixels moves to the next page; 30 frames let it settle.
        StandIn.Pointer(view, "Drag", Vector2.zero, new Vector2(-60, 0));
        StandIn.Pointer(view, "EndDrag", Vector2.zero, Vector2.zero);
        StandIn.Frames(30);
        Assert.Null(GameObject.Find(bg + "Ticks/Tick0/Select"));
        Assert.NotNull(GameObject.Find(bg + "Ticks/Tick1/Select"));
        // Page 1's title is in English.
        Assert.Equal("Move & rotate", GameObject.Find(bg + "VideoView/Content/Page1").transform.GetChild(0).Find("Title").GetComponent<Text>().text);

        Game.Click(bg + "SkipBtn");
        Assert.Null(GameObject.Find(Game.Room + "Help"));

        // Opened again on the first page, a short drag settles back on it.
        Game.Click(Game.Room + "ButtonDummy/Button_Help");
        Vector3 first = view.transform.GetChild(0).localPosition;
        // A -10 pixel drag from the drag command leaves the page exactly where it was.
        Game.Run("drag " + bg + "VideoView -10 0", "frames 30");
        Assert.Equal(first, view.transform.GetChild(0).localPosition);
        Game.Click(bg + "SkipBtn");
    }

    [Fact]
    public void Languages_TextsFollowTheLanguage_EnglishOtherwise()
    {
        // There is no Start here; the en-US UI culture set in Game gives English texts.
        Game.Click(Game.Room + "ButtonDummy/Button_Help");
        Assert.Equal("Skip", GameObject.Find(Game.Room + "Help/BG/SkipBtn/Text").GetComponent<Text>().text);
        Game.Click(Game.Room + "Help/BG/SkipBtn");
        // GetLang with a code: an unknown code gives English, and an unknown text comes back
        // unchanged.
        Assert.Equal("跳过", MultiLanguage.Instance.GetLang("Skip", "zh-CN"));
        Assert.Equal("数据加载失败！", MultiLanguage.Instance.GetLang("Data loading failed!", "zh-CN"));
        Assert.Equal("Skip", MultiLanguage.Instance.GetLang("Skip", "xx"));
        Assert.Equal("No such text", MultiLanguage.Instance.GetLang("No such text"));

        // An entry that lacks a language gives its English text.
        object item = System.Activator.CreateInstance(typeof(MultiLanguage).Assembly.GetType("LangItem"), SimpleJSON.JSON.Parse("{\"en\": \"Skip\", \"fr\": \"Passer\"}"));
        // LangItem is found by name in MultiLanguage's assembly and called through reflection;
        // with only en and fr, asking for de gives the en text.
        Assert.Equal("Skip", item.GetType().GetMethod("GetTxt").Invoke(item, new object[] { "de" }));
    }

    [Fact]
    public void PlayerData_PersistsInPlayerPrefs()
    {
        Game.Start("1#0");
        Game.Send("Reward", "1#4");
        int count = UserDataMgr.Instance.BatPaintCount;
        // Single demands exactly one file starting with PlayerPrefs in the data folder.
        string prefs = File.ReadAllText(Path.Combine(Game.DataPath, Directory.GetFiles(Game.DataPath).Select(Path.GetFileName).Single(f => f.StartsWith("PlayerPrefs"))));
        Assert.Contains("BatPaintCount", prefs);
        Assert.Contains(count.ToString(), prefs);
        Assert.Contains("FirstGame", prefs);
        // PlayerPrefs also reads the count back.
        Assert.Equal(count, PlayerPrefs.GetInt("BatPaintCount"));
    }

    [Fact]
    public void Reports_ReachTheHost()
    {
        // unityPostCall happens during the build, so only StartLines still holds it.
        Assert.Contains("[host] unityPostCall()", Game.StartLines);
        Game.Lines.Clear();
        Unity.Common.DebugUtils.ReportError("broken");
        Unity.Common.DebugUtils.Event("painted");
        // Both reports reach the host in order, each with currentActivity first.
        Assert.Equal(new[] { "[host] reportError(currentActivity, broken)", "[host] onEvent(currentActivity, painted)" }, Game.Lines);
    }
}
