/*
 * Keeps a handle inside its parent rect and reports its position as a 0..1 fraction on each axis
 * through PosAction. Positions are local coordinates centred on the parent and clamped to half its
 * width and height. These sizes are read once and truncated to whole numbers.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RectSlider : MonoBehaviour
{

    protected int X;
    protected int Y;

    protected int _limitX;
    protected int _limitY;

    protected Vector2 v2 = new Vector2();

    public UnityEngine.Events.UnityAction<Vector2> PosAction;

    bool init = false; // 要延迟初始化

    void Start() { Init(); }
    void Init()
    {
        if (!init)
        {
            init = true; 
            Rect rect = (transform.parent as RectTransform).rect;
            X = (int)rect.width;
            Y = (int)rect.height;
            _limitX = X >> 1;
            _limitY = Y >> 1;
        }
    }

    void SendPos()
    {
        Vector3 pos = transform.localPosition;
        // For a 600 by 450 parent the limits are 300 and 225, so local (0, 0) reports (0.5, 0.5)
        // and (300, -225) reports (1, 0).
        v2.x = (pos.x + _limitX) / X;
        v2.y = (pos.y + _limitY) / Y;
        ExcuteEvent(v2);
    }

    protected Vector2 LimitPos(Vector2 delta)
    {
        delta.x = Mathf.Clamp(delta.x, -_limitX, _limitX);
        delta.y = Mathf.Clamp(delta.y, -_limitY, _limitY);

        return delta;
    }

    public void SetPos(Vector2 pos)
    {
        transform.localPosition = LimitPos(pos);
        SendPos();
    }

    public void SetPos(float s, float v)
    {
        // Init runs here so that a position set before Start already knows the parent size.
        Init();
        Vector3 pos = transform.localPosition;
        pos.x = s * X - _limitX;
        pos.y = v * Y - _limitY;
        transform.localPosition = pos;
        SendPos();
    }


    void ExcuteEvent(Vector2 v2)
    {
        if (PosAction != null)
            PosAction(v2);
    }

}
