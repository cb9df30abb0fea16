/*
 * Keeps a child Text showing the player's diamond count, set from Global.userData on Awake and
 * refreshed on each "DiamondChanged" event until destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrentDiamondShow : MonoBehaviour
{
    public Text diamond;

    private void Awake()
    {
        // Replaces any Inspector-assigned Text, so a child named "diamond" carrying a Text is
        // required.
        diamond = transform.Find("diamond").gameObject.GetComponent<Text>();
        diamond.text = Global.userData.Diamond.ValueText;
        EventCenter.AddListener("DiamondChanged", new UnityEngine.Events.UnityAction<object>(OnDiamondChange));
    }

    private void OnDiamondChange(object obj)
    {
        diamond.text = Global.userData.Diamond.ValueText;
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener("DiamondChanged", new UnityEngine.Events.UnityAction<object>(OnDiamondChange));
    }
}
