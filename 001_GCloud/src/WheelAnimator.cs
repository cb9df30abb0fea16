/*
 * Moves a wheel UI element in and out in two ways: it fires Animator Hide/Show triggers when the
 * camera passes between play and island states, and it tweens the wheel sideways with DOTween when
 * super-wheel status events arrive. OnEnable subscribes both handlers and applies the current
 * camera status at once; OnDisable unsubscribes them.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WheelAnimator : MonoBehaviour
{
    public enum WheelAniTypeForSuperWheel
    {
        Hide,
        HideButton,
        HideUI,
        HideImmediate,
        Show
    }

    [SerializeField]
    private Animator animator;

    public Transform wheel;
    public Transform superWheel;

    private Vector3 showPos;
    private Vector3 hidePos;

    void Awake()
    {
        showPos = wheel.localPosition;
        // The hidden spot is 200 units left of where the wheel starts, e.g. showPos (10,0,0) gives
        // hidePos (-190,0,0).
        hidePos = showPos + Vector3.left * 200f;
    }

    void OnEnable()
    {
        // With no camera or no animator, neither listener is added.
        if (Global.camera == null)
            return;

        if (animator == null)
        {
            Debug.Log("Animator is null");
            return;
        }

        EventCenter.AddListener("CameraStatus", OnCameraChange);
        EventCenter.AddListener("WheelAniStatusChangeForSuperWheel", ChangeSuperWheelAniStatus);
        OnCameraChange(Global.camera.status);
    }

    void OnDisable()
    {
        EventCenter.RemoveListener("CameraStatus", OnCameraChange);
        EventCenter.RemoveListener("WheelAniStatusChangeForSuperWheel", ChangeSuperWheelAniStatus);
    }

    void OnCameraChange(object args)
    {
        CameraStatus status = (CameraStatus)args;

        switch (status)
        {
            case CameraStatus.ToIsland:
                // The animator only runs on a switch from Play; other routes to ToIsland leave it
                // as it was.
                if (Global.camera.previousStatus == CameraStatus.Play)
                {
                    animator.enabled = true;
                    animator.SetTrigger("Hide");
                    animator.SetBool("Visible", false);
                }
                break;

            case CameraStatus.ToPlay:
                if (Global.camera.previousStatus == CameraStatus.Island || Global.camera.previousStatus == CameraStatus.NewIsland)
                {
                    animator.enabled = true;
                    animator.SetTrigger("Show");
                    animator.SetBool("Visible", true);
                }
                break;

            case CameraStatus.Play:
                // Settled and unknown states switch the animator off; only the two transition
                // cases above switch it back on.
                animator.enabled = false;
                break;

            case CameraStatus.Island:
                animator.enabled = false;
                break;

            default:
                animator.enabled = false;
                break;
        }
    }

    private void ChangeSuperWheelAniStatus(object type)
    {
        // HideButton and HideUI have no case here, so this handler ignores them.
        WheelAniTypeForSuperWheel status = (WheelAniTypeForSuperWheel)type;

        switch (status)
        {
            case WheelAniTypeForSuperWheel.Hide:
                // The original scale is saved so the coroutine can put it back after the super
                // wheel has sat at zero scale.
                Vector3 mScale = superWheel.localScale;
                superWheel.localScale = Vector3.zero;
                wheel.localPosition = showPos;
                StartCoroutine(ShowSuperWheel(mScale));
                // After a 1.5 s delay the wheel eases 5 units left over 0.6 s, then snaps to
                // hidePos at about 2.1 s.
                wheel.DOLocalMove(showPos + Vector3.left * 5f, 0.6f).SetEase(Ease.InBack).SetDelay(1.5f).OnComplete(() =>
                {
                    wheel.localPosition = hidePos;
                });
                break;

            case WheelAniTypeForSuperWheel.HideImmediate:
                wheel.localPosition = hidePos;
                break;

            case WheelAniTypeForSuperWheel.Show:
                wheel.localPosition = showPos + Vector3.left * 5f;
                wheel.DOLocalMove(showPos, 0.6f).SetEase(Ease.OutBack);
                break;
        }
    }

    private IEnumerator ShowSuperWheel(Vector3 mScale)
    {
        // HideUI fires at 1 s, HideButton at 2 s, and the super wheel's Show after 2.3 s plus the
        // end of that frame.
        yield return new WaitForSeconds(1f);
        EventCenter.Invoke("WheelAniStatusChangeForSuperWheel", WheelAniTypeForSuperWheel.HideUI);

        yield return new WaitForSeconds(1f);
        EventCenter.Invoke("WheelAniStatusChangeForSuperWheel", WheelAniTypeForSuperWheel.HideButton);
        
        yield return new WaitForSeconds(0.3f);
        yield return new WaitForEndOfFrame();
        EventCenter.Invoke("SuperWheelAniStatusChange", SuperWheelAniController.SuperWheelAniStatus.Show);
        superWheel.localScale = mScale;
    }
}
