using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// UV动画 局部刷新
/// </summary>
public class UVAnim : MonoBehaviour
{
    #region 成员变量
    /// <summary>
    /// 图片
    /// </summary>
    [Tooltip("Image")]
    public Image _image;
    /// <summary>
    /// 材质
    /// </summary>
    [Tooltip("Material")]
    public Material _mate;
    /// <summary>
    /// 播放帧数
    /// </summary>
    [Tooltip(" Playing Frame Index")]
    public int _index;
    /// <summary>
    /// 播放总数
    /// </summary>
    [Tooltip("Frame Count")]
    public int _frameCount = 1;
    /// <summary>
    /// 循环播放
    /// </summary>
    [Tooltip("Loop")]
    public bool Loop = true;
    /// <summary>
    /// 行数
    /// </summary>
    [Tooltip("UV Row,Col")]
    public int _row;
    /// <summary>
    /// 列数
    /// </summary>
    [Tooltip("UV Row,Col")]
    public int _col;
    /// <summary>
    /// 开始播放
    /// </summary>
    [Tooltip("Play On Start")]
    public bool PlayOnAwake =true;
    /// <summary>
    /// 间隔时间
    /// </summary>
    [Tooltip("Frame Span")]
    public float SpanTime = .2f;
    /// <summary>
    /// 播放时间
    /// </summary>
    [Tooltip("Play Speed")]
    public float Speed = 1.0f;


    /// <summary>
    /// 间隔
    /// </summary>

    protected float _deltaTime;
    /// <summary>
    /// 播放标志
    /// </summary>
    protected bool _flag;

    /// <summary>
    /// 开始播放事件
    /// </summary>
    public UnityAction PlayAction;
    /// <summary>
    /// 停止事件
    /// </summary>
    public UnityAction StopAction;
    #endregion
    #region 生命周期
    void Start()
    {
        if (_image == null)
        {
            _image = transform.GetComponent<Image>();
        }

        // Only when no material was assigned is the image's material used and given rows, columns
        // and a frame count of rows times columns; an assigned material keeps the inspector's
        // _frameCount.
        if (_mate == null)
        {
            _mate = _image.material;
            SetAnimRanks(_row, _col);
            SetFrameCount(_row * _col);
        }
        // PlayOnAwake only sets the flag; the active state of the object is left as it is.
        _flag = PlayOnAwake;
    }

    void Update() {

        Anim();
    }
    #endregion

    /// <summary>
    /// 设置总帧数
    /// </summary>
    /// <param name="count"></param>
    public void SetFrameCount(int count)
    {
        _frameCount = count;
    }

    #region 动画公共方法

    /// <summary>
    /// 设置贴图
    /// </summary>
    /// <param name="tex">贴图</param>
    public void SetAnimTex(Texture2D tex)
    {
        if (_mate !=null&& tex!=null)
        {
            _mate.SetTexture("_MainTex", tex);

        }
    }

    /// <summary>
    /// 设置行列
    /// </summary>
    /// <param name="row">行数</param>
    /// <param name="col">列数</param>
    public void SetAnimRanks(int row, int col)
    {
        _row = row;
        _col = col;
        if (_mate != null)
        {
            _mate.SetFloat("_Row", row);
            _mate.SetFloat("_Col", col);
            // The ratios are the size of one cell: a 4 by 2 sheet gives 0.25 and 0.5; a row or
            // column of 0 gives infinity, not an exception.
            _mate.SetFloat("_RatioRow", 1.0f / row);
            _mate.SetFloat("_RatioCol", 1.0f / col);
        }
    }
    /// <summary>
    /// 设置播放帧数
    /// </summary>
    /// <param name="index">帧数</param>
    public void SetAnimIndex(int index)
    {
        if (_mate != null)
        {
            _mate.SetInt("_Index", index);
        }
    }
 
    /// <summary>
    /// 设置动画 贴图的行、列
    /// </summary>
    /// <param name="tex">ui图</param>
    /// <param name="row">贴图行数</param>
    /// <param name="col">贴图列数</param>
    public void SetAnimTex(Texture2D tex, int row, int col)
    {
        SetAnimTex(tex);
        SetAnimRanks(row, col);
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    public void Anim()
    {
        if (_flag)
        {
            // Speed scales the accumulated time: Speed 2 with SpanTime 0.2 advances a frame every
            // 0.1 s.
            _deltaTime += Time.deltaTime * Speed;
            if (_deltaTime >= SpanTime)
            {
                // Reset to zero rather than reduced by SpanTime, so any leftover time past
                // SpanTime is dropped.
                _deltaTime = 0;
                // Post-increment: the shader receives the old index, and _index then moves on.
                SetAnimIndex(_index++);

                // _index is 1 right after frame 0 was sent, which marks the start of a run;
                // PlayAction fires here only when not looping.
                if (_index == 1)
                {
                    if (!Loop)
                    {
                        ExcuteEvent(PlayAction);
                    }
                }
                else if (_index >= _frameCount)
                {
                    // Wraps once the last frame has been sent; a non-looping run then fires
                    // StopAction, stops and hides the object.
                    _index = 0;
                    if (!Loop)
                    {
                        ExcuteEvent(StopAction);
                        _flag = false;
                        SetActive(_flag);
                    }
                }

            }
        }
    }


    protected void ExcuteEvent(UnityAction action)
    {
        if (action != null)
        {
            action();
        }
    }
    /// <summary>
    /// 开始播放
    /// </summary>
    /// <param name="delay">延迟</param>
    /// <param name="index">index</param>

    public void Play(float delay = 0, int index = 0)
    {
        // The delay is taken off the accumulator: a 0.5 s delay with SpanTime 0.2 and Speed 1
        // gives 0.7 s before the first frame.
        _deltaTime -= delay;
        _index = index;
        _flag = true;
        SetActive(_flag);
    }
    /// <summary>
    /// 暂停播放但不隐藏
    /// </summary>
    public void Pause()
    {
        // Keeps the index and visibility, so Resume continues from the same frame.
        _flag = false;
    }
    /// <summary>
    /// 恢复播放
    /// </summary>
    public void Resume()
    {
        _flag = true;
    }

    /// <summary>
    /// 停止播放
    /// </summary>
    public void Stop()
    {
        _flag = false;
        // Rewinds the index but leaves the object visible.
        _index = 0;
    }
    /// <summary>
    /// 激活
    /// </summary>
    /// <param name="state">状态</param>
    public void SetActive(bool state)
    {
        if (state!= gameObject.activeSelf)
        {
            gameObject.SetActive(state);
        }
    }
    #endregion
}
