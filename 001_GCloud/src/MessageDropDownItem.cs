/*
 * Drives a drop-down message entry. On Awake, it scans the direct children by name to find the
 * sub-item container, hook up the arrow button and hide BeWanted. SetItem creates one prefab row
 * per sub message under that container. An arrow click runs whichever callback SetupHideAction
 * last stored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MessageDropDownItem : MonoBehaviour
{
    [SerializeField]
    GameObject _subItemPrefab;

    UnityEngine.Events.UnityAction _onClickArrow;

    Transform _subItemRootTrans;

    public MessageDropDownItem()
    {
    }

    /// <summary>
    /// Height of the last row created; it stays 0 until SetItem runs on a non-empty list.
    /// </summary>
    public float SubItemHeight { get; private set; }

    private void Awake()
    {
        InitUI(transform);
    }

    private void InitUI(Transform parentTrans)
    {
        // Only direct children are checked, so a renamed or nested child leaves the container
        // unset or the arrow unhooked.
        for (int i = 0; i < parentTrans.childCount; i++)
        {
            var trans = parentTrans.GetChild(i);
            switch (trans.name)
            {
                case "SubItems":
                    _subItemRootTrans = trans;
                    break;

                case "Arrow":
                    trans.GetComponent<Button>().onClick.AddListener(OnClickArrow);
                    break;

                case "BeWanted":
                    trans.gameObject.SetActive(false);
                    break;
            }
        }
    }

    void OnClickArrow()
    {
        // Clicks made before SetupHideAction is called do nothing.
        _onClickArrow?.Invoke();
    }

    public void SetupHideAction(UnityEngine.Events.UnityAction callback)
    {
        _onClickArrow = callback;
    }

    public void SetItem(List<SubMessageData> subMsgList)
    {
        for (int i = 0; i < subMsgList.Count; i++)
        {
            var go = Instantiate(_subItemPrefab);
            var trans = go.transform;
            SubItemHeight = trans.GetComponent<LayoutElement>().preferredHeight;
            // Passing false keeps the prefab's local layout rather than its world position.
            trans.SetParent(_subItemRootTrans, false);
            var subMsgItem = new SubMsgItem(trans);
            // Every row but the last shows its divider, e.g. three rows show lines on rows 0 and
            // 1.
            subMsgItem.SetItem(subMsgList[i], i != subMsgList.Count - 1);
        }
    }

    class SubMsgItem
    {
        Image _headImage;        
        Text _msgText;
        GameObject _lineGo;
        public SubMsgItem(Transform trans)
        {
            _headImage = trans.Find("Head").GetComponent<Image>();
            _msgText = trans.Find("SubMsg").GetComponent<Text>();
            _lineGo = trans.Find("Line").gameObject;
        }

        public void SetItem(SubMessageData data, bool showLine)
        {
            _headImage.sprite = data.IconSprite;
            _msgText.text = data.MsgContent;
            _lineGo.SetActive(showLine);
        }
    }
}
