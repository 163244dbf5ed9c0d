/*
 * Keeps a hue handle on a horizontal track as wide as its parent rect and reports its position as
 * a 0..1 fraction through PosAction. Positions are local coordinates centred on the parent and
 * clamped to half its width; dragged positions have y forced to 0.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HueSlider : MonoBehaviour
{

    protected float _limitX;
    protected float X;

    public UnityEngine.Events.UnityAction<float> PosAction;

    bool init = false; // 要延迟初始化

    void Start() { Init(); }
    void Init()
    {
        if (!init)
        {
            init = true; 
            Rect rect = (transform.parent as RectTransform).rect;
            X = rect.width;
            _limitX = X * 0.5f;
        }
    }

    protected Vector3 LimitPos(Vector2 delta)
    {
        delta.x = Mathf.Clamp(delta.x, -_limitX, _limitX);
        delta.y = 0;

        return delta;
    }

    float GetPosPercent()
    {
        // For a track 100 wide, x = -50 gives 0 and x = 25 gives 0.75.
        return (transform.localPosition.x + _limitX) / X;
    }

    public void SetPos(Vector2 v2)
    {
        transform.localPosition = LimitPos(v2);
        ExcuteEvent(GetPosPercent());
    }

    public void SetPos(float h)
    {
        // Init runs here so that a position set before Start already knows the track width.
        Init();
        Vector3 pos = transform.localPosition;
        pos.x = h * X - _limitX;
        transform.localPosition = pos;
        ExcuteEvent(h);
    }

    void ExcuteEvent(float percent)
    {
        if (PosAction != null)
            PosAction(percent);
    }
}
