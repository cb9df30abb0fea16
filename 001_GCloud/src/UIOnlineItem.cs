/*
 * Displays one reward slot in an online-reward panel and highlights it when a broadcast names its
 * index. Parse stores the slot's index, and UpdateState compares it with the index in each
 * "OnlineItemEffect" event. The matching slot turns yellow and plays a sound, while the others
 * revert to blue. If the event is marked as the end, the matching slot also reverts after two
 * seconds.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UIOnlineItem : MonoBehaviour
{
    [SerializeField]
    private GameObject _blueItem;
    [SerializeField]
    private GameObject _yellowItem;
    [SerializeField]
    private GameObject _worthItem;
    [SerializeField]
    private GameObject _worthReward;

    [SerializeField]
    private ShopIconWrapper _icon;
    [SerializeField]
    private Text _num;
    
    private int _index;

    private void Awake()
    {
        // The subscription lasts from Awake until OnDestroy, which removes it under the same event
        // name.
        EventCenter.AddListener("OnlineItemEffect", new UnityAction<object>(UpdateState));
    }

    private void OnEnable()
    {
        // Each enable resets the slot to the blue look without playing a sound.
        Focus(false);
    }

    public void Parse(OnlineReward data)
    {
        _index = data.index;
        _icon.SetIcon(data.img);
        _num.text = Utils.ShortenMoney(data.num, false);
        // "tili" and "money" keep the bare shortened number, "vip" goes into a localized format,
        // and every other type gets a "×" prefix.
        if (data.type != "tili" && data.type != "money")
        {
            if (data.type == "vip")
            {
                _num.text = string.Format(Language.GetText("RewardsBox.GetVip"), _num.text);
            }
            else
            {
                _num.text = string.Format("×{0}", _num.text);
            }
        }
    }

    public void SetWorthReward(bool isWorthReward = false)
    {
        // Hides both the yellow and blue looks; a later Focus or LosingFocus turns one of them
        // back on.
        _yellowItem.gameObject.SetActive(!isWorthReward);
        _blueItem.gameObject.SetActive(!isWorthReward);
        _worthItem.gameObject.SetActive(isWorthReward);
        _worthReward.gameObject.SetActive(isWorthReward);
    }

    public void UpdateState(object obj)
    {
        // The payload must be a Hashtable holding an int "index" and a bool "isEnd", or these
        // casts throw.
        var param = (Hashtable)obj;
        var index = (int)param["index"];
        var end = (bool)param["isEnd"];
        if (index == _index)
        {
            Focus(true, end);
        }
        else
        {
            LosingFocus();
        }
    }

    private void Focus(bool isPlay, bool end = false)
    {
        _yellowItem.gameObject.SetActive(isPlay);
        _blueItem.gameObject.SetActive(!isPlay);

        if (isPlay)
        {
            AudioPlayer.Play("olTimeItem.mp3");
        }

        if (end)
        {
            StartCoroutine(WaitAndDisableLast());
        }
    }

    private void LosingFocus()
    {
        _yellowItem.gameObject.SetActive(false);
        _blueItem.gameObject.SetActive(true);
    }

    IEnumerator WaitAndDisableLast()
    {
        yield return new WaitForSeconds(2);
        _yellowItem.gameObject.SetActive(false);
        _blueItem.gameObject.SetActive(true);
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener("OnlineItemEffect", new UnityAction<object>(UpdateState));
    }
}
