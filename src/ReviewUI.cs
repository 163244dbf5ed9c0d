/*
 * Runs the review screen, which has a top button group and a bottom share group that slide in and
 * out, a loading progress frame, and share buttons that start a scene review capture for a chosen
 * platform. GetComponent records each group's rest position and parks it 500 units off screen.
 * DoTransLocalMove later slides between that rest position and an offset one. ReviewBtnUIShow
 * treats the menus and the progress frame as opposite states, and video reviews hide the menus. A
 * share click stores the platform, starts the review, and asks SceneRoot for a shot whose callback
 * picks the UnityAPI share call.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;


public class ReviewUI : UIForm
{
    Button _backBtn;
    Button _initBtn;
    Button _homeBtn;

    Transform _shareBtnDummy;
    Transform _btnDummy;

    Button _downloadBtn;
    Button _insBtn;
    Button _faceBtn;
    Button _moreBtn;

    public UnityAction<bool> Action;
    SliderBtn _sliderBtn;
    SharePlatform _shareType;
    Progress anim;

    Vector3 _sharePrePos = Vector3.zero;
    Vector3 _btnDummyPrePos = Vector3.zero, _tarBtnDummyPos = Vector3.zero;
    Vector3 _scale = Vector3.one * 0.8f;

    public ReviewUI(Transform t) : base(t)
    {

    }

    protected override void SetPath()
    {
        // Names the asset bundle and the asset that UIForm loads this form from.
        _ABPath = "res/reviewui";
        _AssetPath = "ReviewUI";
    }

    protected override void GetPrefabs(Assets asset)
    {
        base.GetPrefabs(asset);
    }

    protected override void GetComponent()
    {
        GetTopBtnMenu();
        GetShareBtnMenu();
        anim = new Progress(transform.Find("LoadingFrame"));
        anim.SetActive(false);

        SetUILayer(UILayers.Upper);
    }

    void GetTopBtnMenu()
    {
        _btnDummy = transform.Find("BtnDummy");
        _tarBtnDummyPos = _btnDummyPrePos = _btnDummy.localPosition;
        // The rest position is saved first, then the group is moved 500 up so it starts hidden. A
        // rest y of 0 is parked at 500.
        _btnDummy.localPosition = new Vector3(_btnDummyPrePos.x, _btnDummyPrePos.y + 500, _btnDummyPrePos.z);

        _backBtn = GetBtn(_btnDummy, "Button_Back");
        _initBtn = GetBtn(_btnDummy, "Button_Shape");
        _homeBtn = GetBtn(_btnDummy, "Button_Home");
    }

    void GetShareBtnMenu()
    {
        _shareBtnDummy = transform.Find("ShareBtn");

        _sliderBtn = new SliderBtn(_shareBtnDummy.Find("PictureOrVideoBtn"));
        // The picture-or-video switch is shown only where UnityAPI reports video support.
        // ShowShareUI reads its state.
        _sliderBtn.SetActive(UnityAPI.SupportVideo());

        _sharePrePos = _shareBtnDummy.localPosition;
        // The share group is parked 500 below its rest position, the mirror of the top group.
        _shareBtnDummy.localPosition = new Vector3(_sharePrePos.x, _sharePrePos.y - 500, _sharePrePos.z);

        _downloadBtn = GetBtn(_shareBtnDummy, "Download");
        _insBtn = GetBtn(_shareBtnDummy, "Ins");
        _faceBtn = GetBtn(_shareBtnDummy, "Facebook");
        _moreBtn = GetBtn(_shareBtnDummy, "More");
    }

    /// <summary>
    /// Hides the Instagram and Facebook buttons and spreads the remaining two buttons to x = −200
    /// and x = 200.
    /// </summary>
    void ReShowShareBtn()
    {
        _insBtn.gameObject.SetActive(false);
        _faceBtn.gameObject.SetActive(false);

        RectTransform rect = (RectTransform)_downloadBtn.transform;
        rect.anchoredPosition = new Vector2(-200, rect.anchoredPosition.y);

        rect = (RectTransform)_moreBtn.transform;
        rect.anchoredPosition = new Vector2(200, rect.anchoredPosition.y);
    }

    protected override void AddEvent()
    {
        AddBtnEvent(_backBtn, BackBtnCall);
        AddBtnEvent(_initBtn, InitBtnCall);
        AddBtnEvent(_homeBtn, HomeBtnCall);
        AddBtnEvent(_downloadBtn, DownloadBtnCall);
        AddBtnEvent(_insBtn, ShareInsBtnCall);
        AddBtnEvent(_faceBtn, ShareFacebookBtnCall);
        AddBtnEvent(_moreBtn, MoreBtnCall);

        EventMgr.Instance.RegisterLinkEvent(EventID.RETURNBTNCALL, ReturnBtnLinkCall);

    }

    protected bool ReturnBtnLinkCall(bool state)
    {
        if (state && gameObject.activeSelf)
        {
            // Only hides the form. The button groups are not slid back off screen here.
            SetActive(false);
            state = false;
        }
        return state;
    }

    Button GetBtn(Transform t, string name)
    {
        return t.Find(name).GetComponent<UnityEngine.UI.Button>();
    }

    public void BackBtnCall()
    {
        if (Action != null)
        {
            // Passes false to the owner's callback, while the home button passes true. Nothing
            // happens if no callback is set.
            Action(false);
        }
    }

    public void InitBtnCall()
    {
        DoScale(_initBtn.transform, _scale, Vector3.one, null, 0.2f, Ease.OutBack);
        SceneRoot.Instance.VM.SetModelDefault(true);
    }

    public void HomeBtnCall()
    {
        DoScale(_homeBtn.transform, _scale, Vector3.one, null, 0.2f, Ease.OutBack);

        if (Action != null)
        {
            Action(true);
        }
    }

    void ShareBtnPlay(bool state)
    {
        Vector3 pos = _shareBtnDummy.localPosition;
        // The hidden target is computed from the current position each time. A group at rest y
        // −800 slides to −1300.
        DoTransLocalMove(state, _shareBtnDummy, _sharePrePos, new Vector3(pos.x, pos.y - 500f, pos.z));
    }

    /// <summary>
    /// When true, this lowers the top group's rest target by height (−300 by default) and moves it
    /// there immediately. When false, it restores the original rest target for the next show.
    /// </summary>
    public void SetBtnDummyPos(bool state, float height = -300)
    {
        if (state)
        {
            Vector3 pos = _btnDummyPrePos;
            _btnDummy.localPosition = _tarBtnDummyPos = new Vector3(pos.x, pos.y + height, pos.z);
        }
        else
        {
            _tarBtnDummyPos = _btnDummyPrePos;
        }
    }

    void BtnDummyPlay(bool state)
    {
        Vector3 pos = _btnDummy.localPosition;
        DoTransLocalMove(state, _btnDummy, _tarBtnDummyPos, new Vector3(pos.x, pos.y + 500f, pos.z));
    }

    /// <summary>
    /// When showing, a group not already at prePos is first snapped to tarPos, so it always slides
    /// in from the offset. When hiding, it slides to tarPos. The optional callback runs when the
    /// tween completes.
    /// </summary>
    void DoTransLocalMove(bool state, Transform t, Vector3 prePos, Vector3 tarPos, UnityAction call = null,
        float time = 0.5f, Ease ease = Ease.OutExpo)
    {
        Vector3 exePos;
        if (state)
        {
            exePos = prePos;
            if (t.localPosition != prePos)
            {
                t.localPosition = tarPos;
            }

        }
        else
        {
            exePos = tarPos;
        }
        t.DOLocalMove(exePos, time).SetEase(ease).OnComplete(() =>
        {
            if (call != null)
            {
                call.Invoke();
            }
        });

    }

    public void Play(bool state)
    {
        // Activates or deactivates the form and slides both groups in the same call.
        SetActive(state);
        ShareBtnPlay(state);
        BtnDummyPlay(state);
    }

    public void ReviewBtnUIShow(ReviewType rt)
    {
        // Video reviews hide the menus and show the progress frame, and every other type shows the
        // menus.
        ReviewBtnUIShow(rt != ReviewType.Video);
    }

    public void ReviewBtnUIShow(bool state = true)
    {
        ShareBtnPlay(state);
        BtnDummyPlay(state);
        PlayAnimProgress(!state);
    }

    public void PlayAnimProgress(bool state)
    {
        if (state)
        {
            // The progress frame is reset only when it is being shown.
            anim.Init();
        }
        anim.SetActive(state);
    }

    public void AnimProgress(float value)
    {
        anim.SetFloat(value);
    }

    public void StartReview(ReviewType rt = ReviewType.Defualt)
    {
        // Skips everything when the form has no transform.
        if (transform != null)
        {
            SetActive(true);
            SceneRoot.Instance.VM.StartReview(rt);
            ReviewBtnUIShow(rt);
        }
    }

    protected void DownloadBtnCall()
    {
        // The share action is passed as the callback of the same scale tween that runs on the
        // button.
        DoScale(_downloadBtn.transform, _scale, Vector3.one, () =>
        {
            ShowShareUI(SharePlatform.LocalSave);
        }, 0.2f, Ease.OutBack);
    }

    protected void ShareInsBtnCall()
    {
        DoScale(_insBtn.transform, _scale, Vector3.one, () =>
        {
            ShowShareUI(SharePlatform.Instagram);
        }, 0.2f, Ease.OutBack);
    }

    protected void ShareFacebookBtnCall()
    {
        DoScale(_faceBtn.transform, _scale, Vector3.one, () =>
        {
            ShowShareUI(SharePlatform.Facebook);
        }, 0.2f, Ease.OutBack);
    }

    protected void MoreBtnCall()
    {
        DoScale(_moreBtn.transform, _scale, Vector3.one, () =>
        {
            ShowShareUI(SharePlatform.Defualt);
        }, 0.2f, Ease.OutBack);
    }

    void ShowShareUI(SharePlatform type)
    {
        _shareType = type;
        // The platform is stored for ShotCall. Without a slider the state defaults to false.
        ShareVideoOrPicture(_sliderBtn != null ? _sliderBtn.State : false);
    }

    void ShareVideoOrPicture(bool imageOrvideo)
    {
        // true starts a Picture review and false a Video review, and the same flag is passed to
        // ReviewShot together with ShotCall.
        StartReview(imageOrvideo ? ReviewType.Picture : ReviewType.Video);
        SceneRoot.Instance.ReviewShot(ShotCall, imageOrvideo);
    }

    void ShotCall(bool image)
    {
        // Chooses between the UnityAPI video and image share calls by the flag ReviewShot reports,
        // using the platform stored by ShowShareUI.
        if (image)
        {
            UnityAPI.ShareVideo(_shareType);
        }
        else
        {
            UnityAPI.ShareImage(_shareType);
        }
    }

}
