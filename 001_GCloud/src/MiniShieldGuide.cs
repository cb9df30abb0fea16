/*
 * Runs a tutorial pointer that walks the player through putting a mini shield on a building, with
 * a cap on how many times it is shown across sessions. GuideParse reads the stored count and,
 * while it is under the cap, loads and instantiates the prefab through Init. Each frame, Update
 * picks a step from the upgrade and use-shield UI state and points the click hint at the matching
 * target. The insert event, or reaching the cap, destroys the guide, and OnDestroy resets the
 * static state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MiniShieldGuide : MonoBehaviour {
    public GuideClick click;
    public static MiniShieldGuide guide;
    private static GameAssetRequest request;
    private static int guideCount = 0;
    private static readonly int maxGuideCount = 2;
    private int mStep = 0;

    public static IEnumerator Init()
    {
        // Skipped when a guide already exists, so a repeat call does not create a second instance.
        if (MiniShieldGuide.guide == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Guide/MiniShieldGuide");
            yield return request;
            guide = Instantiate(request.asset as GameObject).GetComponent<MiniShieldGuide>();
        }
    }

    public static void GuideParse()
    {
        guideCount = UserPrefs.GetInt("minishield_guide", 0);
        if(guideCount >= maxGuideCount)
        {
            return;
        }
        CoroutineProxy.Start(Init());
    }

    private void Awake()
    {
        EventCenter.AddListener("InsetMiniShield", GuideFinish);
    }

    private void Update()
    {
        if(!UIIslandUpgrade.Visible || Global.userData.MiniShield.Value <= 0 || Global.userData.guide != 0 || !UIIslandUpgrade.haveBuildings)
        {
            step = 0;
            click.Hide();
        }
        else if(UIIslandUpgrade.MaskMiniShieldSelect.gameObject.activeSelf && !UIUseMiniShield.visible)
        {
            Step2();
        }
        else if(UIUseMiniShield.visible)
        {
            Step3();
        }
        else
        {
            Step1();
        }

        if(guideCount >= maxGuideCount)
        {
            GuideFinish();
        }
    }

    private int step
    {
        get { return mStep; }
        set {
            // Only a drop from step 1 straight back to 0 counts as one showing. With the cap of 2,
            // the second such exit reaches the cap, and the check at the end of the same Update
            // finishes the guide.
            if(mStep == 1 && value == 0)
            {
                guideCount++;
                UserPrefs.SetInt("minishield_guide", guideCount);
            }
            mStep = value; 
        }
    }

    private void Step1()
    {
        // Each step returns early when it is already active, so Show runs once per step change
        // rather than every frame.
        if (step == 1)
            return;

        step = 1;
        click.gameObject.SetActive(true);

        click.Show(new GuideClickTarget(UIIslandUpgrade.miniShieldRect, 1.5f, Vector3.up * 0.4f), 0.5f);
    }

    private void Step2()
    {
        if (step == 2)
            return;

        step = 2;
        click.gameObject.SetActive(true);
        click.Show(new GuideClickTarget(UIIslandUpgrade.miniShieldGuideBuilging, 1.5f, Vector3.up * 0.4f), 0.5f);
    }

    private void Step3()
    {
        if (step == 3)
            return;

        step = 3;
        click.gameObject.SetActive(true);
        click.Show(new GuideClickTarget(UIUseMiniShield.GetOkButtonForGuide, 1.5f, Vector3.up * 0.4f), 0.5f);
    }

    private void StopAudio()
    {
        GuideAudioPlayer.Instance.StopAudio();
    }

    private void PlayAudio(string audioName)
    {
        GuideAudioPlayer.Instance.PlayAudio(audioName);
    }

    private void GuideFinish(object obj = null)
    {
        PlayerPrefs.SetInt("minishield_guide", maxGuideCount);
        Destroy(this.gameObject);
    }

    private void OnDestroy()
    {
        guideCount = 0;
        guide = null;
        request.Unload();
        EventCenter.RemoveListener("InsetMiniShield", GuideFinish);
    }
}
