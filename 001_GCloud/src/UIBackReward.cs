/*
 * Shows a reward popup for a returning player and collects the rewards. Show loads and creates a
 * single shared instance on first use, stores the JSON and runs ShowPanel through a GameTask
 * created once. ShowPanel fills item slots from the reward keys, sets the title and shows the
 * popup. Collecting posts to the server; on success the popup hides, the rewards are displayed and
 * the task completes when that display ends, otherwise a network error is shown.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIBackReward : MonoBehaviour
{
    /// <summary>
    /// Static, so one loaded asset and one instance are reused across Show calls.
    /// </summary>
    private static GameAssetRequest _request;
    private static UIBackReward _callBack;
    [SerializeField]
    private Popup popUp;
    [SerializeField]
    private Transform[] items;
    [SerializeField]
    private Text title;
    [SerializeField]
    private SkeletonGraphic spine;
    private JsonData _reward;
    private GameTask _task;

    public static IEnumerator Show(JsonData json)
    {
        // Finishes before the fields are set, so _callBack is non-null below.
        yield return Instantiate();
        _callBack._reward = json;
        // The task is created only on the first Show; later calls reuse it with the same ShowPanel
        // action.
        _callBack._task = _callBack._task ?? new GameTask(new UnityAction(_callBack.ShowPanel), 100, null);
        _callBack._task.Invoke();
    }

    private static IEnumerator Instantiate()
    {
        if (_callBack == null)
        {
            // Global.locked stays true for the whole load and is cleared once the instance exists.
            Global.locked = true;
            _request = GameAssets.LoadAsync<GameObject>("BackReward/UI_BackReward");
            yield return _request;
            _callBack = UnityEngine.Object.Instantiate(_request.asset as GameObject).GetComponent<UIBackReward>();
            Global.locked = false;
        }
    }

    private void ShowPanel()
    {
        this.SetItems();
        this.SetText();
        // Closing this window runs the collect action.
        BackInfo info = new BackInfo(_callBack.name)
        {
            close = new UnityAction(_callBack.OnBtnCollectClick)
        };
        EventCenter.Invoke("WindowChange", info);
        CoroutineProxy.Start(this.popUp.Show());
    }

    private void SetItems()
    {
        // _reward is replaced by its "reward" child, so each ShowPanel expects the full response
        // that Show stored.
        this._reward = JsonUtils.GetJson(this._reward, "reward");
        // Hides every slot first so none left from an earlier show stays visible.
        foreach (Transform transform in this.items)
        {
            transform.gameObject.SetActive(false);
        }
        int index = 0;
        List<string> propertyNames = new List<string>(PropertyNames.GetPropertyNames());
        // Keys that are not property names are skipped without using a slot; once slots run out
        // the rest are ignored, e.g. five matching keys and three slots show only the first three.
        foreach (string key in this._reward.Keys)
        {
            if (index >= this.items.Length)
            {
                break;
            }
            if (!propertyNames.Contains(key))
            {
                continue;
            }
            this.items[index].gameObject.SetActive(true);
            int imageID = Global.userData.GetUserPropertyData(key).ImageID;
            // One image ID is shown with another ID's icon.
            if (imageID == 0xc7)
            {
                imageID = 0x66;
            }
            this.items[index].GetComponentInChildren<ShopIconWrapper>().SetIcon(imageID.ToString());
            // A missing amount shows as 0.
            this.items[index].GetComponentInChildren<Text>().text = Utils.FormatNum(JsonUtils.GetInt(this._reward, key, 0));
            index++;
        }
    }

    private void SetText()
    {
        // The player's nickname is shortened with a limit of 5 before being put into the localized
        // title.
        this.title.text = string.Format(Language.GetText("UI.BackReward.title"),Utils.ShortenNick(Global.userData.nick,5));
    }

    private IEnumerator ShowSpine()
    {
        // Waits for the current animation to end, then loops "loop".
        yield return this.spine.WaitForCompletion();
        this.spine.ChangeAnimation("loop", true, 1f);
    }

    private void Hide()
    {
        BackInfo info = new BackInfo(base.name);
        EventCenter.Invoke("CloseWindow", info);
        CoroutineProxy.Start(this.popUp.Hide());
    }

    private void OnDestroy()
    {
        if (_request != null)
        {
            // Releases the shared prefab asset when this instance is destroyed.
            _request.Unload();
        }
    }

    public void OnBtnCollectClick()
    {
        HTTP.Submit("reward/action/", null, delegate (JsonData json) {
            // A return code of 0 counts as success.
            if (JsonUtils.GetRequestRet(json) == 0)
            {
                this.Hide();
                // The task completes only after the reward display ends; the failure path leaves
                // it incomplete.
                MonoSingleton<RewardMgr>.Instance.GetDisplayParamsForTotalValue(json).SetCompleteCallback(new Action(this._task.Complete)).Display();
            }
            else
            {
                NetUtils.BadNetwork();
            }
        });
    }
}
