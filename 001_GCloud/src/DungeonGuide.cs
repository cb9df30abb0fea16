/*
 * Runs a scripted first-time dungeon tutorial as a chain of Unity coroutines. StartGuide loads and
 * instantiates the guide prefab once through Init, then leads the player from the activity list
 * toggle to the dungeon activity button and waits for the dungeon UI. From there it shows an intro
 * card, points at the summon button and waits until the boss is awake. Show is a separate entry
 * point that plays two summon tips and a shoot tip, each skippable by a click, and then releases
 * the hand-operation locks and records a mission. The static guide field holds the live instance,
 * and Global.locked blocks input during transitions.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class DungeonGuide : MonoBehaviour
{
    public GuideClick click;
    public GameObject beginGuide;
    public GameObject summonGuide;
    public GameObject shootGuide;
    /// <summary>
    /// One shared next button, reparented under whichever tip card is showing and moved back under
    /// this object when the card closes.
    /// </summary>
    public GameObject nextBtn;

    public GuideMask GuideMask;

    public RectTransform SummonBtnRect;
    public bool showCannon = true;
    public Text summonText;
    public Text beginText;
    public Text shootText;

    /// <summary>
    /// Set only by Init and cleared in OnDestroy; Init loads nothing while it is non-null, and
    /// GuideClickSummon dereferences it without a null check.
    /// </summary>
    public static DungeonGuide guide = null;

    /// <summary>
    /// True from ShowBegin or Show until Show finishes.
    /// </summary>
    public bool inGuide = false;

    /// <summary>
    /// Handshake flag for Show: Show sets it before starting a tip, and a tip clears it when it
    /// ends on its own, which lets Show's loop move on.
    /// </summary>
    private bool isCoroutine = false;

    /// <summary>
    /// Does nothing when a guide already exists; otherwise holds Global.locked while the prefab
    /// loads, so input is blocked until the instance is registered.
    /// </summary>
    public static IEnumerator Init()
    {
        if (guide == null)
        {
            Global.locked = true;
            var request = GameAssets.LoadAsync<GameObject>("Guide/DungeonGuide");
            yield return request;
            guide = (UnityEngine.Object.Instantiate(request.asset as GameObject) as GameObject).GetComponent<DungeonGuide>();
            DungeonSceneManager.MarkAsset(DungeonSceneManager.AssetName.DungeonGuide, request, guide.gameObject);
            Global.locked = false;
            guide.inGuide = true;
            guide.showCannon = false;
        }
    }

    private bool mCanClick = false;

    /// <summary>
    /// Reads false while Global.locked is set, so a click during a lock does not advance a tip even
    /// after the tip enabled clicking.
    /// </summary>
    private bool canClick
    {
        get { return mCanClick && !Global.locked; }
        set { mCanClick = value; }
    }

    private static bool _isForceGuiding = false;

    public static bool IsForceGuiding
    {
        get { return _isForceGuiding; }
        private set { _isForceGuiding = value; }
    }

    /// <summary>
    /// Switches three other components' locks and IsForceGuiding together; it is turned on when the
    /// entrance guide starts and off only at the end of Show.
    /// </summary>
    private static void ToggleHandOperationLockState(bool enable)
    {
        ViewToIsland.Locked = enable;
        WheelButton.Locked = enable;
        UIMenu.Locked = enable;
        IsForceGuiding = enable;
    }

    /// <summary>
    /// The caller yields on this, so the guide sequence pauses for the same time that input stays
    /// locked.
    /// </summary>
    private IEnumerator KeepLock(float time)
    {
        Global.locked = true;
        yield return new WaitForSeconds(time);
        Global.locked = false;
    }

    /// <summary>
    /// Runs the entrance guide on the instance itself, so that coroutine stops if the guide object
    /// is destroyed.
    /// </summary>
    public static IEnumerator StartGuide()
    {
        yield return Init();
        if (guide != null)
            guide.StartCoroutine(guide.ShowEntranceGuideInCoroutine());
    }

    IEnumerator ShowEntranceGuideInCoroutine()
    {
        ToggleHandOperationLockState(true);
        GuideMask.gameObject.SetActive(true);
        click.gameObject.SetActive(true);
        // Only when the activity list is hidden does the guide point at its toggler; the
        // state-change callback sets the flag polled below.
        if(!ActivityCenter.mInstance.VisibleOfActList)
        {
            Global.locked = true;
            bool completeChangeState = false;
            var toggler = ActivityCenter.mInstance.GetActivityTogglerScript();
            toggler.OnStartChangeStateCallback = (destState) =>
            {
                completeChangeState = true;
            };
            var actInstanceTransform = toggler.transform;
            click.Show(new GuideClickTarget(actInstanceTransform, 1.5f), 0);
            GuideMask.target = new GuideMaskTarget(actInstanceTransform as RectTransform, Vector2.one);
            GuideMask.Show(true);
            // The lock is held only while the hand and mask are placed, then released so the
            // player can press the toggler.
            Global.locked = false;

            while (!completeChangeState)
            {
                yield return null;
            }
            Global.locked = true;
            click.Hide();
            Global.locked = false;
        }
        // A started toggle is not enough; this waits until the list is actually visible.
        while (!ActivityCenter.mInstance.VisibleOfActList)
            yield return null;
        Global.locked = true;
        click.Hide();
        yield return KeepLock(0.1f);
        Global.locked = false;


        var continueTarget = ActivityCenter.mInstance.GetActButton("dungeon");
        // If no "dungeon" button is found, the click step is skipped and the guide goes straight
        // to hiding and waiting for the dungeon UI.
        if (continueTarget != null)
        {
            bool completeClick = false;
            Action onClickCallback = delegate { completeClick = true; };
            var actBtn = continueTarget.GetComponent<ActButton>();
            actBtn.OnButtonClickCallback = onClickCallback;
            var clickTarget = new GuideClickTarget(continueTarget, 1.5f);
            click.Show(clickTarget, 0f);
            GuideMask.target = new GuideMaskTarget(continueTarget as RectTransform, Vector2.one);
            GuideMask.Show(false);
            Global.locked = false;
            while (!completeClick)
            {
                yield return null;
            }

            // Clears the callback so later presses of the button no longer set this closure's
            // flag.
            actBtn.OnButtonClickCallback = null;
        }
        click.Hide();
        GuideMask.Hide(true);
        // Waits until the dungeon main UI exists and is shown before the summon tips begin.
        while (UIDungeonMain.mInstance == null || !UIDungeonMain.mInstance.visible)
            yield return null;
        yield return GuideClickSummon();
    }

    /// <summary>
    /// Steps run strictly in order: intro card, summon button, then the summon panel until the boss
    /// wakes.
    /// </summary>
    public static IEnumerator GuideClickSummon()
    {
        yield return guide.ShowBegin();
        yield return guide.ShowClickSummon(UIDungeonMain.mInstance.summonButton.transform);
        yield return guide.GuideSummonBoss();
    }

    /// <summary>
    /// The card cannot be dismissed for 3 seconds; after that, any left mouse press anywhere closes
    /// it, not only a press on the next button.
    /// </summary>
    IEnumerator ShowBegin()
    {
        inGuide = true;
        Global.locked = true;
        ActiveMask(true);
        beginGuide.SetActive(true);
        PlayAudio("DungeonGuide_0.mp3");
        beginText.text = string.Format(Language.GetText("UI.Dungeon.GuideBegin"), Language.GetText("UI.Dungeon.BossName"));
        yield return new WaitForSeconds(3f);
        nextBtn.gameObject.SetActive(true);
        nextBtn.transform.SetParent(beginGuide.transform, false);
        while (!Input.GetMouseButtonDown(0))
            yield return null;
        ActiveMask(false);
        beginGuide.gameObject.SetActive(false);
        nextBtn.gameObject.SetActive(false);
        nextBtn.transform.SetParent(transform, false);
        Global.locked = false;
    }

    IEnumerator ShowClickSummon(Transform target)
    {
        click.gameObject.SetActive(true);
        // The mask cutout uses SummonBtnRect while the hand points at the passed target, 0.4 units
        // above it.
        GuideMask.Show(new GuideMaskTarget(SummonBtnRect, Vector3.one) { }, true);
        click.Show(new GuideClickTarget(target, 1.5f, Vector3.up * 0.4f), 0f);
        Global.locked = true;
        yield return new WaitForSeconds(0.5f);
        Global.locked = false;
        PlayAudio("DungeonGuide_1.mp3");
        showCannon = true;

        yield return WaitForClickSummon();
        click.Hide();
        yield break;
    }

    /// <summary>
    /// The panel's close button stays hidden until the boss is awake, so the player cannot leave
    /// the summon step early; WaitForClickSummon has already made sure the panel instance exists.
    /// </summary>
    IEnumerator GuideSummonBoss()
    {
        UIDungeonUseSummon.mInstance.SetCloseBtnActive(false);
        click.gameObject.SetActive(true);
        click.Show(new GuideClickTarget(UIDungeonUseSummon.mInstance.GetGuideClickRectTransform(), 1.5f, Vector3.up * 0.4f), 0f);
        while(!DungeonSceneManager.mInstance.isBossAwake)
        {
            yield return null;
        }
        click.Hide();
        UIDungeonUseSummon.mInstance.SetCloseBtnActive(true);
    }

    /// <summary>
    /// Each of the three phases works the same way: set isCoroutine, start the tip by name so it
    /// can be stopped by name, then check every frame for an allowed click or for the tip ending
    /// itself. A click stops the tip, and the tip's own cleanup then never runs, so its panel and
    /// the next button are hidden here instead.
    /// </summary>
    public IEnumerator Show()
    {
        inGuide = true;
        showCannon = false;
        // Clicks count only after a tip sets canClick, which happens 3 seconds into the tip.
        canClick = false;
        isCoroutine = true;
        StartCoroutine("ShowSummonGuide");
        while (true)
        {
            if ((Input.GetMouseButtonDown(0) && canClick) || isCoroutine == false)
            {
                if(isCoroutine == true)
                {
                    StopCoroutine("ShowSummonGuide");
                    summonGuide.gameObject.SetActive(false);
                    nextBtn.gameObject.SetActive(false);
                    nextBtn.transform.SetParent(transform, false);
                }
                isCoroutine = false;
                canClick = false;
                break;
            }
            yield return null;
        }

        isCoroutine = true;

        StartCoroutine("ShowSummonGuide2");
        while (true)
        {
            if ((Input.GetMouseButtonDown(0) && canClick) || isCoroutine == false)
            {
                if (isCoroutine == true)
                {
                    StopCoroutine("ShowSummonGuide2");
                    summonGuide.gameObject.SetActive(false);
                    nextBtn.gameObject.SetActive(false);
                    nextBtn.transform.SetParent(transform, false);
                }
                isCoroutine = false;
                canClick = false;
                break;
            }
            yield return null;
        }

        isCoroutine = true;
        showCannon = true;
        click.gameObject.SetActive(true);
        // The hand moves to the cannon before the shoot tip text appears.
        click.Show(new GuideClickTarget(DungeonSceneManager.mInstance.cannon.transform, 1.5f, Vector3.up * 0.4f), 0.5f);

        StartCoroutine("ShowShootGuide");
        while (true)
        {
            if ((Input.GetMouseButtonDown(0) && canClick) || isCoroutine == false)
            {
                if (isCoroutine == true)
                {
                    StopCoroutine("ShowShootGuide");
                    shootGuide.SetActive(false);
                    nextBtn.gameObject.SetActive(false);
                    nextBtn.transform.SetParent(transform, false);
                }
                isCoroutine = false;
                // Unlike the first two phases, canClick is not reset here.
                break;
            }
            yield return null;
        }
        // Waiting one frame keeps the click that ended the last phase from also satisfying
        // WaitForClick's GetMouseButtonDown check in the same frame.
        yield return null;

        inGuide = false;
        // WaitForClick destroys this object on the next click, and OnDestroy then clears guide.
        StartCoroutine(WaitForClick());
        DailyTaskModule.RecordMainMission("unLock", 1, "dungeon"); //任务统计

        ToggleHandOperationLockState(false);
    }

    /// <summary>
    /// The summon panel becoming visible is taken as the sign that the summon button was pressed.
    /// </summary>
    IEnumerator WaitForClickSummon()
    {

        while (UIDungeonUseSummon.mInstance == null || !UIDungeonUseSummon.mInstance.Visible)
            yield return null;
        click.Hide();
        GuideMask.Hide(false);
        GuideAudioPlayer.Instance.StopAudio();
        yield break;
    }

    IEnumerator WaitForClick()
    {
        while (!Input.GetMouseButtonDown(0))
            yield return null;
        click.Hide();
        GuideMask.Hide(false);
        GuideAudioPlayer.Instance.StopAudio();
        Destroy(gameObject);
        yield break;
    }

    /// <summary>
    /// With no click, the tip lasts 5 seconds: 3 seconds before clicks are allowed, then 2 more
    /// seconds before it hides itself and clears isCoroutine.
    /// </summary>
    IEnumerator ShowSummonGuide()
    {
        ActiveMask(true);
        summonText.text = string.Format(Language.GetText("UI.Dungeon.GuideSummon"), Language.GetText("UI.Dungeon.BossName"));
        summonGuide.gameObject.SetActive(true);
        PlayAudio("DungeonGuide_2.mp3");
        yield return new WaitForSeconds(3f);
        canClick = true;
        nextBtn.transform.SetParent(summonGuide.transform, false);
        nextBtn.gameObject.SetActive(true);
        yield return new WaitForSeconds(2f);
        summonGuide.gameObject.SetActive(false);
        nextBtn.transform.SetParent(transform, false);
        nextBtn.gameObject.SetActive(false);
        isCoroutine = false;
        ActiveMask(false);
    }

    IEnumerator ShowSummonGuide2()
    {
        ActiveMask(true);
        summonText.text = string.Format(Language.GetText("UI.Dungeon.GuideSummon2"), Language.GetText("UI.Dungeon.BossName"));
        summonGuide.gameObject.SetActive(true);
        PlayAudio("DungeonGuide_3.mp3");
        yield return new WaitForSeconds(3f);

        canClick = true;
        nextBtn.transform.SetParent(summonGuide.transform, false);
        nextBtn.gameObject.SetActive(true);
        yield return new WaitForSeconds(2f);
        summonGuide.gameObject.SetActive(false);
        nextBtn.transform.SetParent(transform, false);
        nextBtn.gameObject.SetActive(false);
        isCoroutine = false;
        ActiveMask(false);
    }

    /// <summary>
    /// Unlike the summon tips, there is no second wait: after 3 seconds it enables clicking, shows
    /// and at once hides the next button, and clears isCoroutine in the same frame, so the tip ends
    /// by itself after 3 seconds.
    /// </summary>
    IEnumerator ShowShootGuide()
    {
        ActiveMask(true);
        shootGuide.SetActive(true);
        shootText.text = Utils.Format(Language.GetText("UI.Dungeon.GuideShoot"), new object[] { Language.GetText("UI.Dungeon.BossName") });
        PlayAudio("DungeonGuide_4.mp3");
        yield return new WaitForSeconds(3f);
        canClick = true;
        nextBtn.transform.SetParent(shootGuide.transform, false);
        nextBtn.gameObject.SetActive(true);
        shootGuide.SetActive(false);
        nextBtn.gameObject.SetActive(false);
        nextBtn.transform.SetParent(transform, false);
        isCoroutine = false;
        ActiveMask(false);
    }

    void PlayAudio(string audioName)
    {
        GuideAudioPlayer.Instance.PlayAudio(audioName, 0f);
    }

    /// <summary>
    /// Clearing the static reference lets a later Init load a new guide.
    /// </summary>
    void OnDestroy()
    {
        guide = null;
    }

    /// <summary>
    /// Showing uses a null target and hiding passes true; both go through the same mask used for
    /// the pointer cutouts.
    /// </summary>
    void ActiveMask(bool active)
    {
        if(active)
            GuideMask.Show(null, true);
        else
            GuideMask.Hide(true);
    }
}
