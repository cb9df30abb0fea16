/*
 * Shows a one-time tap hint for the octopus skill. CheckShowTip plays a guide voice and starts a
 * coroutine. The coroutine loads the hint prefab, points its hand at the octopus option in
 * UISkillSelector, then records the hint as seen in PlayerPrefs under a per-user key. Hide stops
 * the voice and destroys the hint after 3 s, and OnDestroy unloads the loaded asset.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class OctopusUsingTip : MonoBehaviour
{

    #region Variable Declaration

    [SerializeField] GuideClick click;
    private static string prefsKey
    {
        get
        {
            return string.Format("PetUsedOctupus{0}", Global.userData.uid);
        }
    }
    /// <summary>
    /// Returns false while the pet guide runs or once the stored flag is 1. Otherwise it returns
    /// true only when octopus data exists and its skill is usable.
    /// </summary>
    private static bool needShowTip
    {
        get
        {
            if (GuideMgr.Instance.IsGuideingById(GuideID.Pet) || PlayerPrefs.HasKey(prefsKey) && 1 == PlayerPrefs.GetInt(prefsKey))
                return false;
            var data = Pet.GetData(PetID.octopus);
            return data != null && data.canUseSkill;
        }
        set
        {
            // Only assigning false has an effect, writing 1. Assigning true does nothing and never
            // clears the flag.
            if (value)
                return;
            PlayerPrefs.SetInt(prefsKey, 1);
        }
    }
    private static GameAssetRequest _request;
    private static OctopusUsingTip _instance;
    private static int voiceID;
    #endregion
    #region public methods

    public static void CheckShowTip()
    {
        if (needShowTip == false)
            return;

        PlayVioce();
        CoroutineProxy.Start(ShowTap());
    }
    #endregion

    #region Non-public methods

    private static void PlayVioce()
    {
        AudioPlayer.Instance.DownMusic(1);
        // Lowers the music for the voice, and the completion callback raises it again.
        voiceID = AudioPlayer.Instance.PlayGuide("PetGuide_EnergyEnough4Octopus.mp3", delegate (bool finish)
        {
            AudioPlayer.Instance.UpMusic();
        }, 0f);
    }

    private static IEnumerator ShowTap()
    {
        yield return Instantiate();
        _instance.ShowTapHand();
        needShowTip = false;
    }

    private static IEnumerator Instantiate()
    {
        // Locks input until the prefab has loaded and been instantiated.
        Global.locked = true;
        _request = GameAssets.LoadAsync<GameObject>("Guide/UseOctopusClick");
        yield return _request;
        _instance = Instantiate(_request.asset as GameObject).GetComponent<OctopusUsingTip>();
        Global.locked = false;
    }

    void ShowTapHand()
    {
        GuideClickTarget target;
        target = new GuideClickTarget(UISkillSelector.GetOptionByID(PetID.octopus), 1.5f, new Vector3(0f, 100f, 0f));
        click.Show(target, 0.0f);
    }

    public static void Hide()
    {
        // Does nothing if the hint was never created or is already inactive.
        if (_instance == null || !_instance.gameObject.activeInHierarchy)
            return;
        _instance.click.Hide();
        AudioPlayer.Instance.Stop(voiceID);
        Destroy(_instance.gameObject,3);
    }
    void OnDestroy()
    {
        if (_request != null)
        {
            _request.Unload();
        }
    }
    #endregion

}
