/*
 * Shows a step-by-step help video panel with a skip button. The video view and tick indicator are
 * built lazily on the first Play, and each step of the video updates the matching tick. Close
 * stops the video if it exists and hides the panel, and the return-button event closes the panel
 * only while it is visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpUI : UIBase
{
    UnityEngine.UI.Button _skipBtn;
    Text _btnTxt;
    Ticks _ticks;
    UIVideo _uiVideo;
    bool init;

    public HelpUI(GameObject o) : base(o)
    {

    }

    public HelpUI(Transform t) : base(t)
    {

    }

    protected override void GetComponent()
    {
        _skipBtn = transform.Find("BG/SkipBtn").GetComponent<UnityEngine.UI.Button>();
        _btnTxt = _skipBtn.transform.Find("Text").GetComponent<Text>();

        _btnTxt.text = MultiLanguage.Instance.GetLang("Skip");
    }

    protected override void AddEvent()
    {
        AddBtnEvent(_skipBtn, SkipBtnCall);

        EventMgr.Instance.RegisterLinkEvent(EventID.RETURNBTNCALL, ReturnBtnLinkCall);
    }

    void SkipBtnCall()
    {
        Close();
    }

    public void InitVideo()
    {
        // The guard makes repeat calls reuse the same UIVideo and Ticks, so the step callback is
        // wired only once.
        if (!init)
        {
            init = true;
            _uiVideo = new UIVideo(transform.Find("BG/VideoView"));
            _uiVideo.ScrollStepAction = UIVideoCall;
            _ticks = new Ticks(transform.Find("BG/Ticks"));
        }
    }

    void UIVideoCall(int index)
    {
        _ticks.SetTick(index);
    }

    public void Play(int index = 0)
    {
        InitVideo();
        _uiVideo.SetStepPlay(index);
        SetActive(true);
    }

    public void Close()
    {
        // Close can run before any Play, when no video exists yet.
        if (_uiVideo != null)
        {
            _uiVideo.Stop();
        }
        SetActive(false);
    }
    bool ReturnBtnLinkCall(bool state)
    {
        // Consumes the event by returning false only when it actually closes a visible panel.
        if (state && gameObject.activeSelf)
        {
            Close();
            state = false;
        }
        return state;
    }
}
