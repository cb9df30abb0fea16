/*
 * Singleton controller for the slingshot scene. An "AngryBirdEnter" event runs Enter, which hides
 * the main UI, requests the slingshot details while the camera moves to the sky and the view
 * prefab loads, then parses the reply and starts a once-per-second countdown. Exit undoes these
 * steps in reverse. EnterFriend and ExitFriend switch between the player's own scene and a
 * friend's scene behind a cloud cover. Global.locked is held during each transition, and pushed
 * messages update the data and view only while the scene is entered.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using DG.Tweening;
using UnityEngine.Events;
using System;

public class AngryBirdContext
{
    private static AngryBirdContext mInstance = null;
    private GameAssetRequest request;
    private AngryBirdView view;
    private Coroutine countDown;

    public AngryBirdData data
    {
        get;
        private set;
    }

    public UnityAction onReceiveProp
    {
        get;
        set;
    }

    public static AngryBirdContext Instance
    {
        get
        {
            return mInstance ?? (mInstance = new AngryBirdContext());
        }
    }

    public AngryBirdContext()
    {
        data = new AngryBirdData();
    }

    /// <summary>
    /// Must be called once before any enter event can reach this instance.
    /// </summary>
    public void Initialize()
    {
        EventCenter.AddListener("AngryBirdEnter", new UnityAction<object>(this.OnEnter));
        EventCenter.AddListener("Logout", new UnityAction<object>(this.OnLogout));
    }
    /// <summary>
    /// Clearing the singleton makes the next Instance access build a fresh AngryBirdData, so no
    /// flags carry over from the previous account.
    /// </summary>
    void OnLogout(object args)
    {
        mInstance = null;
        OnViewDestroy();
    }
    public void OnEnter(object args)
    {
        CoroutineProxy.Start(Enter());
    }

    IEnumerator Enter()
    {
        // The guard ignores the event while the camera is already in the UI scene or a previous
        // entry is still marked, so repeated events cannot stack entries.
        if (Global.camera.status != CameraStatus.UiScene && !data.isEntered)
        {
            data.isEntered = true;
            data.isSelfSecne = true;
            Global.locked = true;

            UIMainContext.Instance.SetActive(false, UIMainActiveChannel.Dungeon);
            var form = new WWWForm();
            form.AddField("id", "slingshot");
            // The HTTP task is started before the camera and asset waits, so the network round
            // trip overlaps them; it is only awaited after the view exists.
            var task = HTTP.Submit("action/detail/", form);
            yield return Global.camera.Play(CameraStatus.Sky, 0f);

            Global.camera.cameraEnabled = false;
            request = GameAssets.LoadAsync<GameObject>("AngryBird/AngryBirdView");
            yield return request;
            if (view == null)
            {
                var go = GameObject.Instantiate(request.asset as GameObject);
                view = go.GetComponent<AngryBirdView>();
            }

            yield return task;

            var json = task.GetJsonData();
            if (JsonUtils.GetRequestRet(json) != 0)
            {
                NetUtils.BadNetwork();
                // Exit clears isEntered, so the back-button entry below is skipped when the
                // request failed.
                yield return Exit();
            }
            else
            {
                data.Parse(JsonUtils.GetJson(json, "data"));
                // The countdown handle is kept so that Exit can stop it before the view is
                // destroyed.
                countDown = CoroutineProxy.Start(CountDown());
                CoroutineProxy.Start(Global.camera.Play(CameraStatus.UiScene, 0f));
                yield return view.OnEnter();
            }

            Global.locked = false;
            if (data.isEntered)
            {
                AddAndroidBack();
            }
        }
    }

    public IEnumerator Exit()
    {
        if (data.isEntered)
        {
            // The flag is cleared first, so a second Exit started while this one is still yielding
            // does nothing.
            data.isEntered = false;

            RemoveAndroidBack();
            if (countDown != null)
            {
                CoroutineProxy.Stop(countDown);
            }
            countDown = null;
            Global.locked = true;

            // The sky shot is only replayed when leaving from the UI scene; an Exit after a failed
            // Enter goes straight to the restore below.
            if (Global.camera.status == CameraStatus.UiScene)
            {
                yield return Global.camera.Play(CameraStatus.Sky, 0f);
            }
            UIMainContext.Instance.SetActive(true, UIMainActiveChannel.Dungeon);
            Global.camera.cameraEnabled = true;
            if (view != null)
            {
                GameObject.Destroy(view.gameObject);
            }
            OnViewDestroy();
            // The camera returns to its backStatus rather than to a fixed shot.
            yield return Global.camera.Play(Global.camera.backStatus, 0f);

            Global.locked = false;
        }
    }

    public IEnumerator EnterFriend(int friendUid)
    {
        data.isSelfSecne = false;
        data.friendUid = friendUid;
        Global.locked = true;

        var form = new WWWForm();
        form.AddField("id", "slingshot");
        form.AddField("target", friendUid);
        var task = HTTP.Submit("action/detail/", form);
        yield return Global.camera.cloud.Show();
        yield return task;
        var json = task.GetJsonData();
        // On both success and failure, the cloud is hidden and the lock is released at the end.
        if (JsonUtils.GetRequestRet(json) == 0)
        {
            data.OnEnterFriend(JsonUtils.GetJson(json, "data"));
            view.OnEnterFriend();
        }
        else
        {
            NetUtils.BadNetwork();
        }
        Global.camera.cloud.Hide();
        Global.locked = false;
    }

    public IEnumerator ExitFriend()
    {
        data.isSelfSecne = true;
        var form = new WWWForm();
        form.AddField("fuid", data.friendUid);
        // The quit request is started without waiting for its reply, so the view switches back
        // whatever the server answers.
        CoroutineProxy.Start(HTTP.Submit("slingshot/quitFriend/", form));
        Global.locked = true;
        yield return Global.camera.cloud.Show();
        view.OnExitFriend();
        Global.camera.cloud.Hide();
        Global.locked = false;
    }

    void AddAndroidBack()
    {
        // The back entry is keyed by the view type name; RemoveAndroidBack uses the same key with
        // isCleanList to drop it.
        var info = new BackInfo(typeof(AngryBirdView).Name);
        info.close = this.OnBack;
        EventCenter.Invoke("WindowChange", info);
    }
    
    void OnBack()
    {
        // The back button leaves the whole scene only from the player's own scene; in a friend's
        // scene it returns to the player's own scene.
        if (data.isSelfSecne)
        {
            CoroutineProxy.Start(Exit());
        }
        else
        {
            CoroutineProxy.Start(ExitFriend());
        }
    }

    void RemoveAndroidBack()
    {
        var info = new BackInfo(typeof(AngryBirdView).Name);
        info.isCleanList = true;
        EventCenter.Invoke("CloseWindow", info);
    }

    /// <summary>
    /// The request is nulled after unloading, so repeat calls, such as Exit followed by logout, do
    /// nothing more.
    /// </summary>
    public void OnViewDestroy()
    {
        if (request != null)
        {
            request.Unload();
        }
        request = null;
    }

    /// <summary>
    /// 接受打气的推送
    /// </summary>
    public void OnFriendShot(JsonData json)
    {
        if (data.isEntered)
        {
            int id = JsonUtils.GetInt(json, "id", 0);
            int fuid = JsonUtils.GetInt(json, "fuid", 0);
            // Every push that arrives while entered increments the message count, including pushes
            // that are ignored below.
            data.msgCount++;
            if (view != null && fuid == data.currentUid)
            {
                if (id == 100)
                {
                    for (int i = 0; i < data.currentGifts.Length; i++)
                    {
                        if (data.currentGifts[i])
                        {
                            view.slingshot.PlayFriendShot(i + 1);
                        }
                    }
                }
                else if (id > 0 && id <= data.currentGifts.Length && data.currentGifts[id - 1])
                {
                    view.slingshot.PlayFriendShot(id);
                    data.currentGifts[id - 1] = false;
                }
                else
                {
                    return;
                }
                if (data.isSelfSecne)
                {
                    view.mainUI.messageRedPoint.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// 接受换装的通知
    /// </summary>
    public void OnReceiveProp(JsonData json)
    {
        // Pushes without a "pic" key leave the props and the listeners untouched.
        if (json != null && json.Keys.Contains("pic"))
        {
            data.props = data.ParseProps(json);
            if (onReceiveProp != null)
            {
                onReceiveProp();
            }
        }
    }

    public void OnWindbellRefresh()
    {
        // giftRefreshed makes this run once per refresh cycle; CountDown also stops checking the
        // gift timer once it is set.
        if (data.giftRefreshed || !data.isEntered)
        {
            return;
        }
        data.nextRefreshSeconds = 0L;
        data.giftRefreshed = true;

        if (view != null)
        {
            view.mainUI.SetRemainTimeActive();
        }
        if (!data.selfHasGift)
        {
            var form = new WWWForm();
            form.AddField("uid", Global.userData.uid);
            HTTP.Submit("slingshot/getBox/", form, (json) =>
            {
                // isEntered is checked again because the player may have left the scene before the
                // reply arrived.
                if (JsonUtils.GetRequestRet(json) == 0 && data.isEntered)
                {
                    data.gifts = data.ParseGifts(json, "targetBox");
                    OnRefreshGifts();
                }
                else
                {
                    NetUtils.BadNetwork();
                }
            });
        }
        else
        {
            OnRefreshGifts();
        }
    }

    void OnRefreshGifts()
    {
        // In a friend's scene the windbell is left untouched.
        if (data.isSelfSecne && view != null)
        {
            view.windbell.UpdateGifts(data.currentGifts, true);
            view.windbell.OnRefresh();
        }
    }

    IEnumerator CountDown()
    {
        while (true)
        {
            var ts = NewDays.LocalTimeStamp;
            // For example, finishSeconds 1000 and a timestamp of 1030 give -30, which is clamped
            // to 0.
            int actionTime = Mathf.Max((int)(view.data.finishSeconds - ts), 0);
            if (view != null)
            {
                view.mainUI.UpdateActionTime(actionTime);
            }
            if (!data.giftRefreshed)
            {
                int giftTime = Mathf.Max((int)(view.data.nextRefreshSeconds - ts), 0);
                // Reaching zero triggers the refresh, which sets giftRefreshed, so later ticks
                // skip this block.
                if (giftTime <= 0)
                {
                    OnWindbellRefresh();
                }
                if (view != null)
                {
                    view.mainUI.UpdateWindbellTime(giftTime);
                }
            }
            yield return new WaitForSeconds(1f);
        }
    }

    public void OpenFriendPanel(JumpFormType formType)
    {
        // Unity's bool conversion is also false for a view whose object has been destroyed, not
        // only for null.
        if (view)
        {
            view.mainUI.OnOpenFriendPanel(formType);
        }
        else
        {
            Debug.LogError("AngryBirdContext.OpenFriendPanel:view = null");
        }
    }

    public void OpenRewardPanel()
    {
        if (view)
        {
            view.mainUI.OnMessageClick();
        }
        else
        {
            Debug.LogError("AngryBirdContext.OpenRewardPanel:view = null");
        }
    }
}
