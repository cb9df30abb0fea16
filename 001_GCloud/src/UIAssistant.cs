using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tip panel listing one picture, title and description per entry for a scene; a single instance is
/// kept in mModel.
/// </summary>
public class UIAssistant : MonoBehaviour
{
    public Popup   popUp;//all the asset is under 'SharkAssistantUI' 
    //objectPool for listItem
    private static ObjectPool list;
    private static GameObject  listItem;
    //RectTransform of bg
    public  RectTransform      bg;
    //RectTransform of Listview to SetParent to listItem.transform
    public  RectTransform      listRect;

    //Icons for the map scene
    public  Sprite[] Map; 
    //Icons for the scene before sailing
    public  Sprite[] PlayOrIsland;
    //tips for widget pet
    public  Sprite[] Pet;
    //Icons for the gold map scene
    public  Sprite[] MapGold;
    //Star Icons
    public  Sprite[] Star;
    //Guide Icons
    public  Sprite[] Guide;

    /// <summary>
    /// Indexed by the integer value of SharkAssistant.Scene, so the order here must match the enum
    /// order map, playOrIsland, UIPet, mapGold, Star, Guide.
    /// </summary>
    private Sprite[][] sp = new Sprite[6][];//these are pictures for every scene

    //Pop Height for PopUp -- bg's
    private int[] heightArray = new int[]{0, 480, 660, 0, 790};//bg heights by number of items

    private SharkAssistant.Scene currentScene = SharkAssistant.Scene.none;

    public static UIAssistant mModel;
    public static bool visible = false;
    private static List<GameAssetRequest> requests = new List<GameAssetRequest>();
    private static bool isIniting = false;
    /// <summary>
    /// isIniting blocks a second tap from starting another load while the first is still running.
    /// </summary>
    internal static IEnumerator Init(SharkAssistant.Scene initScene = SharkAssistant.Scene.none)
    {//when button is pressed
        //SharkAssistantUI
        //Wait for Awake end to SetData
        //Wait for Pop Complete to do something
        if (isIniting)
            yield break;
        if (mModel == null)
        {
            isIniting = true;

            requests.Add(GameAssets.LoadAsync<GameObject>("SharkAssistantUI/UI_AssistantListItem"));
            // requests[0] must be the list item because Awake, run during the Instantiate below,
            // builds the pool from listItem.
            yield return requests[0];
            listItem = requests[0].asset as GameObject;

            requests.Add(GameAssets.LoadAsync<GameObject>("SharkAssistantUI/UI_Assistant"));
            yield return requests[1];
            mModel = Instantiate(requests[1].asset as GameObject).GetComponent<UIAssistant>();

            isIniting = false;
        }

        // A scene passed in overrides the one chosen from the screen; none leaves the choice to
        // ShowDetail.
        if (initScene != SharkAssistant.Scene.none)
            mModel.currentScene = initScene;
        yield return mModel.ShowDetail();
    }
    //Initializer
    private void Awake()
    {
        sp[0] = Map;
        sp[1] = PlayOrIsland;
        sp[2] = Pet;
        sp[3] = MapGold;
        sp[4] = Star;
        sp[5] = Guide;
        
        visible = false;
        list = new ObjectPool(listItem, 6, true);
    }

    public IEnumerator ShowDetail()
    {
        //Determine whether show something
        if (currentScene == SharkAssistant.Scene.none)
            currentScene = SharkAssistant.mInstance.ShowSelect();
        if (currentScene == SharkAssistant.Scene.none)
            yield break;
        //SetData function
        UpdateData(currentScene);
        //Visibility function(tell other scripts that this shark is visible)
        visible = true;
        
        //Back key
        BackInfo info = new BackInfo(mModel.name);
        // Registers Hide as the back key action for this window.
        info.close = Hide;
        EventCenter.Invoke("WindowChange", info);

        //Tweens
        yield return popUp.Show();

        // Waits one frame after the show tween before setting the height.
        yield return null;
        // For example the Pet array with 3 sprites sets the height to heightArray[2], which is
        // 660.
        bg.sizeDelta = new Vector2(bg.sizeDelta.x, heightArray[sp[(int)currentScene].Length - 1]);
        if (currentScene == SharkAssistant.Scene.UIPet)
        {
            // Turns the pet carry effect off while the panel covers the pet screen; HideDetail
            // turns it back on.
            EventCenter.Invoke("PetCarryEffect", false);
        }
    }
    //SetData
    private void UpdateData(SharkAssistant.Scene scene)
    {
        int index = (int)scene;
        // Returns every pooled item first so items from the previous scene are not left in the
        // list.
        list.Recycle();
        for (int j = 0; j < sp[index].Length; j++)
        {
            //Retrive from Objectpool instead of Instanting
            GameObject item = list.Retrive();
            item.transform.SetParent(listRect);
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = Vector3.zero;
            UIAssistantListItem i = item.GetComponent<UIAssistantListItem>();
            LayoutElement layout = item.GetComponent<LayoutElement>();
            i.SetData(sp[index].Length != 5);
            // Exactly 5 items use the short 144 row layout; any other count uses 204.
            layout.preferredHeight = sp[index].Length != 5 ? 204f : 144f;
            i.img.sprite = sp[index][j];
            // The first item has no divider line above it.
            i.line.gameObject.SetActive(j != 0);
            i.line.transform.localPosition = sp[index].Length != 5 ? new Vector3(0, 100, 0) : new Vector3(0, 60, 0);
            i.img.SetNativeSize();
            //accomplish a string
            i.title.text = Language.GetText(string.Format("UI.Assistant.{0}.title{1}", scene.ToString(), j.ToString()));
            i.desc.text = Language.GetText(string.Format("UI.Assistant.{0}.tip{1}", scene.ToString(), j.ToString()));
        }
    }
    //Close Button is pressed
    public void Hide()
    {
        CoroutineProxy.Start(HideDetail());
    }

    public IEnumerator HideDetail()
    {
        //Close down the BackKey function
        BackInfo info = new BackInfo(mModel.name);
        EventCenter.Invoke("CloseWindow", info);
        yield return popUp.Hide();

        //Visibility
        visible = false;
        if (currentScene == SharkAssistant.Scene.UIPet)
        {
            EventCenter.Invoke("PetCarryEffect", true);
        }
        // Resetting the scene lets the next ShowDetail choose from the current screen.
        currentScene = SharkAssistant.Scene.none;
    }
    //Resource recycled!
    private void OnDestroy()
    {
        // Static references are cleared so the next Init loads everything again.
        list.Destroy();
        list = null;
        mModel = null;
        foreach (var item in requests)
        {
            item.Unload();
        }
        requests.Clear();
    }
}
