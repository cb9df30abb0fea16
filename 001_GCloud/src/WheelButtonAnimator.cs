/*
 * Moves the wheel's button container when the camera changes state and when wheel or super-wheel
 * animation events fire. Awake stores the container's starting local position as the shown pose
 * and derives a hidden pose and a seabed pose from it. OnEnable subscribes to four EventCenter
 * events and applies the current camera status at once; OnDisable removes the same four. Moves to
 * and from the island go through the Animator. Sky, seabed and super-wheel cases tween the
 * container with DOTween, and each tween first kills any tween already running on the container.
 */
using UnityEngine;
using DG.Tweening;
using XLua;
[LuaCallCSharp]
public class WheelButtonAnimator : MonoBehaviour 
{
	public Transform container;
	private Animator animator;

    /// <summary>
    /// delay1 and duration1 time the drop toward the seabed; delay2 and duration2 time the return
    /// from the seabed.
    /// </summary>
    public float delay1 = 0;
    public float duration1 = 1.5f;

    public float delay2 = 0;
    public float duration2 = 1.6f;

    /// <summary>
    /// These poses are captured once in Awake, so later moves of the container in the scene do not
    /// change them.
    /// </summary>
    private Vector3 showPosition, hidePostion, seabedPosition;

	void Awake()
	{
	    animator = GetComponent<Animator>();
        showPosition = container.localPosition;
        // Example: a shown pose of (0, 2, 0) gives a hidden pose of (0, -3, 0) and a seabed pose
        // of (0, -5.3, -3.36).
        hidePostion = showPosition - Vector3.up*5;
	    seabedPosition = showPosition + new Vector3(0, -7.3f, -3.36f);
	}

	void OnEnable()
	{
        // Without a camera no listeners are added, and the current status is not applied.
        if (Global.camera == null)
        {
            return;
        }
		if(animator == null)
		{
			Debug.Log("Animator is null");
			return;
		}

		EventCenter.AddListener("CameraStatus", OnCameraChange);
		EventCenter.AddListener("TweenWheelButton", SetButtonActive);
		EventCenter.AddListener ("WheelAniStatusChangeForSuperWheel", OnChangeWheelStatusForSuperWheel);
		EventCenter.AddListener ("SuperWheelAniStatusChange", OnSuperWheelAniStatusChange);

        // Applying the current status straight away keeps the button in step when it is enabled in
        // the middle of a camera state.
        OnCameraChange(Global.camera.status);
	}

	void OnDisable()
	{
		EventCenter.RemoveListener ("CameraStatus", OnCameraChange);
		EventCenter.RemoveListener("TweenWheelButton", SetButtonActive);
		EventCenter.RemoveListener ("WheelAniStatusChangeForSuperWheel", OnChangeWheelStatusForSuperWheel);
		EventCenter.RemoveListener ("SuperWheelAniStatusChange", OnSuperWheelAniStatusChange);
	}

    void OnCameraChange(object args)
    {
        // Event payloads arrive boxed as int, so they are unboxed before the enum cast; any other
        // type would throw.
        CameraStatus status = (CameraStatus) (int) args;

        switch (status)
        {
            case CameraStatus.ToIsland:

				// Only a departure from play hides the button through the animator; other
				// transitions into the island do nothing here.
				if(Global.camera.previousStatus == CameraStatus.Play)
				{
					animator.enabled = true;
					animator.SetBool("Visible", false);
				}
                break;

            case CameraStatus.ToPlay:
				if(Global.camera.previousStatus == CameraStatus.Island)
				{
					animator.enabled = true;
					animator.SetTrigger("Hide");
			        animator.SetBool("Visible", true);
				}
				else if (Global.camera.previousStatus == CameraStatus.Sky)
				{
					// Snapping to the hidden pose first makes SetButtonActive tween the button up
					// from below over 0.5 seconds.
					container.localPosition = hidePostion;
					SetButtonActive(true);
				}
				else if (Global.camera.previousStatus == CameraStatus.Seabed)
				{
                    container.DOKill();
					container.DOLocalMove(showPosition, duration2).SetDelay(delay2).SetEase(Ease.InQuint);
				}
                break;

            case CameraStatus.ToSeabed:
                container.DOKill();
                container.DOLocalMove(seabedPosition, duration1).SetDelay(delay1).SetEase(Ease.InSine);
                break;

            case CameraStatus.Play:
                // In the steady Play and Island states the animator is turned off after its
                // trigger is set; ToIsland and the ToPlay-from-Island path turn it back on.
                animator.SetTrigger("Show");
                animator.enabled = false;
                break;

            case CameraStatus.Island:
                animator.SetTrigger("Hide");
                animator.enabled = false;
				break;
        }
    }
    
	void SetButtonActive(object args)
	{
		bool active = (bool)args;
		container.DOKill();
		// Both directions use the same fixed 0.5-second tween with DOTween's default ease.
		container.DOLocalMove(active ? showPosition : hidePostion, 0.5f);
	}

    void OnChangeWheelStatusForSuperWheel(object type)
    {
        // Only Show and Hide move the button; other values of the enum are ignored.
        WheelAnimator.WheelAniTypeForSuperWheel wheelAniType = (WheelAnimator.WheelAniTypeForSuperWheel) (int) type;

        switch (wheelAniType)
        {
            case WheelAnimator.WheelAniTypeForSuperWheel.Show:
				SetButtonActive(true);
                break;

            case WheelAnimator.WheelAniTypeForSuperWheel.Hide:
				SetButtonActive(false);
                break;
        }
    }

    void OnSuperWheelAniStatusChange(object status)
    {
        SuperWheelAniController.SuperWheelAniStatus aniStatus = (SuperWheelAniController.SuperWheelAniStatus) (int) status;

        switch (aniStatus)
        {
            case SuperWheelAniController.SuperWheelAniStatus.ShowFinish:
				SetButtonActive(true);
                break;

            case SuperWheelAniController.SuperWheelAniStatus.HideEvnt:
				SetButtonActive(false);
                break;
        }
    }
}
