/*
 * Styles a menu entry's child Text once and shrinks it while the pointer is over the entry. The
 * styling runs from Awake, and the serialized isUp flag picks it: true adds an Outline, false
 * recolours the text and adds a Shadow. Each styling call adds a new component, so it must not run
 * twice on the same Text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIMenuItemClicker : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private Text _text;
#pragma warning disable
    [SerializeField]
    private bool isUp;
#pragma warning restore

    /// <summary>
    /// Scale applied on pointer enter; exit always resets to exactly 1, so the two handlers stay
    /// paired.
    /// </summary>
    private float _textScaleOnClicked = 0.9f;

    private void Awake()
    {
        OnInitUI();
    }

    private void OnInitUI()
    {
        // Needs a direct child named "Text" carrying a Text component; without one this line
        // throws and no styling is added.
        _text = transform.FindChild("Text").GetComponent<Text>();
        if (isUp)
            AddOutLine();
        else
            AddShadow();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        _text.transform.localScale = Vector3.one * _textScaleOnClicked;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _text.transform.localScale = Vector3.one;
    }

    private void AddShadow()
    {
        _text.color = Utils.GetColorByHex("25529D");
        Shadow shadow = _text.gameObject.AddComponent<Shadow>();
        shadow.effectColor = Utils.GetColorByHex("9DD4FF");
        // Works out to an offset of (0, -2), so the shadow sits two units straight below the text.
        shadow.effectDistance = Vector2.right * 0f + Vector2.down * 2f;
    }

    private void AddGradient()
    {
        TextColorGradient gradient = _text.gameObject.AddComponent<TextColorGradient>();
        gradient.direction = TextColorGradient.ColorDirection.vertical;
        gradient.color0 = Utils.GetColorByHex("25529D");
        gradient.color1 = Utils.GetColorByHex("25529D");
        gradient.bend = 0;
    }

    private void AddOutLine()
    {
        Outline outline = _text.gameObject.AddComponent<Outline>();
        outline.effectColor = Utils.GetColorByHex("25529D");
        // Works out to (1.5, -1.5), pushing the outline down and to the right.
        outline.effectDistance = Vector2.right * 1.5f + Vector2.down * 1.5f;
    }
}
