/*
 * Forwards Unity EventSystem pointer-down and drag events on its GameObject to the PointCall and
 * DragCall delegates; ColorRect and Hue add it at runtime and subscribe with +=. Either delegate
 * may be left null.
 */
using UnityEngine;
  
using UnityEngine.EventSystems;
  
  
public class PointEvent : MonoBehaviour, IPointerDownHandler, IDragHandler
{
     public UnityEngine.Events.UnityAction<PointerEventData> PointCall;

    public UnityEngine.Events.UnityAction<PointerEventData> DragCall;

    void ExcutePointEvent(PointerEventData eventData)
    {
        if (PointCall != null)
            PointCall(eventData);
    }

    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        if (DragCall != null)
            DragCall(eventData);
    }

    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        ExcutePointEvent(eventData);
    }
}
