/*
 * Shows a click-hint content object over a GuideClickTarget. Show schedules showTime and Hide
 * resets it to float.MaxValue, which hidden reports. Update toggles visibility once Time.time
 * passes showTime and repositions the hint every frame. Reposition converts the target's point to
 * a content position according to the target's canvas mode. It recomputes only when the target's
 * world position has changed, and resetting the cached position forces a recompute.
 */
using UnityEngine;
using DG.Tweening;
using XLua;

public class GuideClick : MonoBehaviour {

    public Transform content;

    float showTime;
    bool mVisible;
    GuideClickTarget mTarget;
    Vector3 targetPosition;

    [LuaHotfix]
    public GuideClick() {
        // Time.time never exceeds float.MaxValue, so the hint starts hidden.
        showTime = float.MaxValue;
    }

    [LuaHotfix]
    void Awake() {
        content.gameObject.SetActive(false);
        // This sentinel cache value makes the next Reposition run unless the target sits exactly
        // at (-1000,-1000,-1000).
        targetPosition = -1000 * Vector3.one;
    }

    [LuaHotfix]
    void Update() {
        visible = UnityEngine.Time.time > showTime;
        Reposition();
    }

    [LuaHotfix]
    void Reposition() {
        // A hidden hint is not repositioned, so visible re-assigns the target on activation to
        // refresh the cache.
        if (mTarget != null &&
            mTarget.transform != null &&
            content.gameObject.activeSelf &&
            targetPosition != mTarget.transform.position) {
            bool isOverlay = false;
            var renderTexture = mTarget.transform as RectTransform;
            var guiCamera = null as Camera;
            if (renderTexture != null) {
                var canvas = renderTexture.GetComponentInParent<Canvas>();
                if (canvas != null) {
                    // For an overlay canvas, the world point is already in screen pixels. A camera
                    // canvas projects through its own camera, and a world-space canvas uses the
                    // game camera.
                    if (canvas.renderMode == RenderMode.ScreenSpaceOverlay) {
                        isOverlay = true;
                    }
                    else if (canvas.renderMode == RenderMode.ScreenSpaceCamera) {
                        guiCamera = canvas.worldCamera;
                    } else if (canvas.renderMode == RenderMode.WorldSpace) {
                        guiCamera = Global.camera.cameraComponent;
                    }
                }
                var worldPoint = renderTexture.TransformPoint((Vector3)renderTexture.rect.center + mTarget.localOffset);
                // A ScreenSpaceCamera canvas without a worldCamera leaves guiCamera null, so the
                // world point is used unprojected.
                content.position = isOverlay || guiCamera == null ? 
                                    worldPoint : 
                                    guiCamera.WorldToScreenPoint(worldPoint);
            } else {
                // For a non-UI target, the local position plus the offset goes through the parent
                // transform and is then projected by the game camera.
                var target = mTarget.transform.localPosition + mTarget.localOffset;
                var worldPoint = mTarget.transform.parent != null ? mTarget.transform.parent.TransformPoint(target) : target;
                content.position = Global.camera.cameraComponent.WorldToScreenPoint(worldPoint);
            }
            content.localScale = Vector3.one * mTarget.scale;
            targetPosition = mTarget.transform.position;
        }
    }

    [LuaHotfix]
    public void Show(float delay = 0) {
        // This keeps the current target and only reschedules the hint.
        showTime = Time.time + delay;
    }

    [LuaHotfix]
    public void Show(GuideClickTarget target, float showDelay = 0) {
        this.target = target;
        showTime = Time.time + showDelay;

    }
    [LuaHotfix]
    void PlayAudio(string name) {
        GuideAudioPlayer.Instance.PlayAudio(name);
    }

    [LuaHotfix]
    public void Hide() {
        showTime = float.MaxValue;
    }

    [LuaHotfix]
    public bool hidden {
        get {
            return showTime == float.MaxValue;
        }
    }

    [LuaHotfix]
    public GuideClickTarget target {
        get { return mTarget; }
        set {
            // A destroyed component compares as false here, so the setter does nothing.
            if (!this) {
                return;
            }
            mTarget = value;
            targetPosition = -1000 * Vector3.one;
            Reposition();
        }
    }

    [LuaHotfix]
    bool visible {
        get { return mVisible; }
        set {
            if (mVisible == value) {
                return;
            }
            mVisible = value;
            content.gameObject.SetActive(mVisible);
            // Re-assigning the same target resets the cache and repositions at once after
            // activation.
            target = mTarget;
        }
    }
}
