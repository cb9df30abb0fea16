/*
 * Loads and instantiates one guide prefab asynchronously when the guide condition holds, and
 * removes it when the loading page signals it has finished showing. Initialize must complete
 * first, since the event handler reaches the instance through the static field. The handler
 * reports a step if guide is nonzero, hides CG2 and destroys the object, and OnDestroy
 * unsubscribes and unloads the request.
 */
using UnityEngine;
using System.Collections;

public class GuideSpine : MonoBehaviour 
{
    private static GuideSpine mInstance = null;

    public GameObject CG1;
    public GameObject CG2;

    public GameObject canvas;

    private static bool needGuide
    {
        get
        {
            // True for a guide value of 1 but not for 0 or 2.
            return Global.userData.guide != 0 && Global.userData.guide <= 1; 
        }
    }

    void Awake()
    {
        EventCenter.AddListener("LoadingPageShowFinish", OnHide);
    }

    private static GameAssetRequest request;

    void OnHide(object obj)
    {
        if (Global.userData.guide != 0)
        {
            GuideServer.StepChanged(GuideStep.GainPet);               
        }

        mInstance.Hide(mInstance.CG2);
        mInstance.OnClose();

    }

    public static IEnumerator Initialize()
    {
        // Skips loading when an instance already exists.
        if (mInstance == null && needGuide)
        {
            request = GameAssets.LoadAsync<GameObject>("GuideSpine/GuideSpine");
            yield return request;
            GameObject go = request.asset as GameObject;
            go = GameObject.Instantiate(go);
            // Names the clone after the class, giving GuideSpine.
            go.name = typeof(GuideSpine).ToString();
            mInstance = go.GetComponent<GuideSpine>();             
        }
    }

    public void Show(GameObject go)
    {
        go.SetActive(true);
    }

    public void Hide(GameObject go)
    {
        go.SetActive(false);
    }

    public static IEnumerator ShowCG()
    {
        AudioPlayer.Play("MapView.mp3");
        yield return MapManager.Instance.OverView();
    }

    public static void Close()
    {
        if (mInstance != null)
        {
            mInstance.OnClose();
        }
    }

    private void OnClose()
    {
        Object.Destroy(gameObject);
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener("LoadingPageShowFinish", OnHide);
        request.Unload();
    }
	
}
