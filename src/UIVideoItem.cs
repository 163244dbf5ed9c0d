/*
 * One tutorial page: a title and tip text under the first child and a VideoPlayer on the page
 * itself, added during lookup if missing. InitSet configures playback flags and texts, SetClips
 * assigns and prepares a clip, and Play, Pause and Stop forward to the player.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

class UIVideoItem : UIBase
{
    public UIVideoItem(Transform t) : base(t)
    {
    }

    public UIVideoItem(GameObject o) : base(o)
    {
    }


    #region 成员变量
    Text _title;
    Text _tips;
    VideoPlayer _vPlayer;
    #endregion


    #region 重写函数
    protected override void GetComponent()
    {
        Transform parent = transform.GetChild(0);
        _title = parent.Find("Title").GetComponent<Text>();
        _tips = parent.Find("Tips").GetComponent<Text>();
        _vPlayer = transform.GetComponent<VideoPlayer>();
        if (_vPlayer == null)
        {
            _vPlayer = gameObject.AddComponent<VideoPlayer>();
        }

    }
    #endregion

    #region 公共函数 

    /// <summary>
    /// 初始化设置
    /// </summary>
    /// <param name="title"></param>
    /// <param name="tipes"></param>
    /// <param name="awakeplay"></param>
    /// <param name="waitfirst"></param>
    /// <param name="loop"></param>
    public void InitSet(string title, string tipes, bool awakeplay = true, bool waitfirst = false, bool loop = true)
    {
        _vPlayer.playOnAwake = awakeplay;
        _vPlayer.waitForFirstFrame = waitfirst;
        _vPlayer.isLooping = loop;
        _title.text = title;
        _tips.text = tipes;
    }
    /// <summary>
    /// 设置视频
    /// </summary>
    /// <param name="vc">视频</param>
    public void SetClips(VideoClip vc)
    {
        _vPlayer.clip = vc;
        // Prepare starts loading ahead of Play so the first frame can show sooner; it is skipped
        // when the player already reports prepared.
        if (!_vPlayer.isPrepared)
        {
            _vPlayer.Prepare();
        }
    }

    /// <summary>
    /// 播放
    /// </summary>
    public void Play()
    {
        _vPlayer.Play();
    }

    /// <summary>
    /// 停止并从起始帧播放
    /// </summary>
    public void Stop()
    {
        // Unlike Pause, Stop resets playback so the next Play begins from the first frame.
        _vPlayer.Stop();
    }
    /// <summary>
    /// 暂停停留在当前帧
    /// </summary>
    public void Pause()
    {
        _vPlayer.Pause();
    }
    #endregion
}
