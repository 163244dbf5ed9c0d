/*
 * Plays a list of sprites on this object's Image from a coroutine, after an initial Delay, one
 * frame every FrameTime seconds, looping back to the first sprite. Playing is set by the coroutine
 * and blocks a second Play; Pause leaves the coroutine running but freezes the frame, and Stop
 * ends the coroutine and resets index and both flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 局部刷新，图片动画
/// 功能：贴图序列播放，支持：帧播放速度，开始播放帧数，
/// </summary>
public class UIFrameAnim : MonoBehaviour
{
    #region 成员变量
    /// <summary>
    /// 图片组件
    /// </summary>
    Image _image;
    /// <summary>
    /// 协程Coroutine
    /// </summary>
    Coroutine _cor;
    /// <summary>
    /// 帧时间
    /// </summary>
    [Tooltip("动画帧时间")]
    public float FrameTime = 0.03f;
    /// <summary>
    /// 延迟播放
    /// </summary>
    [Tooltip("动画播放初始延迟秒数")]
    public float Delay;
    /// <summary>
    /// 动画播放帧
    /// </summary>
    [Tooltip("动画播放帧")]
    public List<Sprite> Sprites = new List<Sprite>();
    /// <summary>
    /// 播放中
    /// </summary>
    [Tooltip("动画播放中")]
    public bool Playing;
    /// <summary>
    /// 播放暂停
    /// </summary>
    [Tooltip("动画播放暂停")]
    public bool Pausing;
    /// <summary>
    /// 起始帧
    /// </summary>
    [Tooltip("动画播放起始帧")]
    public int index;

    #endregion


    #region 生命周期
    void Start()
    {

        _image = transform.GetComponent<Image>();
    }

    #endregion

    #region 有参函数
    /// <summary>
    /// 播放动画
    /// </summary>
    /// <param name="index">起始帧数</param>
    public void Play(int index = 0)
    {
        if (!Playing)
        {
            // The start frame must be below Sprites.Count, or the first indexer read throws.
            this.index = index;
            _cor = StartCoroutine(Anim());
        }
    }

    /// <summary>
    /// 暂停动画
    /// </summary>
    public void Pause()
    {
        Pausing = true;
    }

    /// <summary>
    /// 停止动画
    /// </summary>
    public void Stop()
    {
        if (Playing)
        {
            if (_cor != null)
            {
                StopCoroutine(_cor);
                Playing = Pausing = false;
                index = 0;
                _cor = null;
            }
        }
    }
    #endregion

    #region 协程
    /// <summary>
    /// 动画协程
    /// </summary>
    /// <returns></returns>
    IEnumerator Anim()
    {
        Playing = true;
        yield return new WaitForSeconds(Delay);

        while (Sprites.Count > 0)
        {
            if (!Pausing)
            {
                if (Sprites[index] != null)
                {
                    _image.sprite = Sprites[index];
                }
                // Wraps after the last sprite: with 3 sprites, index 2 becomes 3, which is not
                // below Count, so it goes back to 0. Null entries are skipped but still take a
                // frame slot.
                index = (++index) >= Sprites.Count ? 0 : index;
            }
            // The wait also runs while paused, so a paused animation keeps polling every
            // FrameTime.
            yield return new WaitForSeconds(FrameTime);
        }
        Playing = false;
    }
    #endregion
}
