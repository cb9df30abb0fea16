/*
 * Shows a reminder banner for either the puzzle or the daily bonus, with three text images chosen
 * by the day index. Show runs ShowPanel, which loads and instantiates the prefab once. It then
 * sets the sprites and stops silently if the day has no message. Otherwise it registers the window
 * through "WindowChange" with Hide as its close action. It waits until Global.busy is false and
 * RewardMgr shows no reward, then plays the popup. Hide sends "CloseWindow" and hides the popup.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class UIBanner : MonoBehaviour
{
    public enum Type
    {
        puzzle = 0,
        dailyBouns = 1,
    }

    static UIBanner banner;
    static GameAssetRequest request;
    [SerializeField] Popup popup;
    [SerializeField] Image role;
    /// <summary>
    /// Three text slots; a slot not used for a day gets a null sprite.
    /// </summary>
    [SerializeField] Image[] texts;
    [SerializeField] GameObject petAndPuzzle;
    [SerializeField] Sprite puzzle, dailyBouns;
    [SerializeField] Sprite tomorrow, afterTomorrow, getPuzzle;
    [SerializeField] Sprite more3days, login, gain;

    public static void Show(Type type, int dayIndex)
    {
        CoroutineProxy.Start(ShowPanel(type, dayIndex));
    }

    static IEnumerator ShowPanel(Type type, int dayIndex)
    {
        if (banner == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Banner/UI_Banner");
            yield return request;
            banner = Instantiate(request.asset as GameObject).GetComponent<UIBanner>();
        }

        // On false the banner is already built but is neither registered nor shown.
        if (!banner.SetImgs(type, dayIndex))
            yield break;

        BackInfo bf = new BackInfo(banner.name);
        bf.close = banner.Hide;
        EventCenter.Invoke("WindowChange", bf);

        // The do-while always waits at least one frame before it checks the busy and reward state.
        do
            yield return null;
        while (global::Global.busy || RewardMgr.Instance.IsDisplayingReward());

        yield return banner.popup.Show();
    }

    bool SetImgs(Type type, int dayIndex)
    {
        bool isContinue = false;
        switch (type)
        {
            case Type.dailyBouns:
                role.sprite = dailyBouns;
                isContinue = SetDailyBounsTexts(dayIndex);
                break;
            case Type.puzzle:
                role.sprite = puzzle;
                
                isContinue = SetPuzzleTexts(dayIndex);
                break;
            default:
                break;
        }
        role.SetNativeSize();
        // The pet and puzzle object is only active for the daily bonus.
        petAndPuzzle.SetActive(type == Type.dailyBouns);
        return isContinue;
    }

    bool SetPuzzleTexts(int dayIndex)
    {
        // Slots 1 and 2 are set before the day check, so they change even when the day is
        // rejected. Day 6 shows afterTomorrow, day 7 shows tomorrow, and any other day returns
        // false.
        texts[1].sprite = getPuzzle;
        texts[2].sprite = null;
        if (dayIndex == 6)
        {
            texts[0].sprite = afterTomorrow;
            return true;
        }
        else if (dayIndex == 7)
        {
            texts[0].sprite = tomorrow;
            return true;
        }
        return false;
    }

    bool SetDailyBounsTexts(int dayIndex)
    {
        // Only days 4, 5 and 6 have text. For example, day 5 shows afterTomorrow, login and gain.
        switch (dayIndex)
        {
            case 4:
                texts[0].sprite = more3days;
                texts[1].sprite = gain;
                texts[2].sprite = null;
                return true;
            case 5:
                texts[0].sprite = afterTomorrow;
                texts[1].sprite = login;
                texts[2].sprite = gain;
                return true;
            case 6:
                texts[0].sprite = tomorrow;
                texts[1].sprite = login;
                texts[2].sprite = gain;
                return true;
            default:
                break;
        }
        return false;
    }

    public void Hide()
    {
        BackInfo bf = new BackInfo(name);
        EventCenter.Invoke("CloseWindow", bf);
        CoroutineProxy.Start(popup.Hide());
    }

    void OnDestroy()
    {
        // The request is static, so it is only unloaded when a banner is destroyed.
        if (request != null)
            request.Unload();
    }
}
