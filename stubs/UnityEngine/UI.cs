// Stand-in for Unity's UI (UnityEngine.UI): components hold their values and draw nothing.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        Material _material;
        public virtual Color color { get; set; } = Color.white;
        public virtual Material material
        {
            get { return _material ??= new Material((Shader)null); }
            set { _material = value; }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Text : Graphic
    {
        public virtual string text { get; set; } = "";
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Any pointer button triggers onClick here; Unity's Button reacts only to the left
            // button.
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    // A drag moves the content sideways (the game scrolls only sideways), kept over the ScrollRect's
    // own rect, which is its viewport, and reports the normalized position: 0 at the left edge, 1 at the right.
    public class ScrollRect : MonoBehaviour, IDragHandler
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        public RectTransform content { get; set; }

        public void OnDrag(PointerEventData eventData)
        {
            Rect view = ((RectTransform)transform).rect;
            Rect rect = content.rect;
            float range = Mathf.Max(0f, rect.width - view.width);
            float start = view.x - rect.x;
            Vector3 pos = content.localPosition;
            pos.x = Mathf.Clamp(pos.x + eventData.delta.x, start - range, start);
            content.localPosition = pos;
            onValueChanged.Invoke(new Vector2(range > 0f ? (start - pos.x) / range : 0f, 0f));
        }
    }

    public abstract class LayoutGroup : MonoBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public class HorizontalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }

    public class CanvasScaler : MonoBehaviour
    {
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
        public ScreenMatchMode screenMatchMode { get; set; }
        public float matchWidthOrHeight { get; set; }
    }
}
