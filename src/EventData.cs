/*
 * Relays Unity pointer and drag events to assignable delegates, so other code can attach handlers
 * to an object without writing its own handler class. Each handler calls its delegate only when
 * both the event data and the delegate are non-null, and Rest clears all six delegates at once.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventData : MonoBehaviour,IPointerClickHandler,IBeginDragHandler,IEndDragHandler,IDragHandler,IPointerDownHandler,IPointerUpHandler
{
    public delegate void EventCall(PointerEventData eventData);
    /// <summary>
    /// These are public fields, so assigning with = replaces any earlier handler while += chains
    /// another.
    /// </summary>
    public EventCall onClickDown;
    public EventCall onClickUp;
    public EventCall onClick;
    public EventCall onBeginDrag;
    public EventCall onDrag;
    public EventCall onEndDrag;

    /// <summary>
    /// 重置
    /// </summary>
    public void Rest()
    {
        onClick = null;
        onBeginDrag = null;
        onDrag = null;
        onEndDrag = null;
        onClickDown = null;
        onClickUp = null; 
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A click is raised only when press and release land on the same object, so onClick need
        // not follow every onClickDown.
        if (eventData != null && onClick != null)
        {
            onClick(eventData);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (eventData != null && onBeginDrag != null)
        {
            onBeginDrag(eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (eventData != null && onDrag != null)
        {
            onDrag(eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (eventData != null && onEndDrag != null)
        {
            onEndDrag(eventData);
        }
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData != null & onClickDown != null)
        {
            onClickDown(eventData);
        }
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        if (eventData != null && onClickUp != null)
        {
            onClickUp(eventData);
        }
    }
}
