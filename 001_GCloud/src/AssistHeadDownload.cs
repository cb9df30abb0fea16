using UnityEngine;

/// <summary>
/// The row of heads of the players who joined a bounty: one UIBadmanAssistHead per player, made
/// from the item prefab as needed; spare items are hidden.
/// </summary>
public class AssistHeadDownload : MonoBehaviour
{
    [SerializeField] private UIBadmanAssistHead _item;

    public void ShowHead(UIBadmanResultData.HeadData[] heads)
    {
        _item.gameObject.SetActive(false);
        // Child 0 is the hidden item prefab.
        for (int i = 0; i < heads.Length; i++)
        {
            Transform child = i + 1 < transform.childCount ? transform.GetChild(i + 1) : Instantiate(_item, transform, false).transform;
            child.gameObject.SetActive(true);
            child.GetComponent<UIBadmanAssistHead>().SetHead(heads[i].star, heads[i].headId, heads[i].headUrl);
        }
        for (int i = heads.Length + 1; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }
}
