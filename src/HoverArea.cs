/*
 * Turns pointer enter and exit on this UI object into one OnHoverArea event, true on enter and
 * false on exit; nothing is raised when no handler is subscribed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class HoverArea : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

    public delegate void HoverAreaEvent(bool inside);

    public event HoverAreaEvent OnHoverArea;

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (OnHoverArea != null) {

            OnHoverArea(true);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (OnHoverArea != null) {

            OnHoverArea(false);
        }
    }
}
