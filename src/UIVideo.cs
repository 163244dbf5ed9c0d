/*
 * Tutorial carousel: each child under the first child becomes a video page, filled with a
 * localized title and tip and a clip chosen by the same index. A ScrollStep component reports the
 * page the scroll settles on; a change of page pauses the previous video, plays the new one and
 * raises ScrollStepAction with the page index. Clips come from Resources in LoadVideo, or from a
 * StreamingAssets bundle through LoadVideoWWW and LoadCall.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.Events;
using System.Collections.Generic;

public class UIVideo : UIBase
{
    /// <summary>
    /// These three arrays are matched by page index, so the page count must not exceed their length
    /// of four.
    /// </summary>
    private readonly string[] videoNames = new string[] { "tutorial_1", "tutorial_2", "tutorial_3", "tutorial_4" };
    private readonly string[] title = new string[] {"Coloring & zooming", "Move & rotate", "Consecutive coloring", "Custom colors" };
    private readonly string[] tips = new string[] { "Pinch to zoom in and out. Tap a block of the same number to color", "Use two fingers to move and one finger to rotate", "Long press and slide to color consecutively", "Tap the selected color to choose a custom color" };

    public UIVideo(GameObject o) : base(o)
    {
    }

    public UIVideo(Transform t) : base(t)
    {
    }

    #region 成员变量
    List<UIVideoItem> list;
    UIVideoItem current;
    ScrollStep _scrollStep;
    /// <summary>
    /// Starting at -1 makes the first settled page, including page 0, count as a change.
    /// </summary>
    int _index = -1;
    /// <summary>
    /// 停止滑动事件
    /// </summary>
    public UnityAction<int> ScrollStepAction;
    #endregion


    #region 重写函数
    protected override void GetComponent()
    {
        _scrollStep = transform.GetComponent<ScrollStep>();


        _scrollStep.Init();
        GetVideoItem();
    }
    protected override void AddEvent()
    {
        _scrollStep.EndSlowAtionCall = ScrollStepCall;
    }
    #endregion

    #region 私有函数

    void ScrollStepCall(int index)
    {
        if (_index != index)
        {
            _index = index;
            Play(index);
            ExcuteEvent();
        }
    }

    /// <summary>
    /// 获取video对象
    /// </summary>
    void GetVideoItem()
    {
        Transform parent = transform.GetChild(0);
        int count = parent.childCount;
        list = new List<UIVideoItem>(count);
        for (int i = 0; i < count; i++)
        {
            UIVideoItem item = new UIVideoItem(parent.GetChild(i));
            // Only the first two pages play on awake; every page loops and does not wait for its
            // first frame.
            item.InitSet(MultiLanguage.Instance.GetLang(title[i]), MultiLanguage.Instance.GetLang(tips[i]), i<2, false, true);
            list.Add(item);
        }

        LoadVideo();
    }

    protected void LoadVideo()
    {
        for (int i = 0; i < list.Count; i++)
        {
            var vc = Resources.Load<VideoClip>("video/"+ videoNames[i]);
            list[i].SetClips(vc);
        }
    }

    protected void LoadVideoWWW()
    {
        LoadAssetsMgr.Instance.LoadFromStreamAssets("res/video", LoadCall, false, null);
    }

    void LoadCall(Assets asset)
    {

        for (int i = 0; i < list.Count; i++)
        {
            var vc = asset.Asset.LoadAsset<VideoClip>(videoNames[i]);
            list[i].SetClips(vc);
        }
    }
    #endregion


    #region 公共函数
    public void SetStepPlay(int index)
    {
        _scrollStep.SetScrollStep(index);
    }

    public void Play(int index)
    {
        if (current!=null)
        {
            // Pause keeps the old page on its current frame, so coming back to it resumes rather
            // than restarts it.
            current.Pause();
        }
        current = list[index];
        current.Play();
    }

    public void Stop()
    {
        if (current!=null)
        {
            current.Stop();
        }
    }

    public void ExcuteEvent()
    {
        if(ScrollStepAction!=null)
        {
            ScrollStepAction(_index);
        }
    }
    #endregion
}
