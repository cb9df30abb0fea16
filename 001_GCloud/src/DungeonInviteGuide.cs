/*
 * Runs a scripted tutorial in a dungeon battle that walks the player through inviting a friend
 * with uid 0 and then plays that friend's attacks on the boss. StartGuide sets IsGuiding, takes
 * the uid-0 entry out of the shared damage list, and loads and instantiates the guide prefab once;
 * its Awake then starts Show, which steps through text panels, masks and click markers. After the
 * second text it splits the boss's remaining HP into hits, raises "DungeonFriendAttack" for each,
 * and OnShellBomb applies those hits to the restored uid-0 entry. The ShowText coroutine and
 * Show's wait loops coordinate through canClick, which also drives Global.locked, and isCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DungeonInviteGuide : MonoBehaviour
{
    public GameObject textGuide;
    public Text text;
    public GuideClick click;
    public GameObject nextBtn;
    public GuideMask mask;

    public static bool IsGuiding;

    /// <summary>
    /// Reading needs both the local flag and Global.locked to be false; writing sets Global.locked
    /// to the opposite, so setting it false also locks input globally until ShowText sets it true
    /// again.
    /// </summary>
    private bool canClick
    {
        get
        {
            return mCanClick && !Global.locked;
        }
        set
        {
            mCanClick = value;
            Global.locked = !value;
        }
    }
    /// <summary>
    /// True while a ShowText panel runs; ShowText clears it when its five seconds end, which also
    /// lets the wait loops advance without a click.
    /// </summary>
    private bool isCoroutine = false;

    public static DungeonInviteGuide Instance;

    /// <summary>
    /// Static so that the static Init and OnDestroy share it; OnDestroy unloads it and resets it to
    /// null, so the next StartGuide loads the prefab again.
    /// </summary>
    private static GameAssetRequest request;

    private bool mCanClick;
    /// <summary>
    /// Holds the uid-0 damage entry removed at start; PlayFireBoss adds it back before the attacks
    /// begin.
    /// </summary>
    private static DungeonDamageInfo s_npcInfo;
    /// <summary>
    /// Running total across OnShellBomb calls; the uid-0 entry's damage is set to this total rather
    /// than increased by each hit.
    /// </summary>
    private int totalDamage = 0;
    /// <summary>
    /// Hits not yet fired; once fired they move to _damageListForShow and wait there for
    /// OnShellBomb.
    /// </summary>
    private List<int> _damageList = new List<int>();
    private List<int> _damageListForShow = new List<int>();

    public static void StartGuide()
    {
        IsGuiding = true;
        HideNpcDamage();
        CoroutineProxy.Start(Init());
    }

    private static void HideNpcDamage()
    {
        s_npcInfo = DungeonData.dataBase.GetDamageInfoFromUid(0);
        if (s_npcInfo != null)
        {
            DungeonData.dataBase.damageList.Remove(s_npcInfo);
        }
    }

    static IEnumerator Init()
    {
        // The load runs only once; later calls reuse the finished request until OnDestroy clears
        // it.
        if (request == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Guide/DungeonInviteGuide");
            yield return request;
        }

        if (Instance == null)
        {
            if (request == null)
            {
                Debug.LogError("Request is null");
            }
            if (request != null && request.asset == null)
            {
                Debug.LogError("Asset is null");
            }

            // Instantiating the prefab runs Awake, which starts the whole guide sequence.
            Instance = (Instantiate(request.asset as GameObject) as GameObject).GetComponent<DungeonInviteGuide>();
        }

    }

    void Awake()
    {
        mask.gameObject.SetActive(false);
        ShowGuide();
    }

    void ShowGuide()
    {
        StartCoroutine(Show());
    }

    IEnumerator Show()
    {
        // The first text appears only once the scene is not busy and not shooting.
        while (true)
        {
            if (Global.busy == false
                && DungeonSceneManager.mInstance.isShooting == false)
            {
                this.canClick = false;
                isCoroutine = true;

                StartCoroutine("ShowText", 1);
                mask.Show(null, true);
                break;
            }

            yield return null;
        }

        while (true)
        {
            // && binds tighter than ||, so the loop exits on a click after ShowText has allowed
            // clicking, or once ShowText has finished by itself. An early click stops ShowText, so
            // its panel and nextBtn are reset here by hand.
            if (Input.GetMouseButtonDown(0) && this.canClick ||
                isCoroutine == false)
            {
                if (isCoroutine)
                {
                    StopCoroutine("ShowText");
                    textGuide.gameObject.SetActive(false);
                    nextBtn.gameObject.SetActive(false);
                    nextBtn.transform.SetParent(transform, false);
                }

                isCoroutine = false;

                mask.Hide(true);
                // One frame passes after hiding the mask before it is shown again around the
                // invite button.
                yield return null;

                AudioPlayer.Play("DungeonGuide_Invite_1.mp3");
                click.gameObject.SetActive(true);
                mask.Show(new GuideMaskTarget(UIDungeonBattle.mInstance.inviteBtn.transform as RectTransform, new Vector2(2f, 2.4f)), true);
                click.Show(new GuideClickTarget(UIDungeonBattle.mInstance.inviteBtn.transform as RectTransform, 1.5f, Vector3.up * 0.4f), 0.5f);
                break;
            }

            yield return null;
        }

        // Returns once the invite popup exists and is visible.
        yield return WaitForClickInviteBtn();

        mask.Hide(true);
        AudioPlayer.Play("NewGuide_ClickHere.mp3");
        click.gameObject.SetActive(true);
        click.Show(new GuideClickTarget(UIDungeonInvite.mInstance.GetInviteBtn().transform as RectTransform, 1.5f, Vector3.up * 0.4f), 0.5f);

        yield return WaitForClickInvite();

        mask.Hide(true);
        this.canClick = false;
        isCoroutine = true;

        StartCoroutine("ShowText", 2);
        mask.Show(null, true);

        while (true)
        {
            if (Input.GetMouseButtonDown(0) && this.canClick ||
            isCoroutine == false)
            {
                if (isCoroutine)
                {
                    StopCoroutine("ShowText");
                    textGuide.gameObject.SetActive(false);
                    nextBtn.gameObject.SetActive(false);
                    nextBtn.transform.SetParent(transform, false);
                }

                isCoroutine = false;

                mask.Hide(true);

                break;
            }

            yield return null;
        }

        yield return null;

        // Input stays locked while the friend's attacks play.
        Global.locked = true;
        yield return PlayFireBoss();

        Global.locked = false;
        yield return new WaitForSeconds(1.0f);

        this.canClick = false;
        isCoroutine = true;
        StartCoroutine("ShowText", 3);
        mask.Show(null, true);

        while (true)
        {
            if (Input.GetMouseButtonDown(0) && this.canClick ||
                isCoroutine == false)
            {
                if (isCoroutine)
                {
                    StopCoroutine("ShowText");
                    textGuide.gameObject.SetActive(false);
                    nextBtn.gameObject.SetActive(false);
                    nextBtn.transform.SetParent(transform, false);
                }

                isCoroutine = false;

                mask.Hide(true);

                break;
            }

            yield return null;
        }

        yield return null;

        // After the last text, waits for the reward UI, clears both guiding flags and destroys the
        // guide, which runs OnDestroy.
        yield return UIDungeonRewardGet.Init();

        IsGuiding = false;
        DungeonData.dataBase.isGuiding = false;

        Destroy(gameObject);
    }

    IEnumerator PlayPuzzleEffect()
    {
        UIPuzzle.mInstance.PlayUnloadEffect();
        yield return new WaitForSeconds(2.0f);
    }

    IEnumerator WaitForClickInvite()
    {
        Button.ButtonClickedEvent buttonEvent = UIDungeonInvite.mInstance.GetInviteBtn().onClick;
        // The invite button's Invite handler is swapped for Hide and the close button is disabled,
        // so pressing the invite button only closes the popup. Both are restored once the popup is
        // no longer visible.
        UIDungeonInvite.mInstance.GetInviteBtn().onClick.RemoveListener(UIDungeonInvite.mInstance.Invite);
        UIDungeonInvite.mInstance.GetInviteBtn().onClick.AddListener(UIDungeonInvite.mInstance.Hide);

        UIDungeonInvite.mInstance.ActiveCloseBtn(false);
        while (UIDungeonInvite.mInstance.popup.visible)
        {
            yield return null;
        }

        UIDungeonInvite.mInstance.GetInviteBtn().onClick.RemoveListener(UIDungeonInvite.mInstance.Hide);
        UIDungeonInvite.mInstance.GetInviteBtn().onClick.AddListener(UIDungeonInvite.mInstance.Invite);
        UIDungeonInvite.mInstance.ActiveCloseBtn(true);
        this.click.Hide();
    }

    void CreateNpcData()
    {
        // The invite list is replaced by a single entry for friend uid 0 marked as met, so the
        // popup offers only that friend.
        DungeonData.dataBase.friendsInviteInfo.Clear();
        FriendData friendData = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(0);
        DungeonFriendInviteInfoItem item = new DungeonFriendInviteInfoItem();
        item.uid = 0;
        item.isMeetIsland = true;
        item.friendData = friendData;
        DungeonData.dataBase.friendsInviteInfo.Add(item);
    }

    IEnumerator WaitForClickInviteBtn()
    {
        CreateNpcData();
        UIDungeonBattle.mInstance.inviteBtn.SetActive(true);
        while (UIDungeonInvite.mInstance == null || UIDungeonInvite.mInstance.popup.visible == false)
        {
            yield return null;
        }

        this.click.Hide();
    }

    IEnumerator PlayFireBoss()
    {
        yield return new WaitForSeconds(1.0f);
        // The whole remaining boss HP is dealt as the friend's damage.
        FormatDamageList(DungeonSceneManager.mInstance.BossHp.remainHp);
        DungeonData.dataBase.damageList.Add(s_npcInfo);
        // Each pass marks the uid-0 entry changed, raises the attack event with the next hit and
        // moves it to the show list, with 0.4 seconds between hits.
        while (GetDamage() > 0)
        {
            DungeonData.dataBase.GetDamageInfoFromUid(0).hasChange = true;
            EventCenter.Invoke("DungeonFriendAttack", GetDamage());
            RemoveDamageFromList();
            yield return new WaitForSeconds(0.4f);
        }

        yield return new WaitForSeconds(3.0f);
    }

    public void OnShellBomb(object parms = null)
    {
        // Does nothing when no fired hit is waiting.
        if (_damageListForShow.Count <= 0)
        {
            return;
        }

        int damage = _damageListForShow[0];
        SetNpcDamage(damage);
        // The joined remaining HP is clamped at 0.
        DungeonData.dataBase.joinRemainHp = Mathf.Max(DungeonData.dataBase.joinRemainHp - damage, 0);
        _damageListForShow.RemoveAt(0);
        //伤害高的始终保持在umi私人伤害条上面
        if (DungeonData.dataBase.damageList[1].damage > DungeonData.dataBase.damageList[0].damage)
        {
            // Moving entry 0 to the end puts the former entry 1 first; with two entries this is a
            // swap. The comparison needs at least two entries in damageList.
            DungeonData.dataBase.damageList.Add(DungeonData.dataBase.damageList[0]);
            DungeonData.dataBase.damageList.RemoveAt(0);
        }
    }

    void SetNpcDamage(int damage)
    {
        totalDamage += damage;
        // The uid-0 entry is re-added if missing, but only when the list is non-empty, since the
        // check sits inside the loop. Every entry with uid "0" gets the running total and the
        // friend's name.
        for (int i = 0; i < DungeonData.dataBase.damageList.Count; i++)
        {
            if (!DungeonData.dataBase.damageList.Contains(s_npcInfo))
            {
                DungeonData.dataBase.damageList.Add(s_npcInfo);
            }

            if (DungeonData.dataBase.damageList[i].uid == 0.ToString())
            {
                DungeonData.dataBase.damageList[i].damage = totalDamage;
                DungeonData.dataBase.damageList[i].name = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(0).name;
            }
        }
    }

    void FormatDamageList(int damage)
    {
        int hitDamage = 400;
        // Example: 1000 gives hits 400, 400, 200. Exactly 400 gives one hit of 400, and 0 gives a
        // single 0, so PlayFireBoss fires nothing.
        while (damage > hitDamage)
        {
            _damageList.Add(hitDamage);
            damage -= hitDamage;
        }
        _damageList.Add(damage);
    }

    /// <summary>
    /// Peeks without removing; 0 means no hits are left.
    /// </summary>
    int GetDamage()
    {
        if (_damageList.Count > 0)
        {
            int damage = _damageList[0];
            return damage;
        }
        return 0;
    }

    void RemoveDamageFromList()
    {
        if (_damageList.Count == 0)
        {
            return;
        }
        _damageListForShow.Add(_damageList[0]);
        _damageList.RemoveAt(0);
    }

    /// <summary>
    /// Waits until ActivityCenter is hidden and UIPuzzle exists, then hides the click marker.
    /// </summary>
    IEnumerator WaitForClickBtn()
    {
        while (true)
        {
            if (ActivityCenter.mInstance.Visible || UIPuzzle.mInstance == null)
            {
                yield return null;
                continue;
            }

            this.click.Hide();
            yield break;
        }
    }

    /// <summary>
    /// Shows the localized text and voice clip for the step. After 3 seconds it enables nextBtn and
    /// clicking, and after 2 more it hides the panel and clears isCoroutine. It is started by name
    /// so that StopCoroutine("ShowText") can cancel it.
    /// </summary>
    IEnumerator ShowText(int step)
    {
        this.text.text = Language.GetText("Guide.DungeonInvite.step" + step.ToString());

        if (step == 1)
        {
            PlayAudio("DungeonGuide_Invite_0.mp3");
        }

        if (step == 2)
        {
            PlayAudio("DungeonGuide_Invite_2.mp3");
        }

        if (step == 3)
        {
            PlayAudio("DungeonGuide_Invite_3.mp3");
        }

        textGuide.gameObject.SetActive(true);
        yield return new WaitForSeconds(3.0f);

        nextBtn.transform.SetParent(textGuide.transform, false);
        nextBtn.gameObject.SetActive(true);
        this.canClick = true;

        yield return new WaitForSeconds(2.0f);
        textGuide.gameObject.SetActive(false);

        nextBtn.transform.SetParent(this.transform, false);
        nextBtn.gameObject.SetActive(false);
        isCoroutine = false;
    }

    void PlayAudio(string audioName)
    {
        GuideAudioPlayer.Instance.PlayAudio(audioName, 0f);
    }

    void OnDestroy()
    {
        // Resets the static state so StartGuide can run again, and unloads the loaded prefab.
        IsGuiding = false;

        Instance = null;
        request.Unload();
        request = null;
    }
}
