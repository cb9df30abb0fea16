/*
 * Turns a horizontal swipe into a handbook role change. Pointer down records where the press
 * started, and release or exit measures the x offset. A move of more than 80 pixels calls
 * OnRoleChange, passing true for a leftward swipe.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIHandbookSlider: MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler {
    [SerializeField]
    private UIHandbook _uiHandbook;

    private Vector2 _fingerPos = Vector2.zero;

    public void OnPointerDown(PointerEventData eventData) {
        _fingerPos = eventData.position;
    }

    public void OnPointerExit(PointerEventData eventData) {
        Drag(eventData.position);
    }

    public void OnPointerUp(PointerEventData eventData) {
        Drag(eventData.position);
    }

    private void Drag(Vector2 pos) {
        // Vector2.zero means no press is recorded, and it is reset before the threshold check, so
        // exit followed by up acts only once.
        if(_fingerPos == Vector2.zero) {
            return;
        }
        Vector2 offset = pos - _fingerPos;
        _fingerPos = Vector2.zero;
        if (Mathf.Abs(offset.x) <= 80) {
            return;
        }
        _uiHandbook.OnRoleChange(offset.x < 0);
    }
}
