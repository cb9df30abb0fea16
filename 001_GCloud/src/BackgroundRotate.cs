/*
 * Spins this object around its local Y axis by currentSpeed degrees every frame, and on each
 * camera status event tweens that speed up to a peak and back down to its resting value. The event
 * payload and Global.camera.previousStatus together pick a frame range, an average speed and a
 * delay for RotateClound. Because Update adds currentSpeed once per frame, the spin rate depends
 * on frame rate.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class BackgroundRotate : MonoBehaviour {

    public float speed = 0;
    /// <summary>
    /// The value Update actually applies; speed is the resting value that every tween returns to.
    /// </summary>
    private float currentSpeed;
    private Tween tween;
    float islandToPlayTime = 1f;
    float playToIslandTime = 1.33f;

    /// <summary>
    /// Rotation starts at the resting rate before any camera event arrives.
    /// </summary>
    private void Start() {
        currentSpeed = speed;
    }

    void OnEnable() {
        EventCenter.AddListener("CameraStatus", OnCameraChanged);
    }

    void OnDisable() {
        EventCenter.RemoveListener("CameraStatus", OnCameraChanged);
    }

    void OnCameraChanged(object args) {
        // The payload arrives boxed as an int, so it is unboxed as int and then converted to the
        // enum.
        CameraStatus current = (CameraStatus)(int)args;
        // Only the transitions listed here start a rotation; any other pairing of current and
        // previous status leaves the speed as it is.
        switch (current) {
        case CameraStatus.ToIsland:
            if(Global.camera.previousStatus == CameraStatus.Play) {
                RotateClound(0, 30, -0.3f, 0);
            }
            break;
        case CameraStatus.ToPlay:
            if(Global.camera.previousStatus == CameraStatus.Island) {
                RotateClound(0, 40, 0.3f, 0);
            } 
            else if(Global.camera.previousStatus == CameraStatus.Steal) {
                RotateClound(0, 59, -1.5f, 0f);
            }
            else if(Global.camera.previousStatus == CameraStatus.Attack) {
                RotateClound(97, 143, 1.8f, 0);
            }
            else if(Global.camera.previousStatus == CameraStatus.Friend) {
                RotateClound(0, 30, -0.3f, 0);
            }
            break;
        case CameraStatus.ToAttack:
            if(Global.camera.previousStatus == CameraStatus.Play) {
                RotateClound(0, 45, -1.8f, 0);
            }
            break;
        case CameraStatus.ToSteal:
            if(Global.camera.previousStatus == CameraStatus.Play) {
                RotateClound(115, 185, -1.5f, 115);
            }
            break;
        case CameraStatus.ToFriend:
            if(Global.camera.previousStatus == CameraStatus.Play) {
                RotateClound(0, 50, 1.5f, 0);
            }
            break;
        }
    }

    void RotateClound(int startFrame, int endFrame, float averageSpeed, float delayFrame) {
        // Frame counts are turned into seconds at 30 frames per second, e.g. RotateClound(97, 143,
        // 1.8f, 0) gives 46/30 ≈ 1.53 s and a peak of about 2.76 + speed.
        float duration = (float)(endFrame - startFrame) / 30;
        float delayTime = (float)delayFrame / 30;
        // Start -> 中间 -> Target  开始慢 ，中间快， 然后变慢
        if (tween != null) tween.Kill();
        // The first half eases out from whatever currentSpeed is now, so an interrupted transition
        // carries on from its current rate rather than jumping.
        tween = DOTween.To(SetSpeed, currentSpeed, duration * averageSpeed + speed, duration / 2)
            .SetEase(Ease.OutSine)
            .SetDelay(delayTime)
            .OnComplete(
                () =>
                {
                    // The second half eases back to speed; a negative averageSpeed, such as -1.5
                    // in the steal case, puts the peak below the resting speed.
                    DOTween.To(SetSpeed, currentSpeed, speed, duration / 2).SetEase(Ease.InSine);
                });

    }

    private void Update()
    {
        var angle = transform.localEulerAngles;
        transform.localEulerAngles = new Vector3(angle.x, angle.y + currentSpeed, angle.z);
    }

    void SetSpeed(float value) {
        currentSpeed = value;
    }
}
