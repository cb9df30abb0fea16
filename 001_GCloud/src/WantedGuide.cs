/*
 * Runs a one-time scripted tutorial over the attack-target screens. A static loader instantiates
 * the guide prefab, and the instance's Awake starts a single coroutine that walks the player
 * through text steps and highlighted button presses. Each highlighted press is awaited by a helper
 * that attaches a listener to the real button, polls a flag, then detaches it. While text or
 * transitions are showing, the shared Global.locked flag blocks other input. At the end the object
 * destroys itself, and OnDestroy clears the static handles so a later Init loads the prefab again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;



public class WantedGuide : MonoBehaviour {
    public GameObject textGuide;
    public Text text;
    public GuideClick click;
    public GameObject nextBtn;
    public GuideMask mask;
    /// <summary>
    /// Set true at the end of Init and cleared only when the Show sequence completes.
    /// </summary>
    public static bool inGuide;
    private bool isCoroutine;
    public static WantedGuide guide;
    /// <summary>
    /// Shared load handle for the prefab. Init loads only while it is null, and OnDestroy unloads
    /// and clears it.
    /// </summary>
    static GameAssetRequest request;

    private bool mCanClick;

    /// <summary>
    /// Couples the local click gate to the global lock. Setting false also locks global input and
    /// setting true unlocks it. Reading returns true only when both allow it, so a lock set
    /// elsewhere also blocks the skip click.
    /// </summary>
    private bool canClick
    {
        set
        {
            mCanClick = value;
            Global.locked = !value;
        }
        get
        {
            return mCanClick && !Global.locked;
        }
    }

    private bool _clickedTab;
    private bool _clickedItemButton;

    /// <summary>
    /// Meant to be yielded by the caller. It loads the prefab only if no request exists and
    /// instantiates it only if no guide exists; the new instance's Awake starts the tutorial.
    /// </summary>
    public static IEnumerator Init()
    {
        if (request == null)
        {
            Global.locked = true;
            request = GameAssets.LoadAsync<GameObject>("Guide/WantedGuide");
            yield return request;
            Global.locked = false;
        }

        if (guide == null)
        {
            if (request == null)
            {
                Debug.LogError("Request is null");
            }

            if(request != null && request.asset == null)
            {
                Debug.LogError("Asset is null");
            }

            guide = (Instantiate(request.asset as GameObject) as GameObject).GetComponent<WantedGuide>();
        }
        inGuide = true;
    }

	/// <summary>
	/// The mask starts hidden; Show enables it only after the target panel is up.
	/// </summary>
	void Awake () {
        mask.gameObject.SetActive(false);
        StartCoroutine(Show());
    }

    /// <summary>
    /// All three text steps share one pattern. ShowText is started by name so it can be stopped by
    /// name. The wait loop ends either when ShowText finishes (isCoroutine false, after about 5
    /// seconds) or on a mouse press once canClick turns true at 3 seconds. If a press ended it,
    /// isCoroutine is still true, so the cleanup ShowText would have done is repeated here.
    /// </summary>
    private IEnumerator Show()
    {
        Debug.Log("Start WantedGuide");
        Global.locked = true;

        // 等待战术攻击选择界面
        while (!AttackTargetPanel.Instance || !AttackTargetPanel.Instance.Visible || !AttackSelect.Visible)
        {
            yield return null;
        }
        Global.locked = false;


        // Locks global input until ShowText enables the skip click.
        canClick = false;
        isCoroutine = true;
        StartCoroutine("ShowText", 1);
        mask.Show();
        while (isCoroutine)
        {
            if (Input.GetMouseButtonDown(0) && canClick)
                break;
            yield return null;
        }

        if (isCoroutine)
        {
            StopCoroutine("ShowText");
            textGuide.gameObject.SetActive(false);
            nextBtn.gameObject.SetActive(false);
            nextBtn.transform.SetParent(transform, false);
        }
        
        isCoroutine = false;
        mask.Hide();
        yield return null;

        click.gameObject.SetActive(true);
        mask.Show(new GuideMaskTarget(AttackTargetPanel.Instance.GetFriendBtn().transform as RectTransform, new Vector2(1.5f, 3.3f), Vector2.down * 15));
        click.Show(new GuideClickTarget(AttackTargetPanel.Instance.GetFriendBtn().transform as RectTransform, 1.5f, Vector3.up * 0.4f), 0.5f);

        yield return WaitForClickTab();
        // 点击按钮以后执行
        mask.Hide();

        canClick = false;
        isCoroutine = true;
        StartCoroutine("ShowText", 2);

        // The item may not exist yet when step 2 starts. The mask is placed on it the first frame
        // it appears, and m keeps that from being reapplied every frame.
        bool m = false;
        while (isCoroutine)
        {
            if (!m && AttackTargetPanel.Instance.GetWantedGuideItem() != null)
            {
                m = true;
                mask.Show(new GuideMaskTarget(AttackTargetPanel.Instance.GetWantedGuideItem().transform as RectTransform, Vector2.one * 1.5f));
            }

            if (Input.GetMouseButtonDown(0) && canClick)
                break;
            yield return null;
        }

        if (isCoroutine)
        {
            StopCoroutine("ShowText");
            textGuide.gameObject.SetActive(false);
            nextBtn.gameObject.SetActive(false);
            nextBtn.transform.SetParent(transform, false);
        }

        isCoroutine = false;
        mask.Hide();
        yield return null;

        click.gameObject.SetActive(true);
        mask.Show(new GuideMaskTarget(AttackTargetPanel.Instance.GetWantedGuideItem().transform as RectTransform, Vector2.one * 1.5f));
        click.Show(new GuideClickTarget(AttackTargetPanel.Instance.GetWantedGuideItem().GetShowBtn().transform as RectTransform, 1.5f, Vector3.up * 0.4f), 0.5f);

        yield return WaitForClickItem();
        // 点击按钮以后执行
        mask.Hide();



        // Input stays locked while waiting for the selection view to become visible after the item
        // press.
        Global.locked = true;
        while (!AttackSelect.Visible)
            yield return null;

        Global.locked = false;
        
        click.gameObject.SetActive(true);
        mask.Show(new GuideMaskTarget(AttackSelect.GetWantedGuideButton().transform as RectTransform, Vector2.one * 1.5f));
        click.Show(new GuideClickTarget(AttackSelect.GetWantedGuideButton().transform as RectTransform, 1.5f, Vector3.up * 0.4f), 0.5f);

        yield return WaitForClickTarget();
        mask.Hide();

        // Locked again until the confirm panel shows; canClick = false then keeps it locked until
        // ShowText allows the skip click.
        Global.locked = true;
        while (!ConfirmPanel.Visible)
            yield return null;

        canClick = false;
        isCoroutine = true;
        mask.Show(new GuideMaskTarget(ConfirmPanel.Instance.main, new Vector2(20, 1.6f)));
        StartCoroutine("ShowText", 3);

        while (isCoroutine)
        {
            if (Input.GetMouseButtonDown(0) && canClick)
                break;
            yield return null;
        }

        if (isCoroutine)
        {
            StopCoroutine("ShowText");
            textGuide.gameObject.SetActive(false);
            nextBtn.gameObject.SetActive(false);
            nextBtn.transform.SetParent(transform, false);
        }

        isCoroutine = false;
        mask.Hide();
        yield return null;

        // 完成新手引导
        Global.locked = false;
        inGuide = false;

        // Destroying the object runs OnDestroy, which releases the loaded prefab.
        Destroy(gameObject);
    }

    private void ClickTab()
    {
        _clickedTab = true;
    }

    /// <summary>
    /// The listener is added to the real button, so the player's press performs the button's normal
    /// action as well as setting the flag.
    /// </summary>
    IEnumerator WaitForClickTab()
    {
        AttackTargetPanel.Instance.GetFriendBtn().button.onClick.AddListener(ClickTab);
        while (!_clickedTab)
            yield return null;
        click.Hide();
        AttackTargetPanel.Instance.GetFriendBtn().button.onClick.RemoveListener(ClickTab);
    }

    IEnumerator WaitForClickItem()
    {
        AttackTargetPanel.Instance.GetWantedGuideItem().GetShowBtn().onClick.AddListener(ClickItemButton);
        // Scrolling is disabled during the wait so the highlighted item stays under the mask and
        // pointer; it is re-enabled before the listener is removed.
        AttackTargetPanel.Instance.SetScrollRectEnable(false);

        while (!_clickedItemButton)
        {
            yield return null;
        }

        AttackTargetPanel.Instance.SetScrollRectEnable(true);
        click.Hide();
        AttackTargetPanel.Instance.GetWantedGuideItem().GetShowBtn().onClick.RemoveListener(ClickItemButton);
    }

    private void ClickItemButton()
    {
        _clickedItemButton = true;
    }

    private bool _clickedTarget;

    IEnumerator WaitForClickTarget()
    {
        AttackSelect.GetWantedGuideButton().button.onClick.AddListener(ClickTarget);

        while (!_clickedTarget)
            yield return null;

        click.Hide();
        AttackSelect.GetWantedGuideButton().button.onClick.RemoveListener(ClickTarget);
    }

    private void ClickTarget()
    {
        _clickedTarget = true;
    }

    /// <summary>
    /// The step number selects the localized key, e.g. step 2 reads Guide.Wanted.step2. Text shows
    /// for 3 seconds before the next button and skip click appear, then for 2 more before
    /// everything hides and isCoroutine tells Show to move on.
    /// </summary>
    IEnumerator ShowText(int step)
    {
        text.text = Language.GetText("Guide.Wanted.step" + step.ToString());

        textGuide.gameObject.SetActive(true);
        yield return new WaitForSeconds(3);
        

        nextBtn.transform.SetParent(textGuide.transform, false);
        nextBtn.gameObject.SetActive(true);
        canClick = true;
        yield return new WaitForSeconds(2);
        textGuide.gameObject.SetActive(false);
        nextBtn.transform.SetParent(transform, false);
        nextBtn.gameObject.SetActive(false);
        isCoroutine = false;
    }

    void PlayAudio(string audioName)
    {
        GuideAudioPlayer.Instance.PlayAudio(audioName, 0);
    }

    /// <summary>
    /// Clearing both statics lets the next Init load and instantiate a fresh guide.
    /// </summary>
    void OnDestroy()
    {
        guide = null;

        request.Unload();
        request = null;
    }

}
