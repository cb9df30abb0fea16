using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Target buttons over the buildings of the attacked island; only standing buildings can be
/// picked. Made on the first Show from "IslandButton/AttackSelect".
/// </summary>
public class AttackSelect : MonoBehaviour
{
    private static AttackSelect mInstance;
    private static GameAssetRequest request;
    private static IslandData lastData;

    // One per building slot.
    public IslandButton[] buttons = new IslandButton[IslandData.buildingCount];
    [SerializeField]
    private Sprite goldBubble;
    private Sprite[] normalBubbles;
    private bool mVisible;

    public static bool Visible
    {
        get { return mInstance != null && mInstance.mVisible; }
    }

    void Awake()
    {
        normalBubbles = new Sprite[buttons.Length];
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].index = i;
            normalBubbles[i] = buttons[i].GetComponent<Image>().sprite;
        }
    }

    void OnDestroy()
    {
        mInstance = null;
        if (request != null)
        {
            request.Unload();
            request = null;
        }
    }

    /// <summary>
    /// A null data shows the buttons again for the island shown last.
    /// </summary>
    public static IEnumerator Show(IslandData data)
    {
        if (data != null)
            lastData = data;
        if (lastData == null)
            yield break;
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("IslandButton/AttackSelect");
            yield return request;
            GameObject obj = Instantiate(request.asset as GameObject);
            obj.name = "AttackSelect";
            mInstance = obj.GetComponent<AttackSelect>();
        }
        mInstance.StartCoroutine(mInstance.ShowInternal(lastData));
    }

    IEnumerator ShowInternal(IslandData data)
    {
        mVisible = true;
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].Hide(false);
            buttons[i].GetComponent<Image>().sprite = normalBubbles[i];
        }
        Transform island = Global.attackIsland.transform;
        for (int i = 0; i < buttons.Length; i++)
        {
            if (data.buildings[i] <= 0 || data.GetBuildingStatus(i) == BuildingStatus.Destroy)
                continue;
            Vector3 screenPoint = Global.camera.cameraComponent.WorldToScreenPoint(island.TransformPoint(Island.GetBombConfig(data.islandId, i)));
            buttons[i].transform.position = Global.uiCamera.ScreenToWorldPoint(screenPoint);
            buttons[i].Show();
            yield return new WaitForSeconds(IslandButton.showDuration * 0.5f);
        }
    }

    public static void Hide()
    {
        if (mInstance == null || !mInstance.mVisible)
            return;
        mInstance.mVisible = false;
        mInstance.StopAllCoroutines();
        foreach (var button in mInstance.buttons)
        {
            if (button.visible)
                button.Hide(true);
        }
    }

    public static void Destroy()
    {
        if (mInstance != null)
            Destroy(mInstance.gameObject);
        lastData = null;
    }

    /// <summary>
    /// The first button that can be picked, for the wanted guide to point at.
    /// </summary>
    public static IslandButton GetWantedGuideButton()
    {
        foreach (var button in mInstance.buttons)
        {
            if (button.visible)
                return button;
        }
        return mInstance.buttons[0];
    }

    /// <summary>
    /// With the shark's gold skill every target shows the gold bubble.
    /// </summary>
    public static void Change2GoldBubble()
    {
        if (mInstance == null)
            return;
        foreach (var button in mInstance.buttons)
            button.GetComponent<Image>().sprite = mInstance.goldBubble;
    }
}
