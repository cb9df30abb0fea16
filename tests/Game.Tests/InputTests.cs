using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Lean;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InputTests
{
    [Fact]
    public void TwoFingersSpreadingApartZoomTheAerialMapInUpToItsNativeSize()
    {
        EngineLoop.Reset();
        GameObject uiCamera = new GameObject("UI Camera");
        uiCamera.SetActive(false);
        Camera cam = uiCamera.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = Screen.height / 2f;   // one canvas unit a screen pixel
        uiCamera.AddComponent<GUICamera>();
        uiCamera.SetActive(true);
        new GameObject("Main Camera").AddComponent<LeanTouch>();
        RectTransform root = new GameObject("OprRoot", typeof(RectTransform)).GetComponent<RectTransform>();
        root.SetParent(new GameObject("Canvas", typeof(RectTransform)).transform, false);
        root.sizeDelta = new Vector2(3296, 3296);
        root.localScale = new Vector3(0.6f, 0.6f, 1);

        // As UIMapAerialView.Initialize does: the whole 3296 map, zoomed out no further than it fills the 1920x1080 view
        UIMapAerialViewTouch touch = new UIMapAerialViewTouch();
        touch.Initialize(Global.uiCamera, root, new Vector2(3296, 3296), 1920f / 3296, 1f);
        List<Vector2> scales = new List<Vector2>();
        touch.OnScaleValueChanged += s => scales.Add(s);
        // Each frame the fingers stand 1.25 times further apart around the screen centre, then lift
        for (int i = 0; i < 30; i++)
        {
            float d = 50 * Mathf.Pow(1.25f, i);
            if (i < 10) Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(960 - d, 540), phase = TouchPhase.Moved },
                                         new Touch { fingerId = 1, position = new Vector2(960 + d, 540), phase = TouchPhase.Moved });
            else Input.SetTouches();
            EngineLoop.RunFrame();
            touch.DoOnUpdate();   // as the view's Update does
        }
        touch.Destroy();

        // The first pinch only anchors; from the next the factors multiply, 0.6 x 1.25 = 0.75, until clamped at 1
        Assert.Equal(0.75f, scales[0].x, 3);
        Assert.Equal(new Vector2(1, 1), scales[scales.Count - 1]);
        Assert.Equal(1f, root.localScale.x, 3);
        // The point under the fingers (the screen centre) stays put
        Assert.Equal(Vector2.zero, root.anchoredPosition);
    }

    [Fact]
    public void TheMapAsksBeforeLoadingAnIslandAndNoThenYesIsWhatItGetsBack()
    {
        EngineLoop.Reset();
        // The dialog as its prefab (Map/UIMapLoadResConfirm) holds it; the asset loads as null here
        GameObject go = new GameObject("UIMapLoadResConfirm", typeof(RectTransform));
        go.transform.SetParent(new GameObject("Canvas", typeof(RectTransform)).transform, false);
        go.SetActive(false);
        Popup popup = go.AddComponent<Popup>();
        popup.type = PopupType.Fade;
        UIMapLoadResConfirmDialog dialog = go.AddComponent<UIMapLoadResConfirmDialog>();
        Dictionary<string, Component> parts = new Dictionary<string, Component>();
        foreach (string name in new[] { "_textTips", "_textResourceSize", "_textButtonNo", "_textButtonYes", "_buttonNo", "_buttonYes" })
        {
            GameObject part = new GameObject(name, typeof(RectTransform));
            part.transform.SetParent(go.transform, false);
            parts[name] = name.StartsWith("_text") ? part.AddComponent<Text>() : (Component)part.AddComponent<Button>();
            typeof(UIMapLoadResConfirmDialog).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dialog, parts[name]);
        }
        go.SetActive(true);
        typeof(UIMapLoadResConfirmDialog).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, dialog);

        // As MapWorld does: show, wait till the player answers, read the answer
        List<bool> answers = new List<bool>();
        IEnumerator Ask()
        {
            yield return UIMapLoadResConfirmDialog.Show("12.5M");
            yield return UIMapLoadResConfirmDialog.WaitForFinish();
            answers.Add(UIMapLoadResConfirmDialog.CanLoadIsland);
        }
        foreach (string press in new[] { "_buttonNo", "_buttonYes" })
        {
            CoroutineProxy.Start(Ask());
            EngineLoop.RunFrames(3);
            Assert.True(popup.visible && go.activeSelf);
            ((Button)parts[press]).onClick.Invoke();
            Assert.True(EngineLoop.RunUntil(() => !go.activeSelf, 60));   // hidden after its fade
        }
        UIMapLoadResConfirmDialog.Destroy();

        Assert.Equal(new[] { false, true }, answers);
    }
}
