/*
 * Forwards Unity pointer press, drag and release on a UI element to whoever subscribes to its
 * three events, passing the pointer's current screen position and this component so one handler
 * can serve many cells. On press it also works out where the press landed inside the element's own
 * rectangle. Each event fires only when it has a subscriber.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIDragTools : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{

    #region Delegate
    public delegate void OnStartTouch(Vector2 worldpoint, Vector2 localpoint, UIDragTools script);
    public delegate void OnItemDrag(Vector2 worldpoint, UIDragTools script);
    public delegate void OnEndTouch(Vector2 worldpoint, UIDragTools script);
    #endregion

    #region Events
    public event OnStartTouch fCellStartTouch;
    public event OnItemDrag fCellDrag;
    public event OnEndTouch fCellEndTouch;
    #endregion

    public Image m_Image;

    void Start()
    {
    }

    void Update()
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Vector2 localpoint;
        // Uses the press position and press camera rather than the current ones, so the local
        // point is where the touch began; the conversion's success result is not checked before
        // localpoint is passed on.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(this.GetComponent<RectTransform>(), eventData.pressPosition, eventData.pressEventCamera, out localpoint);
        if(fCellStartTouch != null)
        {
            fCellStartTouch(eventData.position, localpoint, this);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if(fCellDrag != null)
        {
            fCellDrag(eventData.position, this);
        }
    }

    public int mUserData = -1;
    public void OnPointerUp(PointerEventData eventData)
    {
        if(fCellEndTouch != null)
        {
            fCellEndTouch(eventData.position, this);
        }
    }
}
