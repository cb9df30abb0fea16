/*
 * Shows queued text messages as a marquee that scrolls across the top of the screen, loading its
 * prefab the first time it is needed. Show checks the gate conditions and starts ShowPanel on a
 * proxy coroutine. ShowPanel queues the message and, if the panel is idle or fading out, fades it
 * in, runs DesposeMSG until the queue is empty, then fades out. The static instance and its status
 * decide whether a message starts a new pass or joins the running one.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

using String = System.String;
using UIEvent = UnityEngine.UI.Text;

public class Horn : MonoBehaviour {
    private static Horn horn;

    UnityEngine.UI.Text txt;
    CanvasGroup cg;
    GameObject root;
    List<string> msgs;
    status state;

    static GameAssetRequest request;

    static bool s_canShow = true;
    private static bool isGuiding { get { return Global.userData.guide > 0; } }

    private void Awake() {
        horn = this;
        txt = GetComponentInChildren<UnityEngine.UI.Text>();
        cg = GetComponent<CanvasGroup>();
        cg.alpha = 0;
        root = gameObject;
        root.SetActive(false);
        msgs = new List<string>();
        state = status.none;
    }

    /// <summary>
    /// True in every status except none, including while fading in or out.
    /// </summary>
    public static bool visible { get { return horn != null && horn.state != status.none; } }
    public static bool canShow {
        get {
            return s_canShow && Global.camera.status == CameraStatus.Play && !Global.isPopup && !GuideMgr.Instance.IsGuideing && !RoomChatMgr.Instance.isShowingChatPanel && !Global.isFindingNewIsland;
        }
        set {
            s_canShow = value;
        }
    }

    public static void Show(string msg) {
        if (isGuiding || !canShow) {
            return;
        }
        CoroutineProxy.StartWithoutStop(ShowPanel(msg));
    }

    static IEnumerator ShowPanel(string msg) {
        if (horn == null) {
            request = GameAssets.LoadAsync<GameObject>("Common/TopTip/Horn");
            yield return request;

            // Awake on the new instance sets the static horn field, so the code below can use it
            // right after this line.
            Instantiate(request.asset as GameObject);
        }

        if (string.IsNullOrEmpty(msg)) {
            yield break;
        }

        horn.msgs.Add(msg);

        // In fadingIn or show, a DesposeMSG loop is already draining msgs, so appending the
        // message is enough.
        switch (horn.state) {
            case status.none:
                horn.FadeIn();
                yield return horn.StartCoroutine(horn.DesposeMSG());
                horn.FadeOut();
                break;
            case status.fadingOut:
                // Killing the fade-out tween keeps its OnComplete from running, so the object is
                // not destroyed while it is reused.
                DOTween.Kill(horn.cg);
                horn.FadeIn();
                yield return horn.StartCoroutine(horn.DesposeMSG());
                horn.FadeOut();
                break;
        }
    }

    IEnumerator DesposeMSG() {
        RectTransform rect = txt.GetComponent<RectTransform>();
        float far = 0;
        while (msgs.Count > 0) {
            txt.text = msgs[0];
            msgs.RemoveAt(0);
            // far is the parent's width, so the text starts past the right edge and travels until
            // it is fully off the left.
            far = txt.transform.parent.GetComponent<RectTransform>().sizeDelta.x;

            for (int i = 0; i < 3; i++) {
                Reset2RightUp();
                // Each message scrolls three times at 120 units per second: with preferredWidth
                // 300 and far 400, the distance is 1100 and one pass takes about 9.2 s.
                Tweener tweener = rect.DOAnchorPos(new Vector2(-(txt.preferredWidth + far * 2), 18), (txt.preferredWidth + far * 2) / 120).SetEase(Ease.Linear);
                // The wait ends early when canShow turns false, moving on to the next repeat.
                while (tweener.IsPlaying() && canShow) {
                    yield return null;
                }
            }
            if (isGuiding) {
                yield break;
            }
        }
    }

    void FadeIn() {
        state = status.fadingIn;
        gameObject.SetActive(true);
        // The duration shrinks with the current alpha: 0.5 s from alpha 0, 0.3 s from 0.4, and
        // none from 1.
        cg.DOFade(1, Mathf.Lerp(0.5f, 0, cg.alpha)).OnComplete(() => { state = status.show; });
    }

    void FadeOut() {
        state = status.fadingOut;
        cg.DOFade(0, Mathf.Lerp(0f, 0.5f, cg.alpha)).OnComplete(() => {
            state = status.none;
            // Destroying the object runs OnDestroy, which unloads the asset, and Unity then treats
            // horn as null, so the next ShowPanel loads the prefab again.
            Destroy(gameObject);
        });
    }

    private void OnDestroy() {
        request.Unload();
    }

    void Reset2Center() {
        var rect = txt.GetComponent<RectTransform>();
        rect.anchorMin = new Vector2(0.5f, 0.5f);
        rect.anchorMax = rect.anchorMin;
        rect.pivot = rect.anchorMin;
        rect.anchoredPosition = Vector2.zero;
    }

    void Reset2LeftUp() {
        var rect = txt.GetComponent<RectTransform>();
        rect.anchorMin = Vector2.up;
        rect.anchorMax = Vector2.up;
        rect.pivot = Vector2.up;
        rect.anchoredPosition = Vector2.zero;
    }

    void Reset2RightUp() {
        var rect = txt.GetComponent<RectTransform>();
        rect.anchorMin = new Vector2(1, 0.5f);
        rect.anchorMax = new Vector2(1, 0.5f);
        // The pivot is top-left and the anchor is the parent's right middle, so the text's left
        // edge starts at the parent's right edge.
        rect.pivot = new Vector2(0, 1);
        rect.anchoredPosition = new Vector2(0, 18);
    }

    public void OnClick() {
        StartCoroutine(UIManager.Instance.OpenWin(WinID.GlobalChat));
    }

    private enum status {
        none,
        fadingIn,
        show,
        fadingOut,
    }
}
