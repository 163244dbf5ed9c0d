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
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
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
