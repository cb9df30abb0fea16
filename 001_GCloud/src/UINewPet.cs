/*
 * Shows the "new pet obtained" popup and the effects that follow it. Initialize loads the UI
 * prefab and three effect prefabs once, keeping the requests in static fields and the component in
 * Instance. Show waits until no other popup or reward display is active (pet 2 skips this wait),
 * stores the pet id, and ShowInternal then fills the texts, draws the pet, starts audio and plays
 * the Spine entrance. OnOKClick starts Hide, which waits for pet loading, shrinks the listed
 * elements, flies an effect toward the pet activity button, closes the popup and raises
 * "GetPetFinish". OnDestroy unloads the static requests and destroys the separate effect
 * container.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using XLua;

/// <summary>
/// 获得新Pet
/// </summary>
public class UINewPet : MonoBehaviour {

    /// <summary>
    /// Assigned only by Initialize, so it stays null until the first Show has loaded the prefab.
    /// </summary>
    public static UINewPet Instance;

    /// <summary>
    /// Kept static so OnDestroy can unload the UI and effect assets these requests loaded.
    /// </summary>
    static GameAssetRequest request;
    static GameAssetRequest requestCenter;
    static GameAssetRequest requestLine;
    static GameAssetRequest requestHit;

    /// <summary>
    /// A root GameObject created apart from the UI hierarchy, so destroying the UI does not remove
    /// it; OnDestroy destroys it explicitly.
    /// </summary>
    Transform effectContainer;
    Transform effectCenter;
    Transform effectLine;
    Transform effectHit;

    public Text petName;
    public Text petSkillInfo;

    public Popup popup;
    [SerializeField]
    SkeletonGraphic spine;
    PetShow pet;
    [SerializeField]
    Transform[] hideList;

    /// <summary>
    /// Set by Show before ShowInternal runs; the text, model, audio and Hide steps all read it.
    /// </summary>
    int getPetId;

    static bool gmn;
    /// <summary>
    /// True from the moment Show starts displaying until Hide has finished closing the popup.
    /// </summary>
    public static bool isShowing
    {
        get
        {
            return gmn;
        }
        private set
        {
            gmn = value;
        }
    }

    public static IEnumerator Initialize()
    {
        // Loading runs only once; later calls find Instance set and return at once. Each effect is
        // instantiated inactive under effectContainer.
        if (Instance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Common/UI/UI_NewPet");
            yield return request;

            var go = request.asset as GameObject;
            var instance = Object.Instantiate(go);
            Instance = instance.GetComponent<UINewPet>();

            Instance.effectContainer = new GameObject("NewPetEffects").transform;

            requestCenter = GameAssets.LoadAsync<GameObject>("Effects/Effect_NewPet/newPetCenter");
            yield return requestCenter;
            Instance.effectCenter = (Object.Instantiate(requestCenter.asset as GameObject) as GameObject).transform;
            Instance.effectCenter.SetParent(Instance.effectContainer);
            Instance.effectCenter.gameObject.SetActive(false);

            requestLine = GameAssets.LoadAsync<GameObject>("Effects/Effect_NewPet/newPetLine");
            yield return requestLine;
            Instance.effectLine = (Object.Instantiate(requestLine.asset as GameObject) as GameObject).transform;
            Instance.effectLine.SetParent(Instance.effectContainer);
            Instance.effectLine.gameObject.SetActive(false);

            requestHit = GameAssets.LoadAsync<GameObject>("Effects/Effect_NewPet/newPetHit");
            yield return requestHit;
            Instance.effectHit = (Object.Instantiate(requestHit.asset as GameObject) as GameObject).transform;
            Instance.effectHit.SetParent(Instance.effectContainer);
            Instance.effectHit.gameObject.SetActive(false);
        }
    }
    static IEnumerator LoadEffect(GameAssetRequest effectRequest, string path, int effectIndex)
    {
        effectRequest = GameAssets.LoadAsync<GameObject>(path);
        yield return effectRequest;
        Transform effect = null;
        switch (effectIndex)
        {
            case 0: effect = Instance.effectCenter; break;
            case 1: effect = Instance.effectLine; break;
            case 2: effect = Instance.effectHit; break;
        }
        effect = (Object.Instantiate(effectRequest.asset as GameObject) as GameObject).transform;
        effect.gameObject.SetActive(false);
    }

    public static IEnumerator Show(int petId)
    {
        // The lock is held during loading, released while waiting for other popups to close, then
        // taken again for setup.
        Global.locked = true;
        yield return Initialize();
        Global.locked = false;
        // Waits one frame per pass while a popup or reward is showing; pet id 2 skips the wait.
        while ((Global.isPopup || MonoSingleton<RewardMgr>.Instance.IsDisplayingReward()) && petId != 2)
        {
            yield return 0;
        }
        Global.locked = true;
        isShowing = true;
        GuideMgr.Instance.InvokeEvent(GuideEvent.UINewPetShow);
        // Must be set before ShowInternal, which reads it through every setup step.
        Instance.getPetId = petId;
        Instance.ShowInternal();
        Global.locked = false;
    }
    void ShowInternal()
    {
        // Hide scales these elements to zero, so they are restored to full size before each
        // showing.
        for (int i = 0, length = hideList.Length; i < length; i++)
        {
            hideList[i].localScale = Vector3.one;
        }
        CoroutineProxy.Start(popup.Show());

        SetTexts();
        ShowPetModel();
        SetAudio();
        CoroutineProxy.Start(PlaySpine());
    }
    void SetTexts()
    {
        petName.text = Language.GetText("Pet.name" + getPetId);
        // With the pet feature open, the pet's short skill text is shown followed by the "check
        // more" text. Otherwise the unlock description is formatted with the required star count,
        // or left empty when no unlock data exists.
        if (MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("pet", false))
        {
            string des = Language.GetText("Pet.checkMore");
            petSkillInfo.text = string.Format("{0}{1}", Language.GetText(string.Format("Pet.shortSkill{0}", getPetId)), des);
        }
        else
        {
            FucUnlockData unlockData = MonoSingleton<FucUnlockMgr>.Instance.GetUnlockDataById("pet");
            if (unlockData == null)
            {
                petSkillInfo.text = string.Empty;
            }
            else
            {
                petSkillInfo.text = string.Format(Language.GetText("UI.Pet.Unlock.desc"), unlockData.star);
            }
        }
    }

    void ShowPetModel()
    {
        // Draws the pet shifted 1.1 units down.
        PetCameraController.Instance.DrawPet(getPetId, true, Vector3.down * 1.1f);
        EventCenter.Invoke<Hashtable>("PetRawImg", Utils.Hash("id", getPetId, "show", true));
    }

    void SetAudio()
    {
        // The generic jingle is skipped while the pet guide is running.
        if (!GuideMgr.Instance.IsGuideingById(GuideID.Pet))
        {
            AudioPlayer.Play("NewPet.mp3");
        }
        // Pet 4 plays two guide clips, at 1 s and at 5 s after showing; every other pet goes
        // through PlayAudioOther.
        if (getPetId == 4)
        {
            StartCoroutine(PlayAudio());
        }
        else
        {
            StartCoroutine(PlayAudioOther(getPetId));
        }
    }

    IEnumerator PlaySpine()
    {
        // The Spine graphic stays hidden for 0.4 s, is re-initialized, and becomes visible only
        // after the entrance animation "chuxian" has been set.
        spine.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.4f);
        spine.Initialize(true);
        yield return new WaitForEndOfFrame();
        spine.ChangeAnimation("chuxian", false, 1f);
        spine.AnimationState.Complete += AnimationState_Complete;
        spine.gameObject.SetActive(true);
    }

    /// <summary>
    /// Switches to the looping "loop" animation when an animation completes.
    /// </summary>
    void AnimationState_Complete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        spine.ChangeAnimation("loop", true, 1f);
    }

    IEnumerator PlayAudio()
    {
        yield return new WaitForSeconds(1f);
        GuideAudioPlayer.Instance.PlayAudio("PetGuide_newPet.mp3", 0f);
        yield return new WaitForSeconds(4f);
        GuideAudioPlayer.Instance.PlayAudio("NewGuide_14_2.mp3", 0f);
    }

    IEnumerator PlayAudioOther(int petid)
    {
        yield return new WaitForSeconds(1);
        // Pet 7 uses a fixed clip; other ids are passed to PlayPetAudio.
        if (petid == 7)
        {
            GuideAudioPlayer.Instance.PlayAudio("pet_7_1.mp3", 0f);
        }
        else
        {
            GuideAudioPlayer.Instance.PlayPetAudio(petid);
        }
    }

    /// <summary>
    /// 点击OK，界面关闭
    /// </summary>
    public void OnOKClick()
    {
        CoroutineProxy.Start(Hide());
    }

    IEnumerator Hide()
    {
        GuideAudioPlayer.Instance.StopPetAudio();
        Global.loadingActive = true;
        // Blocks until pet loading ends. If no pet ids exist afterwards, the network error path
        // runs and the popup stays open with isShowing still true.
        while (Pet.isLoading) { yield return null; }
        Global.loadingActive = false;
        if (Pet.GetAllIDs().Count <= 0)
        {
            NetUtils.BadNetwork();
            yield break;
        }

        // One delay object is reused, so each element starts its 0.3 s shrink 0.2 s after the
        // previous one; three elements take 0.6 s before the loop ends.
        WaitForSeconds delay = new WaitForSeconds(0.2f);
        for (int i = 0, length = hideList.Length; i < length; i++)
        {
            hideList[i].DOScale(0f, 0.3f).SetEase(Ease.InBack);
            yield return delay;
        }
        PetCameraController.Instance.HideDraw(false);
        // Pet 2 gets no fly effect, matching how Show skips its wait for that id.
        if (getPetId != 2)
        {
            CoroutineProxy.Start(ShowHideEffect());
        }
        // The fly effect runs alongside the popup closing; the finish event fires only after the
        // popup has hidden.
        yield return popup.Hide();
        isShowing = false;
        GuideMgr.Instance.RemoveEvent(GuideEvent.UINewPetShow);
        EventCenter.Invoke("GetPetFinish", getPetId);
    }

    IEnumerator ShowHideEffect()
    {
        yield return new WaitForSeconds(0.1f);
        effectCenter.gameObject.SetActive(true);
        effectLine.gameObject.SetActive(true);
        Transform targetButton = ActivityCenter.mInstance.GetActButton("pet");
        Vector3 start = spine.transform.position;
        // Without the activity button, the hit effect is skipped.
        if (targetButton != null)
        {
            // The timer counts from 0.5 down to 0, so the Lerp factor goes from 1 to 0 and the
            // line moves from the Spine position to the button; at timer 0.25 it sits halfway.
            float timer = 0.5f;
            while (timer > 0)
            {
                effectLine.position = Vector3.Lerp(targetButton.position, start, timer / 0.5f);
                yield return null;
                timer -= Time.deltaTime;
            }
            effectCenter.gameObject.SetActive(false);
            effectLine.gameObject.SetActive(false);
            effectHit.gameObject.SetActive(true);
            effectHit.position = targetButton.position;
            // The hit effect stays visible for 1.5 s.
            yield return new WaitForSeconds(0.5f + 1f);
            effectHit.gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        if (request != null)
        {
            request.Unload();
        }
        if (effectContainer != null)
        {
            Destroy(effectContainer.gameObject);
        }
        if (requestCenter != null)
        {
            requestCenter.Unload();
        }
        if (requestLine != null)
        {
            requestLine.Unload();
        }
        if (requestHit != null)
        {
            requestHit.Unload();
        }
    }
}
