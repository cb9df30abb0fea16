/*
 * Turns pointer down, drag and up on the pet image into PetRawImg events, each tagged with the id
 * of the parent UIPet2nd.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PetRawImgEvent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    private UIPet2nd pet2nd;

    private void Awake()
    {
        pet2nd = GetComponentInParent<UIPet2nd>();
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Horizontal drag times 0.7 becomes the rotate angle, so a 10-pixel drag asks for 7
        // degrees.
        EventCenter.Invoke("PetRawImg", Utils.Hash("id", pet2nd.id, "rotate", eventData.delta.x * 0.7f));
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        EventCenter.Invoke("PetRawImg", Utils.Hash("id", pet2nd.id, "pointerDown", true));
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        EventCenter.Invoke("PetRawImg", Utils.Hash("id", pet2nd.id, "pointerUp", true));
    }
}
