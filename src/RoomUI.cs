/*
 * Drives the in-room painting screen by finding its buttons and sub-panels under the form's
 * transform, wiring their clicks and building a horizontal strip of color items, one per entry of
 * the index array given to InitColorItem. Selecting an item stores its number in PaintNum and
 * passes it to BatMatchClear and BatMatch on the scene's VM. Selecting the same item again opens
 * the palette, whose color changes flow back into that item. Batch painting and single-color
 * selection switch each other off through the static BatchPaintFlag. The button row slides between
 * a resting and a raised anchor through UIAnchorAnim, and a ReviewUI is created the first time
 * confirm is pressed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

/// <summary>
/// 房间里的UI
/// </summary>
public class RoomUI : UIForm {

    /// <summary>
    /// Parent of the button row; its anchored position is what the slide animations move.
    /// </summary>
    private RectTransform _btnDummy;
    private UIAnchorAnim _btnAnchorAnim;
    private Button _backBtn;
    private Button _initBtn;
    private Button _GmBtn;        //临点亮每个调色盘颜色
    private Button _helpBtn;      //问号按钮
    private Button _bgBtn;        //背景色按钮
    private StateBtn _comfirmStateBtn;   //确认按钮
    private BatchPaint _batchPaint;  //批量绘制
    private HorizontalLayoutGroup _hlayergroup;      //ScrollRect下的布局组
    private RectTransform _group;    //ScrollRect下的布局组
    //group curr size
    private float _width;
    private float _height;
    //group space left
    private readonly int left = 5;
    private readonly int space = 10;
    private int ItemCount;

    /// <summary>
    /// Start anchor read from the layout, resting anchor (start plus any offset from
    /// SetDummyOffset), and raised target that InitBtnDummyPlay sets to (0, 500).
    /// </summary>
    private Vector2 _initAnchorPos = Vector2.zero;
    private Vector2 _preAnchorPos = Vector2.zero;
    private Vector2 _tarAnchorPos = Vector2.zero;

    /// <summary>
    /// Pooled items: the list only grows, and surplus entries stay hidden when a later model needs
    /// fewer colors.
    /// </summary>
    List<ColorItem> colorItems;
    /// <summary>
    /// 当前选择的颜色项
    /// </summary>
    private ColorItem selectItem;
    /// <summary>
    /// 提供颜色选择的item
    /// </summary>
	private Object itemPrefab;
    /// <summary>
    /// 当前点击的颜色
    /// </summary>
    public int PaintNum = -1;

    private ReviewUI _reviewUI;
    private Palette _palette;
    private HelpUI _helpUI;
	private BGColorUI _bgColorUI;

	private UVAnim _effect;

	/// <summary>
	/// 批量绘制模式  ture-开启
	/// </summary>
	public static bool BatchPaintFlag = false;

    private Vector3 scale = new Vector3(0.8f, 0.8f, 0.8f);

    //按钮组偏移
    private bool offset = false;
    /// <summary>
    /// Offset and height are kept here only while no ReviewUI exists, and are handed to it when
    /// ConfirmBtnCall creates it.
    /// </summary>
    private float offsetHeight = 0;
    public RoomUI(Transform t) : base(t) {
		itemPrefab = Resources.Load<GameObject>("ui/ColorItem");
	}

	/// <summary>
	/// Looked up on first access and cached for later reads.
	/// </summary>
	public UVAnim Effect
	{
		get
		{
			if (_effect == null)
			{
				_effect = transform.Find("CompleteEffect").GetComponent<UVAnim>();
			}
			return _effect;
		}
	}


	/// <summary>
	/// Flipped by GMBtnCall and passed to AllPaintOrClear, so each press alternates the argument.
	/// </summary>
	bool state = false;
    /// <summary>
    /// 获取组件
    /// </summary>
    protected override void GetComponent() {

        _btnDummy = (RectTransform)transform.Find("ButtonDummy");
        _btnAnchorAnim = _btnDummy.GetComponent<UIAnchorAnim>();
        // Start and resting anchors both begin at the layout position, so until SetDummyOffset
        // runs Play(false) returns the row there.
        _initAnchorPos = _preAnchorPos = _btnDummy.anchoredPosition;


        _backBtn = _btnDummy.Find("Button_Back").GetComponent<Button>();
        _initBtn = _btnDummy.Find("Button_Shape").GetComponent<Button>();

        _comfirmStateBtn = _btnDummy.Find("Button_Conform").GetComponent<StateBtn>();
        _helpBtn = _btnDummy.Find("Button_Help").GetComponent<Button>();
        _bgBtn = _btnDummy.Find("Button_BG").GetComponent<Button>();

        _GmBtn = transform.Find("Button_GM").GetComponent<Button>();
        // Hidden here, though its click is still wired in AddEvent.
        _GmBtn.gameObject.SetActive(false);

        _batchPaint = new BatchPaint(transform.Find("Paint"));
        Transform t = transform.Find("Paint/Color_Select");
        _hlayergroup = t.Find("ScrollRect").GetComponent<HorizontalLayoutGroup>();

        _palette = new Palette(transform.Find("Palette"));
		_bgColorUI = new BGColorUI(transform.Find("BGColor"));
		// InitData must run after _hlayergroup is found; it records the strip's size, which
		// ResizeScrollRect and MoveScrollRect use as the visible width.
		InitData();
        InitShow();
    }

    protected void InitData() {
        _hlayergroup.padding.left = left;
        _hlayergroup.spacing = space;
        _group = (RectTransform)_hlayergroup.transform;
        _width = _group.rect.width;
        _height = _group.rect.height;
    }

    /// <summary>
    /// 添加按钮事件
    /// </summary>
    protected override void AddEvent() {
        AddBtnEvent(_backBtn, BackBtnCall);
        AddBtnEvent(_initBtn, InitBtnCall);
        AddBtnEvent(_helpBtn, HelpBtnCall);
        AddBtnEvent(_bgBtn, BGColorBtnCall);

        AddBtnEvent(_GmBtn, GMBtnCall);
        _comfirmStateBtn.SetBtnEvent(ConfirmBtnCall);
        _batchPaint.Action = BatchPaintBtnCall;

        _palette.SelectColorCall = PaletteCall;

        EventMgr.Instance.RegisterLinkEvent(EventID.RETURNBTNCALL, ReturnBtnLinkCall);
    }

    private void InitShow() {
        ShowBatchPaintCount();
        SetHelpBtn();
        // The first-game flag is cleared and saved before the memory check, so automatic help is
        // offered on the first run only, and a device at 600 MB or less never gets it.
        if (UserDataMgr.Instance.FirstGame) {
            UserDataMgr.Instance.FirstGame = false;
            UserDataMgr.Instance.SaveFirstState();
            if (SystemInfo.systemMemorySize > 600) {
                OpenHelpView();
            }
        }
    }

    private void SetHelpBtn() {
        // Help shows when memory is unknown (0 or less) or above 600 MB; for example, 512 hides it
        // and moves the reset button to x = 0.
        bool state = SystemInfo.systemMemorySize <= 0 || SystemInfo.systemMemorySize > 600 ? true : false;
        _helpBtn.gameObject.SetActive(state);
        if (!state)
        {
            RectTransform rt = (RectTransform)_initBtn.transform;
            rt.anchoredPosition = new Vector2(0, rt.anchoredPosition.y);
        }
    }

    public void SetConfirmBtn(PaintState state) {
        if (_comfirmStateBtn != null) {
            // Maps the enum's integer onto two button states: 0 and 1 give 0, 2 and above give 1.
            // The pop animation plays only when that state changes.
            int cur = Mathf.Clamp((int)state - 1, 0, 1);
            if (_comfirmStateBtn.State != cur) {
                _comfirmStateBtn.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.2f).SetEase(Ease.InBack).OnComplete(() =>
				{
					_comfirmStateBtn.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.InBack);
				});
            }
            _comfirmStateBtn.SetState(cur);
            _comfirmStateBtn.SetInteract(state != PaintState.None ? true : false);
        }
    }


    protected void BackBtnCall()
    {
        DoScale(_backBtn.transform, scale, Vector3.one, null, 0.2f, Ease.OutBack);

        CloseUI();
        EventMgr.Instance.ThrowEvent(EventID.BACKTOMENU);
    }

    /// <summary>
    /// 初始化按钮 重置状态
    /// </summary>
    protected void InitBtnCall()
    {
        DoScale(_initBtn.transform, scale, Vector3.one, null, 0.2f, Ease.OutBack);
        SceneRoot.Instance.VM.SetModelDefault(true);
    }

    /// <summary>
    /// 生成视频按钮
    /// </summary>
    protected void ConfirmBtnCall()
    {
        DoScale(_comfirmStateBtn.transform, scale, Vector3.one, null, 0.2f, Ease.OutBack);

        CloseUI();
        SceneRoot.Instance.VM.SetModelDefault(false);
        // The ReviewUI is built once; an offset stored earlier by SetDummyOffset is applied only
        // at that moment, and later offsets go to it directly.
        if (_reviewUI == null)
        {
            _reviewUI = new ReviewUI(transform.parent.Find("ReviewUI"));
            _reviewUI.Action += ReviewBtnCall;
            if (offset) {
                _reviewUI.SetBtnDummyPos(offset, offsetHeight);
            }
        }
        _reviewUI.StartReview(ReviewType.Defualt);  //生成完成后 开启播放

        ColorItemSelect(null);
        Play(true);
    }

    /// <summary>
    /// 帮助按钮
    /// </summary>
    private void HelpBtnCall()
    {
        DoScale(_helpBtn.transform, scale, Vector3.one, null, 0.2f, Ease.OutBack);
        CloseUI();
        OpenHelpView();
    }

    private void OpenHelpView() {
        // The help view and its video are built once and reused.
        if (_helpUI == null) {
            _helpUI = new HelpUI(transform.Find("Help"));
            _helpUI.InitVideo();
        }
        _helpUI.Play(0);
    }

	/// <summary>
	/// 设置背景颜色ui选择高亮
	/// </summary>
	/// <param name="name"></param>
	public void SetBGColor(string name)
	{
		if (_bgColorUI!=null)
		{
			_bgColorUI.SetSelect(name);
		}
	}

    /// <summary>
    /// 背景颜色池
    /// </summary>
    private void BGColorBtnCall()
    {
		DoScale(_bgBtn.transform, scale, Vector3.one, null, 0.2f, Ease.OutBack);
		_bgColorUI.Open();
    }

    #region 布局移动变化

    /// <summary>
    /// 初始化布局组的锚点
    /// </summary>
    private void InitBtnDummyPlay()
    {
        // Places the row at (0, 500) and stores that as the raised target, then animates it to the
        // resting anchor; a later Play(true) sends it back to (0, 500).
        Vector2 v = new Vector2(0, 500);
        _btnDummy.anchoredPosition = v;
        _tarAnchorPos = v;

        BtnDummyPlay(false);
    }

    /// <summary>
    /// 由于游戏结束后容器是往上移动了  
    /// 再次点击创建时需要直接上移 如果根据字母个数判断 会影响动画    
    /// </summary>
    /// <param name="state"></param>
    public void SetDummyOffset(bool state, float height = -300) {
        // Passing false restores the start anchor; height is in screen pixels and is converted to
        // canvas units by TranslateHeight.
        if (_reviewUI != null) {
            _reviewUI.SetBtnDummyPos(state, height);
        } else {
            this.offset = state;
            this.offsetHeight = height;
        }

        SetBtnDummyPos(state, height);
    }

    private void SetBtnDummyPos(bool state, float height) {
        // For example, a 1920 reference height on a 2400-pixel screen turns -300 into -240, so the
        // resting anchor sits 240 units below the start.
        _preAnchorPos = state ? new Vector2(_initAnchorPos.x, _initAnchorPos.y + UIRootMgr.Instance.TranslateHeight(height)) : _initAnchorPos;
        _btnDummy.anchoredPosition = _preAnchorPos;
    }

    /// <summary>
    /// 布局组的移动
    /// </summary>
    /// <param name="state"></param>
    private void BtnDummyPlay(bool state) {
        if (state) {
            // Speed 1 makes the move take about one second.
            _btnAnchorAnim.AnchorMove(_tarAnchorPos, 1);
        } else {
            _btnAnchorAnim.AnchorMove(_preAnchorPos, 1);
        }
    }

    /// <summary>
    /// 批量绘制布局动画
    /// </summary>
    /// <param name="state"></param>
    private void BatchPaintPlay(bool state) {
        if (_batchPaint != null) {
            _batchPaint.AnchorPlay(state);
        }
    }

    public void InitAnchorPlay()
    {
        SetActive(true);
        InitBtnDummyPlay();
        if (_batchPaint != null)
        {
            _batchPaint.InitAnchorPlay();
        }
    }

    /// <summary>
    /// 按钮 批量绘制布局移动
    /// </summary>
    public void Play(bool state) {
        SetActive(true);
        BtnDummyPlay(state);
        BatchPaintPlay(state);
    }

    public void ReviewBtnCall(bool ishome) {//反馈
        // Returns the row to rest, stops review playback and closes panels; with ishome it also
        // runs BackBtnCall, which throws BACKTOMENU.
        Play(false);
        if (_reviewUI != null) {
            _reviewUI.Play(false);
        }
        SceneRoot.Instance.VM.StopReview();    //播放结束后停止动画播放 设置相机
        CloseUI();  //播放结束关闭界面
        if (ishome) {//点home直接回菜单
            BackBtnCall();
        }
    }

    public void CloseUI() {
        if (_helpUI != null) {
            _helpUI.Close();
        }
		if (_bgColorUI!=null)
		{
			_bgColorUI.Close();
		}

    }
    #endregion

    #region 功能按钮
    private bool ReturnBtnLinkCall(bool state) {
        Play(false);
        SceneRoot.Instance.VM.StopReview();
        // Hands the incoming flag back unchanged to the link event.
        return state;
    }
    protected void BatchPaintBtnCall() {
        // Turning batch on requests VIP status, requests an incentive ad when Batch is false,
        // refreshes the counter and clears any single-color selection, since picking a color
        // switches batch off again.
        BatchPaintFlag = !BatchPaintFlag;
        if (BatchPaintFlag) {
            UnityAPI.VIPRequest();
            if (!UserDataMgr.Instance.Batch) {
                UnityAPI.IncentiveADRequest();
            }
            ShowBatchPaintCount();
        }
        SetBatchSelect(BatchPaintFlag);
        if (BatchPaintFlag) {
            ColorItemSelect(null);
        }
    }

    public void MinusBatchCount() {
        // VIP users are not decremented; the counter display is refreshed either way.
        if (!UserDataMgr.Instance.VIP) {
            UserDataMgr.Instance.Minus();
        }
        ShowBatchPaintCount();
    }

    public void ShowBatchPaintCount() {
        if (UserDataMgr.Instance.VIP) {
            _batchPaint.ShowTxt(false);
        } else {
            _batchPaint.ShowNum(UserDataMgr.Instance.BatPaintCount);
        }
    }

    public void SetBatchSelect(bool state) {
        BatchPaintFlag = state;
        _batchPaint.Select(BatchPaintFlag);
    }

    public void GMBtnCall() {
        state = !state;
        SceneRoot.Instance.VM.AllPaintOrClear(state);
    }
    #endregion

    #region 可用颜色项

    /// <summary>
    /// 初始化按钮组
    /// </summary>
    /// <param name="numIndex"></param>
    /// <param name="voxels"></param>
    /// <param name="state"></param>
    public void InitColorItem(int[] numIndex, Dictionary<int, List<Voxel>> voxels, PaintState state) {
        // Order matters: the old selection is cleared first, items are filled, the strip is sized
        // before the first item is selected, and the confirm button reflects the paint state last.
        SetDefault();
        CreateColorItem(numIndex, voxels);   //实例化颜色选项item
        ResizeScrollRect(numIndex.Length);
        SetFirstItem();
        SetConfirmBtn(state);
    }

    /// <summary>
    /// 创建生成颜色按钮模型
    /// </summary>
    /// <param name="numIndex">可用颜色入口 五种颜色 入库后可能余五种以下</param>
    /// <param name="voxels">整个模型数据</param>
    private void CreateColorItem(int[] numIndex, Dictionary<int, List<Voxel>> voxels) {
        if (colorItems == null) {
            colorItems = new List<ColorItem>(numIndex.Length);
        }

        ItemCount = numIndex.Length;
        // When enough pooled items exist, all are hidden and the loop below reactivates only the
        // first ItemCount; otherwise only the shortfall is instantiated, e.g. 3 pooled and 5
        // needed creates 2.
        if (ItemCount <= colorItems.Count) {
            HideColorItem(0);
        } else {
            InstantiateItem(ItemCount - colorItems.Count);
        }

        int num = 0;
        for (int i = 0; i < ItemCount; i++) {
            num = numIndex[i];
            // Each value in numIndex must be a key of voxels with a non-empty list, because the
            // first voxel supplies the item's VoxMate.
            colorItems[i].SetData(i, IsFull(voxels[num]), voxels[num][0].VoxMate, ColorItemSelect);
            colorItems[i].transform.SetParent(_hlayergroup.transform);
            colorItems[i].TransformDefualt();
            colorItems[i].SetActive(true);
            colorItems[i].Selected(false);
        }
    }

    /// <summary>
    /// True only when every voxel is painted; an empty list counts as full.
    /// </summary>
    private bool IsFull(List<Voxel> list) {
        for (int i = 0; i < list.Count; i++) {
            if (!list[i].Painted) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 实例化颜色选择未分配就预创建多的item 后续在使用
    /// </summary>
    /// <param name="count"></param>
    private void InstantiateItem(int count) {
        for (int j = 0; j < count; j++) {
            ColorItem item = new ColorItem(Object.Instantiate(itemPrefab) as GameObject);
            colorItems.Add(item);
        }
    }

    /// <summary>
    /// 隐藏颜色选择物体
    /// </summary>
    /// <param name="start">从当前下表往后隐藏 </param>
    private void HideColorItem(int start) {
        SetColorItemActive(false, start);
    }

    /// <summary>
    /// 控制颜色物体激活
    /// </summary>
    /// <param name="state">状态</param>
    /// <param name="start">从当前下表往后隐藏 </param>
    private void SetColorItemActive(bool state, int start) {
        int count = colorItems.Count - start;
        for (int i = start; i < count; i++) {
            colorItems[i].SetActive(state);
        }
    }

    /// <summary>
    /// 设置当前布局容器的宽度
    /// </summary>
    /// <param name="count">颜色选择的个数</param>
    private void ResizeScrollRect(int count) {
        // Content width is item count times item width plus spacing, never narrower than the view:
        // 3 items of width 100 with spacing 10 give 330, so a 500-wide view keeps 500. The strip
        // is scrolled back to 0, and the pool must hold at least one item.
        float contentWidth = count * (colorItems[0].Width + space);
        float tmp = contentWidth > _width ? contentWidth : _width;
        _group.sizeDelta = new Vector2(tmp, _height);
        _group.anchoredPosition = Vector2.zero;
    }

    private void MoveScrollRect(int count) {
        float move = count * (colorItems[0].Width + space);
        // m is where the right edge of the first count slots sits relative to the view's left
        // edge. The strip shifts only when m falls outside 0 to _width, lining that edge up with
        // the view's right side; width 100, spacing 10, view 500 and count 6 give move 660, m 660
        // and a new x of -160.
        float m = move + _group.anchoredPosition.x;
        if (m <= 0 || m >= _width)//有重叠
        {
            move = move - _width;
            move = move < 0 ? 0 : move;
            _group.anchoredPosition = new Vector2(-move, 0);
        }
    }

    /// <summary>
    /// 颜色选择
    /// </summary>
    /// <param name="item"></param>
    private void ColorItemSelect(ColorItem item) {
        if (item == null) {     //null 主动调用清除选择
            if (selectItem != null) {
                selectItem.Selected(false);
            }
            selectItem = null;
            SelectModelColor(-1);
            return;
        }

        // Reselecting the current item does not deselect it; it opens the palette with the item's
        // material instead.
        if (selectItem != item) {
            if (selectItem != null) {
                selectItem.Selected(false);
            }

            selectItem = item;
            selectItem.Selected(true);
            SelectModelColor(selectItem.Num);
            // Picking a color always switches batch mode off.
            SetBatchSelect(false);
        } else {
            if (_palette != null) {
                _palette.ShowPalette(item.VoxMate);
            }
        }
    }

    /// <summary>
    /// 外包模型高亮控制
    /// </summary>
    /// <param name="num"></param>
    public void SelectModelColor(int num) {
        // -1 is stored when nothing is selected.
        PaintNum = num;
        SceneRoot.Instance.VM.BatMatchClear(); //自动清空其他选择
        SceneRoot.Instance.VM.BatMatch(PaintNum);
    }

    /// <summary>
    /// 调色盘颜色改变
    /// </summary>
    /// <param name="color"></param>
    public void PaletteCall(Color color) {
        // Palette edits apply only to the selected item; with no selection they are dropped.
        if (selectItem != null) {
            selectItem.UpdataMateColor(color);
        }
    }

    /// <summary>
    /// 从颜色选项bar中自动选择下一个补全的颜色点 
    /// </summary>
    /// <param name="index">-1为当前颜色 否则为具体某个</param>
    public void FullPaint(int index = -1, bool full = true, bool search = false) {
        // A negative index means the selected item, which may be null; otherwise the index must
        // lie within colorItems.
        ColorItem tempItem = index < 0 ? selectItem : colorItems[index];
        if (tempItem != null) {
            tempItem.FullPaint(full);

            // With search set, the selection moves to the next unfilled item and the strip scrolls
            // to show it.
            if (search) {
                MoveColorItemSelect(tempItem.Num);
            }
        }
    }

    /// <summary>
    /// 移动距离
    /// </summary>
    /// <param name="num"></param>
    private void MoveColorItemSelect(int num) {
        ColorItem temp = StepSelect(num); //移动布局
        if (temp != null) {
            ColorItemSelect(temp);
            // Num + 1 is passed as the slot count so the chosen item's right edge is brought into
            // view.
            MoveScrollRect(temp.Num + 1);
        }
    }

    /// <summary>
    /// 查找下一个可用的颜色平片
    /// </summary>
    /// <param name="num">当前颜色点</param>
    /// <returns></returns>
    private ColorItem StepSelect(int num) {
        ColorItem temp = null;

        // Searches after num first, then wraps to the start; the wrap scan includes num itself, so
        // an unfilled current item can be returned again, and null means every item is full. For
        // example, with 5 items, num 3 and only item 1 unfilled, item 4 is full, so the wrap finds
        // 1.
        if ((num = num + 1) < ItemCount)//后续查找
        {
            for (int i = num; i < ItemCount; i++) {
                if (!colorItems[i].Full) {
                    temp = colorItems[i];
                    break;
                }
            }
        }

        if (temp == null)//前续查找位补全颜色
        {
            for (int i = 0; i < ItemCount; i++) {
                if (!colorItems[i].Full) {
                    temp = colorItems[i];
                    break;
                }
            }
        }

        return temp;
    }

    /// <summary>
    /// 批量绘制通知所有颜色item
    /// </summary>
    /// <param name="state"></param>
    public void FullPaintAll(bool state) {
        // Covers hidden pooled items too, not only the ItemCount shown.
        for (int i = 0; i < colorItems.Count; i++) {
            colorItems[i].FullPaint(state);
        }
    }

    /// <summary>
    /// 选择颜色模型重置
    /// </summary>
    public void SetDefault() {
        PaintNum = -1;
        SetBatchSelect(false);
        ColorItemSelect(null);
    }

    public void SetFirstItem() {
        // Expects a non-empty pool; selecting this item also switches batch mode off.
        ColorItem item = colorItems[0];
        if (item != null) {
            ColorItemSelect(item);
        }
    }
	#endregion

	#region 验证视频的合法性
	public void ReviewBtnShow() {
		if (_reviewUI != null) {
			_reviewUI.ReviewBtnUIShow(true);
		}
	}
    #endregion

    public void SetAnimProgress(float value)
    {
        // Before the first confirm creates a ReviewUI, the value is ignored.
        if (_reviewUI!=null)
        {
            _reviewUI.AnimProgress(value);
        }
    }
}
