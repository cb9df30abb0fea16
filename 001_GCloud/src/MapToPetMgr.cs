/*
 * Shows a fading map shortcut into the pet screen and controls when it appears. The shortcut's
 * CanvasGroup opacity is driven through the Alpha property, which also switches the GameObject on
 * and off. The show button starts a coroutine only when a pet can level up. That coroutine holds
 * the shortcut fully visible, then hands Alpha to a HOTween fade down to 0. Because HOTween
 * animates properties by name, the opacity and the per-axis scale are exposed as public
 * properties.
 */
using System.Collections;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.UI;

public class MapToPetMgr : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup cg;
    [SerializeField]
    private Button btn_pet;
    [SerializeField]
    private Button btn_show;

    private float showTime = 4f;
    private float fadeoutTime = 1.5f;

    Coroutine cShow = null;
    private float alpha;

    public float Alpha
    {
        get { return alpha; }
        set
        {
            // Only exactly 1 activates the object and only 0 or below deactivates it. Values in
            // between just set opacity, so mid-fade the object stays active.
            if (value == 1)
            {
                gameObject.SetActive(true);
            }
            else if (value <= 0)
            {
                gameObject.SetActive(false);
                if (MapManager.Instance.mapshipguide != null)
                {
                    // Sums CurrentlLevel over IslandInfos indices islandId-1 down to 0. For
                    // example, islandId 3 reads indices 2, 1 and 0. The ship guide is destroyed
                    // only if that sum is nonzero.
                    int tNum = 0;
                    for (int i = Global.islandData.islandId - 1; i >= 0; i--)
                    {
                        tNum += MapManager.Instance.mapModel.IslandInfos[i].CurrentlLevel;
                    }
                    if (tNum != 0)
                        MapManager.Instance.mapshipguide.CurrentMapShipGuideStatus = MapShipGuideStatus.Destroy;
                }
            }
            alpha = value;
            cg.alpha = alpha;
        }
    }
    public GameObject Btn4Pet { get { return btn_pet.gameObject; } }
    void Start()
    {
        Hide();
        btn_pet.onClick.AddListener(GoToPet);
        btn_show.onClick.AddListener(ShUIShowMapToPet);

        this.alpha = this.cg.alpha;
    }

    void OnDestroy()
    {
        btn_pet.onClick.RemoveAllListeners();
        btn_show.onClick.RemoveAllListeners();
    }

    public void GoToPet()
    {
        // A busy game blocks the jump, except while the pet guide is running.
        if (Global.busy && !PetGuide.isGuiding)
            return;
        UIPet.Show();

        if (MapManager.Instance.mapshipguide != null)
            MapManager.Instance.mapshipguide.CurrentMapShipGuideStatus = MapShipGuideStatus.Destroy;
    }
    private void Hide()
    {
        Alpha = 0;
    }

    public void ShUIShowMapToPet()
    {
        if (Pet.PetCanLevelUp())
        {
            // Stopping any earlier run restarts the visible period, so a repeated click extends it
            // rather than letting two fades overlap.
            if (cShow != null)
                CoroutineProxy.Stop(cShow);

            cShow = CoroutineProxy.Start(FadeOut());
        }
    }

    IEnumerator FadeOut()
    {
        // Kills a fade still running from a previous show, so it cannot pull Alpha back down after
        // it is set to 1.
        HOTween.Kill(this);
        Alpha = 1;
        // The shortcut stays up for 6 seconds during the ship guide, otherwise for showTime (4 s).
        if (MapShipGuide.isGuiding)
            yield return new WaitForSeconds(6);
        else
            yield return new WaitForSeconds(showTime);
        // Fades Alpha to 0 over fadeoutTime (1.5 s). Reaching 0 runs the setter's deactivation
        // branch.
        HOTween.To(this, fadeoutTime, new TweenParms().Prop("Alpha", 0.0f).Ease(EaseType.EaseInSine));
    }

    public void FadeOutImmediately()
    {
        if (cShow != null)
            CoroutineProxy.Stop(cShow);
        HOTween.Kill(this);
        Alpha = 0;
    }

    /// <summary>
    /// Squash-and-stretch pop in three chained steps per axis, each lasting time (0.17 s), about
    /// 0.51 s in all. X goes 0.9 → 1.05 → 0.95 → 1.0. Y holds at 0.9, then goes to 1.10 and back to
    /// 1.0.
    /// </summary>
    void OnShow()
    {
        LocalScaleX = 0.9f;
        LocalScaleY = 0.9f;
        gameObject.SetActive(true);
        HOTween.Kill(this);
        HOTween.To(this, time, new TweenParms().Prop("LocalScaleX", 1.05f).Ease(EaseType.EaseOutCubic).OnComplete(() =>
        {
            HOTween.To(this, time, new TweenParms().Prop("LocalScaleX", 0.95f).Ease(EaseType.EaseInCubic).OnComplete(() =>
            {
                HOTween.To(this, time, new TweenParms().Prop("LocalScaleX", 1.00f).Ease(EaseType.Linear));
            }));
        }));
        HOTween.To(this, time, new TweenParms().Prop("LocalScaleY", 0.9f).Ease(EaseType.EaseInCubic).OnComplete(() =>
        {
            HOTween.To(this, time, new TweenParms().Prop("LocalScaleY", 1.10f).Ease(EaseType.EaseOutCubic).OnComplete(() =>
            {
                HOTween.To(this, time, new TweenParms().Prop("LocalScaleY", 1.00f).Ease(EaseType.Linear));
            }));
        }));
    }
    /// <summary>
    /// Separate axis properties let HOTween animate one scale component while the other two are
    /// kept unchanged.
    /// </summary>
    public float LocalScaleX
    {
        set
        {
            transform.localScale = new Vector3(value, transform.localScale.y, transform.localScale.z);
        }
        get
        {
            return transform.localScale.x;
        }
    }
    public float LocalScaleY
    {
        set
        {
            transform.localScale = new Vector3(transform.localScale.x, value, transform.localScale.z);
        }
        get
        {
            return transform.localScale.y;
        }
    }
    [SerializeField]
    private float time = 0.17f;
}
