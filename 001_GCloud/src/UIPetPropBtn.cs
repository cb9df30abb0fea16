/*
 * Button that, when clicked, shows the localized text for _key next to an icon through
 * UIPetPropDesc.Show.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class UIPetPropBtn : MonoBehaviour
{
    [SerializeField]
    private string _key = string.Empty;

    [SerializeField]
    private RectTransform icon;

    public void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnBtnClick);
        // Without an assigned icon, the button's own RectTransform is used as the anchor.
        if (icon == null)
        {
            icon = transform as RectTransform;
        }
    }

    private void OnBtnClick()
    {
        StartCoroutine(UIPetPropDesc.Show(icon, Language.GetText(_key)));
    }
}
