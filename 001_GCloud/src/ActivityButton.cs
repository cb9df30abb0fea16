/*
 * Stacks a column of sibling buttons under this one by setting the layout spacing to minus the
 * first child's preferred height, so they overlap. Each click tweens the spacing to 0 to open or
 * back to that negative value to close, over 0.3 s. Children are activated before every tween and
 * deactivated only when a close completes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ActivityButton : MonoBehaviour {

    private VerticalLayoutGroup verticalLayout;
    private bool isOpen = false;
    private float distance;
    bool btnsActive
    {
        set
        {
            int length = verticalLayout.transform.childCount;
            for (int i = 0; i < length; i++)
            {
                verticalLayout.transform.GetChild(i).gameObject.SetActive(value);
            }
        }
    }
    private void Awake()
    {
        verticalLayout = transform.parent.GetChild(0).GetComponent<VerticalLayoutGroup>();
        
    }
    // Use this for initialization
    void Start () {
        GetComponent<Button>().onClick.AddListener(OnClick);
        distance = verticalLayout.transform.GetChild(0).GetComponent<LayoutElement>().preferredHeight;
        distance = -distance;
        verticalLayout.spacing = distance;
        btnsActive = false;
    }

    void OnClick()
    {
        btnsActive = true;
        DOTween.Kill(transform);
        // The target is chosen before isOpen flips, and OnComplete reads the flipped value, so
        // only a finished close deactivates the children.
        DOTween.To(() => verticalLayout.spacing, (x) => verticalLayout.spacing = x, !isOpen ? 0 : distance, 0.3f)
            .OnComplete(() => 
            {
                if (!isOpen)
                {
                    btnsActive = false;
                }
            });
        isOpen = !isOpen;
    }
}
