/*
 * Registers itself as the global canvas and switches pointer input on or off, showing the modal
 * object whenever input is off.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameCanvas : MonoBehaviour
{
    public CanvasLayer content;
    public CanvasLayer popup;
    public Canvas world;
    public GameObject modal;
    private CanvasGroup canvasGroup;

    void Awake()
    {
        Global.canvas = this;
        canvasGroup = GetComponent<CanvasGroup>();
        blocksRaycasts = !Global.locked && Global.interactable;
        // Set directly because the setter skips its work when the value matches the CanvasGroup's
        // current state.
        modal.SetActive(!blocksRaycasts);
    }

    public bool blocksRaycasts
    {
        get { return canvasGroup.blocksRaycasts; }
        set
        {
            if (blocksRaycasts != value)
            {
                canvasGroup.blocksRaycasts = value;
                modal.SetActive(!value);
            }
        }
    }
}
