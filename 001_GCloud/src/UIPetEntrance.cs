/*
 * Drives the pet entrance button on the main UI. Once the game is playing and the guide is
 * completed, each LateUpdate checks UI and camera conditions and slides the container in or out
 * with HOTween. A click opens either the unlock popup or the pet UI and marks the entrance opened,
 * which stops the early-island notice. Show refreshes the pet icon and the notice badge. Hide
 * tweens the container aside and deactivates it only after the tween ends. The single instance and
 * its button are exposed statically, and a Logout event destroys the entrance.
 */
using HOTween = Holoville.HOTween.HOTween;
using UnityEngine;
using UnityEngine.UI;

public class UIPetEntrance : MonoBehaviour
{
    private static UIPetEntrance entrance;
    public static Transform btn { get; private set; }
    public static bool visible { get { return entrance != null && entrance.mVisible; } }

    private Transform container;
    private bool mVisible;
    private bool opened;
    private int lastIconID;
    [SerializeField]
    private RawImage icon;
    [SerializeField]
    private GameObject notice;
    void Awake()
    {
        entrance = this;
        container = transform.Find("container");
        btn = container.Find("btn");
        btn.GetComponent<Button>().onClick.AddListener(OnBtnClick);
        EventCenter.AddListener("Logout", OnLogout);
        container.gameObject.SetActive(false);
    }

    void OnLogout(object obj)
    {
        EventCenter.RemoveListener("Logout", OnLogout);
        Destroy(gameObject);
    }

    void OnBtnClick()
    {
        // Clicks are ignored while the game is busy, unless the pet guide is running.
        if(Global.busy && !PetGuide.isGuiding)
            return;

        // Until the player's island id reaches petUnlockIslandId, a click shows the unlock popup
        // instead of the pet UI, but it still counts as opened.
        if(Global.islandData.islandId < Global.userData.petUnlockIslandId)
        {
            opened = true;
            CoroutineProxy.Start(UIPetUnlock.Init());
            return;
        }

        UIPet.Show();
        opened = true;
    }

    void LateUpdate()
    {
        if(Global.gameStatus != GameStatus.Playing || Global.userData.guide != GuideTrigger.Completed)
            return;

        // mVisible makes Show and Hide run only when the state changes, not on every frame.
        if(!Global.activityVisible || Global.isPopup || !Global.mainUIVisible || Global.camera.focusing || !Global.camera.isPlayOrIsland || Wheel.Instance.needHideUIForSuperWheel)
        {
            if(mVisible)
                Hide();
        }
        else if(!mVisible)
        {
            Show();
        }
    }

    void Show()
    {
        container.gameObject.SetActive(true);

        // Reset camera if last icon is not current one
        if(lastIconID != 0 && lastIconID != Pet.lastPet)
            PetCameraController.Instance.ResetCameraState();
        // A lastIconID of 0 means no icon has been shown yet, so the first Show never resets the
        // camera.
        lastIconID = Pet.lastPet;
        icon.texture = PetCameraController.Instance.getPetShow(Pet.lastPet, false);

        HOTween.Kill(container);
        HOTween.To(container, Config.MainUITweenDuration, new Holoville.HOTween.TweenParms().Prop("anchoredPosition", new Vector2(0, 0)));
        mVisible = true;
        SetNoticeActive();
    }

    /// <summary>
    /// Sets the notice active.
    /// </summary>
    void SetNoticeActive()
    {
        // The notice shows only on an entrance that was never opened while islandId is 2 or less.
        // For example, at islandId 3 it starts off and only the checks below can turn it on.
        notice.SetActive(!opened && !(Global.islandData.islandId > 2));
        if(notice.activeSelf)
            return;
        
        foreach(var pet in Pet.datas.Values)
        {
            if(pet.canLevelUp)
            {
                notice.SetActive(true);
                return;
            }
        }
        
        string key;

        foreach(var id in Pet.datas.Keys)
        {
            // A pet counts as new when its key, built from uid and pet id, exists with the value
            // 0.
            key = string.Format("PetNew{0}{1}", Global.userData.uid, id);
            if(PlayerPrefs.HasKey(key) && PlayerPrefs.GetInt(key) == 0)
            {
                notice.SetActive(true);
                return;
            }
        }
    }

    void Hide()
    {
        // The camera state is left alone while UINewPet is showing.
        if(!UINewPet.isShowing)
            PetCameraController.Instance.ResetCameraState();

        HOTween.Kill(container);
        // The tween moves the container to x 160. OnTweenComplete deactivates it only if no Show
        // has run in the meantime.
        HOTween.To(container, Config.MainUITweenDuration, new Holoville.HOTween.TweenParms().Prop("anchoredPosition", new Vector2(160, 0)).OnComplete(OnTweenComplete));
        mVisible = false;
    }

    void OnTweenComplete()
    {
        if(!mVisible)
            container.gameObject.SetActive(false);
    }
}
