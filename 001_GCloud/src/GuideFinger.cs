/*
 * Points a finger marker at a guide target after a delay. Update turns the marker on once
 * Time.time passes showTime. It then repositions the marker, recomputing only when the target has
 * moved since the last placement. Hide pushes showTime to float.MaxValue, which is also what
 * hidden reports.
 */
using UnityEngine;

public class GuideFinger : MonoBehaviour
{
	public Transform content;

	float showTime = float.MaxValue;
	bool mVisible = false;
	GuideTarget mTarget = null;
	Vector3 targetPosition;

    float fingerScale = 1.5f;

	void Awake()
	{
		content.gameObject.SetActive(false);
		// This far-off sentinel differs from any real target position, so the next Reposition
		// always computes.
		targetPosition = -1000f * Vector3.one;
	}

	void Update()
	{
		// The visible setter acts only when the value changes, so this per-frame assignment is
		// cheap.
		visible=Time.time > showTime;
		Reposition();
	}

	void Reposition()
	{
		// Nothing is computed while the marker is inactive or the target has not moved from the
		// cached position.
		if (mTarget != null && mTarget.transform != null && content.gameObject.activeSelf && targetPosition != mTarget.transform.position)
		{
			bool clear = false;
			RectTransform rectTransform = mTarget.transform as RectTransform;
			Camera renderCamera = null;

			if (rectTransform != null)
			{
				var canvas = rectTransform.GetComponentInParent<Canvas>();
				if (canvas != null)
				{
					// An overlay canvas uses the world point directly as a screen position. Camera
					// and world-space canvases convert through a camera, and a null camera falls
					// back to the raw world point.
					if (canvas.renderMode == RenderMode.ScreenSpaceOverlay)
						clear = true;
					else if (canvas.renderMode == RenderMode.ScreenSpaceCamera)
						renderCamera = canvas.worldCamera;
					else if (canvas.renderMode == RenderMode.WorldSpace)
						renderCamera = Global.camera.cameraComponent;
				}
				var worldPos = rectTransform.TransformPoint((Vector3)rectTransform.rect.center + (Vector3)mTarget.screenOffset);
                content.position = (clear || renderCamera == null) ? worldPos : renderCamera.WorldToScreenPoint(worldPos);
			}
			else
			{
				// For non-UI targets, screenOffset is added in the parent's local space before
				// converting to screen space.
				var pos = mTarget.transform.localPosition+(Vector3)mTarget.screenOffset;
				var worldPos = (mTarget.transform.parent!=null)?mTarget.transform.parent.TransformPoint(pos):pos;
                content.position = Global.camera.cameraComponent.WorldToScreenPoint(worldPos);
			}

            content.localScale = Vector3.one * fingerScale;
			targetPosition = mTarget.transform.position;
		}
	}

	
	/// <summary>
	/// This sets mTarget directly, so the cache is not reset. It is reset when the marker next
	/// becomes visible, because the visible setter reassigns target.
	/// </summary>
	public void ShowFinger(string fingerKey, float showDelay = 0.0f)
	{
		GuideTarget target = GuideMgr.Instance.GetTarget(fingerKey);
		mTarget  = target;
		showTime = Time.time+showDelay;
    }

    public void ShowFingerSyn(string fingerKey, float showDelay = 0.0f)
    {
        GuideTarget target = GuideMgr.Instance.GetTarget(fingerKey);
        mTarget = target;
        showTime = Time.time + showDelay;

    }

    public void Show(GuideTarget target,float showDelay=0.0f)
	{
		this.target=target;
		showTime = Time.time + showDelay;
	}

    void PlayAudio(string name)
    {
        GuideAudioPlayer.Instance.PlayAudio(name);
    }

	public void Hide()
	{
		showTime = float.MaxValue;
	}

	public bool hidden
	{
		get
		{ 
			return showTime == float.MaxValue;
		}
	}


	public GuideTarget target
	{
		get
		{
			return mTarget;
		}
		set
		{
			// This stops here if the component has been destroyed.
			if (!this) return;
			mTarget = value;
			targetPosition = -1000f * Vector3.one;
			Reposition();
		}
	}

	bool visible
	{
		get
		{
			return mVisible;
		}
		set
		{
			if (mVisible == value) return;
			mVisible = value;
			content.gameObject.SetActive(mVisible);
			// Reassigning through the setter clears the cached position and places the marker at
			// once when it appears.
			target = mTarget;
		}
	}
}
