/*
 * Builds a horizontal strip of background-colour swatches inside a ScrollRect, lets the user
 * select one, applies its colour and stores its index per model name. GetComponent must run first.
 * InitItem measures the viewport and the template child, CreateItem clones a prefab for each
 * four-byte RGBA group of ColorData and sizes the content, and ActiveItems hides swatches far from
 * the visible range at startup and on every scroll. A swatch click goes through ItemCall to
 * SelectItem, which owns the single highlighted item. Open needs a selection from SetSelect first,
 * because it scrolls to and animates from the selected item's Id.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BGColorUI : UIBase
{
    /// <summary>
    /// CreateItem reads this four bytes per swatch as R, G, B, A. The count comes from Length
    /// &gt;&gt; 2, so up to three trailing bytes beyond a full group are ignored.
    /// </summary>
    public readonly byte[] ColorData = new byte[]
    {
        0x00, 0x00, 0x00, 0xff, 0xeb, 0x4e, 0x48, 0xff, 0xff, 0x8d, 0x8d, 0xff, 0xff, 0xc2, 0x3a, 0xff, 0xff, 0xd9, 0x5b, 0xff, 0xff, 0xd7, 0x7d, 0xff,
        0xff, 0xe9, 0xa2, 0xff, 0xc2, 0xd4, 0x15, 0xff, 0xc0, 0xe9, 0x7b, 0xff, 0xb8, 0xf4, 0x53, 0xff, 0xd3, 0xff, 0x89, 0xff, 0xef, 0xf4, 0xba, 0xff,
        0x03, 0xa9, 0xf4, 0xff, 0x4f, 0xc1, 0xf5, 0xff, 0x84, 0xd3, 0xf8, 0xff, 0xb8, 0xe4, 0xf9, 0xff, 0xc4, 0x56, 0xec, 0xff, 0xee, 0xba, 0xfa, 0xff,
        0x5a, 0xb1, 0xab, 0xff, 0x5b, 0xe0, 0xd8, 0xff, 0x9e, 0xf4, 0xef, 0xff,
    };

    private UnityEngine.UI.Button _closeBtn;
    private ScrollRect _scroll;
    /// <summary>
    /// Stays null until the first SelectItem call. BGColor and Open dereference it, so a selection
    /// must exist before either is used.
    /// </summary>
    private BGColorItem _selectItem;
    private List<BGColorItem> itemList;

    private RectTransform _rectContent;
    /// <summary>
    /// Holds the viewport width, taken from the content rect before CreateItem resizes it.
    /// _maxWidth is the farthest scroll offset, which is content width minus this.
    /// </summary>
    private float _minWidth;
    private float _maxWidth;
    private float _contentWidth;
    private float _itemWidth;
    private float _itemHalfWidth;
    private float _itemHeight;

    private bool _isOpen;
    /// <summary>
    /// Sets how many swatches PlayItem animates. InitItem sets it to how many whole items fit in
    /// the viewport, and CreateItem caps it at the item count.
    /// </summary>
    private int _animCount;
    private readonly float _padding = 30;
    private readonly float _space = 12;

    private string _modelName = string.Empty;

    public BGColorUI(Transform t) : base(t)
    {

    }

    /// <summary>
    /// Throws a NullReferenceException if nothing has been selected yet.
    /// </summary>
    public Color BGColor { get { return _selectItem.BGColor; } }

    protected override void GetComponent()
    {
        itemList = new List<BGColorItem>();
        _closeBtn = transform.Find("CloseMask").GetComponent<UnityEngine.UI.Button>();
        Transform content = transform.Find("BGColorUI");
        _scroll = content.GetComponent<ScrollRect>();

        // The static dummy is shared by every BGColorItem and must be set before CreateItem, since
        // DoPlay parents items to it.
        BGColorItem.AnimDummy = content.Find("AnimDummy");
        _rectContent = (RectTransform)content.Find("Content");

        // The order matters: InitItem sets the item sizes and the template entry that CreateItem's
        // positions and ids build on, and ActiveItems needs _contentWidth from CreateItem.
        InitItem();
        CreateItem();
        ActiveItems();

    }

    protected override void AddEvent()
    {
        AddBtnEvent(_closeBtn, CloseBtnCall);
        _scroll.onValueChanged.AddListener(ScrollRectCall);

        EventMgr.Instance.RegisterLinkEvent(EventID.RETURNBTNCALL, ReturnBtnLinkCall);
    }

    void CloseBtnCall()
    {
        Close();
    }

    /// <summary>
    /// Closes only when the incoming state is true and the panel is open, and then returns false.
    /// Otherwise it returns state unchanged.
    /// </summary>
    bool ReturnBtnLinkCall(bool state)
    {
        if (state && _isOpen)
        {
            Close();
            state = false;
        }
        return state;
    }

    void InitItem()
    {
        _minWidth = _rectContent.rect.width;
        RectTransform item = (RectTransform)_rectContent.GetChild(0);

        _itemHeight = item.rect.height;
        _itemWidth = item.rect.width;
        _itemHalfWidth = _itemWidth * 0.5f;

        // For example, a 600-wide viewport and 100-wide items give 6.
        _animCount = Mathf.FloorToInt(_minWidth / _itemWidth);

        // The existing first child becomes the white entry with id 0. Its x equals
        // CalculatePos(0), so the cloned items continue the same spacing.
        itemList.Add(new BGColorItem(item, new Vector3(_padding + _itemHalfWidth, 0, 0), Color.white, 0, ItemCall));

    }

    void ScrollRectCall(Vector2 data)
    {
        ActiveItems(data.x);
    }

    /// <summary>
    /// Keeps active only the items whose default x lies within one viewport width either side of
    /// scale × content width. For example, scale 0.5, content 2000 and viewport 600 keep x from 400
    /// to 1600. With the default scale of 0, only the first viewport width is shown.
    /// </summary>
    void ActiveItems(float scale = 0)
    {
        float tarPos = scale * _contentWidth;
        float prePos = tarPos - _minWidth;
        float nextPos = tarPos + _minWidth;
        BGColorItem item;
        for (int i = 0; i < itemList.Count; i++)
        {
            item = itemList[i];
            if (item.DefualtPos.x >= prePos && item.DefualtPos.x <= nextPos)
            {
                item.SetActive(true);
            }
            else
            {
                item.SetActive(false);
            }
        }
    }

    void ItemCall(BGColorItem item)
    {
        SelectItem(item);
    }

    void SelectItem(BGColorItem item)
    {
        // Reselecting the current item does nothing, so it does not save again or reapply the
        // colour.
        if (_selectItem != item)
        {
            if (_selectItem != null)
            {
                _selectItem.Select(false);
            }
            _selectItem = item;
            _selectItem.Select(true);
            // Applies the colour globally and saves the id under the current model name.
            // _modelName is empty until SetSelect(string) has run.
            BackgroundCfg.Instance.SetBGColor(_selectItem.Id, _selectItem.BGColor);
            UserDataMgr.Instance.SetBGColor(_modelName, _selectItem.Id);
        }
    }

    void CreateItem()
    {
        BGColorItem tempItem;
        Vector3 newPos = Vector3.zero;
        GameObject itemPrefab = Resources.Load<GameObject>("ui/BGColorItem");
        for (int i = 0, imax = (ColorData.Length >> 2); i < imax; i++)
        {
            int index = i << 2;
            // itemList.Count equals the id the new item gets. With padding 30, space 12 and width
            // 100, id 1 lands at 30 + 112 + 50 = 192, which is the item's centre.
            newPos.x = CalculatePos(itemList.Count, true);
            Color32 col = new Color32(ColorData[index], ColorData[index + 1], ColorData[index + 2], ColorData[index + 3]);
            tempItem = new BGColorItem(UnityEngine.Object.Instantiate(itemPrefab).transform, newPos, col, itemList.Count, ItemCall);
            tempItem.SetParent(_rectContent, newPos);
            tempItem.SetScale(Vector3.one);
            itemList.Add(tempItem);
        }
        _animCount = _animCount < itemList.Count ? _animCount : itemList.Count;
        // Equals padding on both sides plus N items and N − 1 gaps. For 3 items of width 100 that
        // is 30 + 336 + 30 − 12 = 384.
        _contentWidth = CalculateLength(itemList.Count) + _padding - _space;
        _maxWidth = _contentWidth - _minWidth;
        _rectContent.sizeDelta = new Vector2(_contentWidth, _itemHeight);
    }

    float CalculatePos(int i, bool padding = true)
    {
        var len = ((_itemWidth + _space) * Mathf.Clamp(i, 0, itemList.Count)) + _itemHalfWidth;
        return padding ? _padding + len : len;
    }

    float CalculateLength(int i)
    {
        return _padding + ((_itemWidth + _space) * Mathf.Clamp(i, 0, itemList.Count));
    }

    /// <summary>
    /// Shifts the content left so that item id starts one gap from the viewport edge. For id 2 with
    /// the sizes above, len = 30 + 224 − 12 = 242, while the item's left edge is at 254. Id 0 gives
    /// 0.
    /// </summary>
    public void RepositionContent(int id, bool limit = false)
    {
        Vector2 tar = _rectContent.anchoredPosition;
        var len = CalculateLength(id) - (id > 0 ? _space : _padding);
        // With limit set, offsets past _maxWidth are capped, and offsets smaller than one viewport
        // width snap back to 0.
        tar.x = -(limit ? (len > _maxWidth ? _maxWidth : (len < _minWidth ? 0 : len)) : len);
        _rectContent.anchoredPosition = tar;
    }

    public void SetSelect(int id = 0)
    {
        // Clamping maps a stored id outside the list onto the first or last item.
        SelectItem(itemList[Mathf.Clamp(id, 0, itemList.Count - 1)]);
    }

    public void SetSelect(string name)
    {
        _modelName = name;
        SetSelect(UserDataMgr.Instance.GetBGColor(_modelName));
    }

    /// <summary>
    /// Delays build up as 0.08, 0.15, 0.21, and so on, because each step adds 0.01 less. The
    /// animation starts at index and covers at most _animCount items.
    /// </summary>
    void PlayItem(int index = 0)
    {
        int count = itemList.Count - index;
        count = count > _animCount ? _animCount : count;
        float delay = 0;
        for (int i = 0; i < count; i++)
        {
            delay += 0.08f - (i * 0.01f);
            itemList[index + i].DoPlay(delay);
        }
    }

    public void Open()
    {
        // Toggles, so calling Open while the panel is already open closes it without animating.
        _isOpen = !_isOpen;
        SetActive(_isOpen);

        if (_isOpen)
        {
            RepositionContent(_selectItem.Id);
            PlayItem(_selectItem.Id);
        }

    }

    public void Close()
    {
        _isOpen = false;
        SetActive(_isOpen);
    }
}

/// <summary>
/// A single swatch. It keeps its colour, its id in BGColorUI's list and its layout position, and
/// reports clicks through the action it is given.
/// </summary>
class BGColorItem : UIBase
{
    /// <summary>
    /// Static, so every swatch flies in from the same point. BGColorUI sets it.
    /// </summary>
    public static Transform AnimDummy;

    private UnityEngine.UI.Button _btn;
    private Image _bg;
    private Image _selectBg;
    private GameObject _select;

    public Color BGColor { get; private set; }
    public int Id { get; private set; }
    public Vector3 DefualtPos { get; private set; }

    readonly UnityAction<BGColorItem> _action;
    readonly Vector3 scale = Vector3.one * 0.8f;
    /// <summary>
    /// The body uses _bg and _selectBg, which GetComponent assigns, so they must already be set
    /// when this runs.
    /// </summary>
    public BGColorItem(Transform t, Vector3 localPos, Color color, int id, UnityAction<BGColorItem> action) : base(t)
    {
        _bg.color = BGColor = color;
        // Black is replaced by white so the highlight stays visible. Color * 0.8 scales alpha too,
        // so white becomes (0.8, 0.8, 0.8, 0.8).
        _selectBg.color = (color == Color.black ? Color.white : color) * 0.8f;
        Id = id;
        _action = action;

        transform.localPosition = DefualtPos = localPos;
    }

    protected override void GetComponent()
    {
        _btn = transform.GetComponent<UnityEngine.UI.Button>();
        _bg = transform.GetComponent<Image>();
        _select = transform.GetChild(0).gameObject;
        _selectBg = _select.transform.GetComponent<Image>();
        // Every swatch starts unhighlighted. Select only toggles child 0 when the state actually
        // changes.
        Select(false);
    }

    protected override void AddEvent()
    {
        AddBtnEvent(_btn, BtnCall);
    }

    protected void BtnCall()
    {
        // Pops the swatch from 0.8 to full scale before the callback runs.
        DoScale(transform, scale, Vector3.one, null, 0.2f, Ease.OutBack);

        if (_action != null)
        {
            _action.Invoke(this);
        }

    }

    public void Select(bool state)
    {
        if (_select.activeSelf != state)
        {
            _select.SetActive(state);
        }
    }

    public void SetScale(Vector3 scale)
    {
        transform.localScale = scale;
    }

    public void SetParent(Transform parent, Vector3 localPos)
    {
        transform.SetParent(parent);
        SetLocalPos(localPos);
    }

    public void SetLocalPos(Vector3 localPos)
    {
        transform.localPosition = localPos;
    }
    public void SetPos(Vector3 pos)
    {
        transform.position = pos;
    }

    /// <summary>
    /// Reparenting to AnimDummy and zeroing the position puts the item at the dummy's world spot.
    /// Reparenting back with worldPositionStays keeps it there, then it tweens to DefualtPos.
    /// SetActive is needed because ActiveItems may have hidden it.
    /// </summary>
    public void DoPlay(float delay, float t = 0.2f, Ease ease = Ease.InBack)
    {
        Transform parent = transform.parent;
        transform.SetParent(AnimDummy);
        transform.localPosition = Vector3.zero;
        transform.SetParent(parent, true);
        SetActive(true);
        transform.DOLocalMove(DefualtPos, t).SetDelay(delay).SetEase(ease);
    }

    /// <summary>
    /// Computes luma with weights 0.3/0.59/0.11 and returns true above 0.91. White gives 1.0, which
    /// is true, and pure yellow gives 0.89, which is false.
    /// </summary>
    bool IsBlack(Color col)
    {
        float y = col.r * 0.3f + col.g * 0.59f + col.b * 0.11f;
        return y > 0.91f;
    }
}
