/*
 * Turns vertical drag input into one rotation value that spins a target transform about its x axis
 * and settles on evenly spaced island positions. Awake picks a mouse or touch handler once, and
 * Update runs it each frame when input is allowed. While a drag is active, the handler folds a
 * smoothed swipe speed into Rotation. After release, it picks a destination island from that speed
 * and tweens there with DOTween, or bounces back at either end. SetMaxIslandId must run before any
 * movement, because until then _maxRotation is 0 and the Rotation setter clamps every value down
 * to 0.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class MapSwipeOperator : MonoBehaviour
{
	public delegate void ViewingIslandIdChangedEventCallback(int newIslandId);

	private const float MinSlideDistance = 10f;

	private const float MaxSlideDistance = 350f;

	private const float MinRotation = 0.009f;

	/// <summary>
	/// Rotation spacing between adjacent islands: island n sits at 0.015 + (n - 1) * this, so
	/// island 3 sits at about 0.0684.
	/// </summary>
	private const float RotationUnit = 0.026700433f;

	private const float RotationStart = 0.015f;

	/// <summary>
	/// Extra rotation allowed past the last island, added in SetMaxIslandId.
	/// </summary>
	private const float MaxRotationAddition = 0.0178944f;

	private bool _canSwipe = true;

	private UnityAction _slideAction;

	private Tweener _currentTween;

	private float _currentSwipeSpeed;

	private bool _isSliding;

	private bool _isForward = true;

	/// <summary>
	/// -1 means not yet known; the CurrentIslandId getter fills it in lazily.
	/// </summary>
	private int _currentIslandNum = -1;

	private float _rotation;

	private Vector3 _cachedEulerAngles = new Vector3(0, 0, 0);

	private Transform _target;

	private int _maxIslandId;

	private float _maxRotation;

	public event ViewingIslandIdChangedEventCallback OnViewingIslandIdChangedEvent;

	public bool IsForward => _isForward;

	public float Rotation
	{
		get
		{
			return _rotation;
		}
		set
		{
			// Writes closer than Mathf.Epsilon are ignored, so _isForward keeps its previous
			// direction.
			if (!(Math.Abs(_rotation - value) < Mathf.Epsilon))
			{
				// Direction comes from the requested value before it is clamped.
				_isForward = (_rotation < value);
				_rotation = value;
				if (_rotation < 0.009f)
				{
					_rotation = 0.009f;
				}
				if (_rotation > _maxRotation)
				{
					_rotation = _maxRotation;
				}
				if (_target != null)
				{
					// Rotation 0 maps to 368 degrees and 1 maps to 8; for example, 0.015 gives 8 +
					// 360 * 0.985 = 362.6.
					_cachedEulerAngles.x = Mathf.Lerp(8f, 368f, 1f - _rotation);
					_target.localEulerAngles = _cachedEulerAngles;
				}
			}
		}
	}

	public float GetIslandIdInRuntime()
	{
		// Fractional island position, the inverse of GetRotationByIslandId; rotation 0.0417 gives
		// about 2.0.
		return (Rotation - 0.015f) / RotationUnit + 1f;
	}

	public int CurrentIslandId
	{
		get
		{
			if (_currentIslandNum == -1)
			{
				_currentIslandNum = GetCurrentIslandNumber();
			}
			return _currentIslandNum;
		}
		set
		{
			_currentIslandNum = value;
		}
	}

	public int GetCurrentIslandNumber()
	{
		// Rotation 0.0684 gives 0.0684 / 0.35 * 13 = 2.54, which truncates to 2 and becomes island
		// 3, clamped to at least 1 and at most MapDataManager's maximum.
		return Mathf.Max(1, Mathf.Min(CSharpSingleton<MapDataManager>.Instance.MaxIslandId, (int)(_rotation / 0.350000024f * 13f) + 1));
	}

	private void Awake()
	{
		if (Utils.IsAndroid() || Utils.IsIPhone())
		{
			_slideAction = OnTouchSlide;
		}
		else
		{
			_slideAction = OnMouseSlide;
		}
	}

	private void Update()
	{
		// Input is processed only when the game is not busy, the camera is on the map, and swiping
		// is enabled.
		if (!Global.busy && Global.camera.status == CameraStatus.Map && _canSwipe)
		{
			_slideAction();
		}
	}

	private void OnDestroy()
	{
		if (_currentTween != null)
		{
			DOTween.Kill(_currentTween);
			_currentTween = null;
		}
	}

	public void SetMaxIslandId(int maxIslandId)
	{
		_maxIslandId = maxIslandId;
		// With a maximum of 5 islands, this gives 0.015 + 4 * 0.0267 + 0.0179, about 0.1397.
		_maxRotation = 0.0178944f + GetRotationByIslandId(_maxIslandId);
	}

	public float GetRotationByIslandId(int islandId)
	{
		return RotationUnit * (islandId - 1) + 0.015f;
	}

	private int GetNearestIslandId()
	{
		// Rounds to the closest island: rotation 0.030 gives 0.015 / 0.0267 = 0.56, which rounds
		// to 1, so island 2.
		return Mathf.RoundToInt((_rotation - 0.015f) / RotationUnit) + 1;
	}

	public void SetOperateTarget(Transform target)
	{
		_target = target;
	}

	public bool ApproximatelyEqualIslandRot(int islandId)
	{
		return Mathf.Approximately(_rotation, GetRotationByIslandId(islandId));
	}

	private void KillLastTween()
	{
		DOTween.Kill(_currentTween);
		_currentTween = null;
	}

	private void OnMouseSlide()
	{
		// Input is skipped while a tween is still running.
		if (_currentTween == null || _currentTween.IsComplete())
		{
			if (Input.GetMouseButton(0))
			{
				// Averages the previous speed with the current axis delta per second, then halves
				// it; from 0, a raw 200 gives 100, then 50. Speeds of 10 or less drop to 0, and
				// speeds above 350 are capped at ±350.
				_currentSwipeSpeed = Mathf.Lerp(_currentSwipeSpeed, Input.GetAxis("Mouse Y") / Time.deltaTime, 0.5f) * 0.5f;
				float speed = Mathf.Abs(_currentSwipeSpeed);
				if (speed <= 10f)
				{
					_currentSwipeSpeed = 0f;
				}
				if (speed > 350f)
				{
					_currentSwipeSpeed = ((!(_currentSwipeSpeed > 0f)) ? (-350f) : 350f);
				}
				// Dragging clears _isSliding so the next release can start a slide.
				_isSliding = false;
				DOTween.Kill(_currentTween);
				// Positive (upward) speed lowers the rotation; speed 50 over a 0.02 s frame moves
				// it by 0.001.
				Rotation -= Time.deltaTime * _currentSwipeSpeed / 1000f;
			}
			else
			{
				float speed = Mathf.Abs(_currentSwipeSpeed);
				// With no speed left after release, it snaps to the nearest island unless it is
				// already there or a slide was already started.
				if (speed < Mathf.Epsilon)
				{
					int nearestIslandId = GetNearestIslandId();
					if (!ApproximatelyEqualIslandRot(nearestIslandId) && !_isSliding)
					{
						SlideToIsLand(nearestIslandId);
					}
				}
				else if (speed >= 100f)
				{
					// Flings step 3, 2 or 1 islands at speeds of at least 100, 70 or 10; positive
					// speed moves toward lower ids. Zeroing the speed makes the fling fire only
					// once.
					SlideToIsLand(GetNearestIslandId() + ((!(_currentSwipeSpeed < 0f)) ? (-3) : 3));
					_currentSwipeSpeed = 0f;
				}
				else if (speed >= 70f)
				{
					SlideToIsLand(GetNearestIslandId() + ((!(_currentSwipeSpeed < 0f)) ? (-2) : 2));
					_currentSwipeSpeed = 0f;
				}
				else if (speed >= 10f)
				{
					SlideToIsLand(GetNearestIslandId() + ((!(_currentSwipeSpeed < 0f)) ? (-1) : 1));
					_currentSwipeSpeed = 0f;
				}
			}
		}
	}

	private void OnTouchSlide()
	{
		if (_currentTween == null || _currentTween.IsComplete())
		{
			// A finger held still at either clamp end keeps integrating speed like a drag. Touch
			// scales the speed by 0.3 rather than 0.5.
			if (Input.touchCount > 0 && ((Input.GetTouch(0).phase == TouchPhase.Stationary && Rotation <= 0.009f) || (Input.GetTouch(0).phase == TouchPhase.Stationary && Rotation >= _maxRotation)))
			{
				_currentSwipeSpeed = Mathf.Lerp(_currentSwipeSpeed, Input.GetAxis("Mouse Y") / Time.deltaTime, 0.5f) * 0.3f;
				float speed = Mathf.Abs(_currentSwipeSpeed);
				if (speed <= 10f)
				{
					_currentSwipeSpeed = 0f;
				}
				if (speed > 350f)
				{
					_currentSwipeSpeed = ((!(_currentSwipeSpeed > 0f)) ? (-350f) : 350f);
				}
				_isSliding = false;
				DOTween.Kill(_currentTween);
				Rotation -= Time.deltaTime * _currentSwipeSpeed / 1000f;
			}
			else if (Input.touchCount > 0)
			{
				// Only Moved touches drag; other phases leave the rotation alone, and the release
				// logic waits until no touches remain.
				if (Input.GetTouch(0).phase == TouchPhase.Moved)
				{
					_currentSwipeSpeed = Mathf.Lerp(_currentSwipeSpeed, Input.GetAxis("Mouse Y") / Time.deltaTime, 0.5f) * 0.3f;
					float speed = Mathf.Abs(_currentSwipeSpeed);
					if (speed <= 10f)
					{
						_currentSwipeSpeed = 0f;
					}
					if (speed > 350f)
					{
						_currentSwipeSpeed = ((!(_currentSwipeSpeed > 0f)) ? (-350f) : 350f);
					}
					_isSliding = false;
					DOTween.Kill(_currentTween);
					Rotation -= Time.deltaTime * _currentSwipeSpeed / 1000f;
				}
			}
			else
			{
				float speed = Mathf.Abs(_currentSwipeSpeed);
				if (speed < Mathf.Epsilon)
				{
					int nearestIslandId = GetNearestIslandId();
					if (!ApproximatelyEqualIslandRot(nearestIslandId) && !_isSliding)
					{
						SlideToIsLand(nearestIslandId);
					}
				}
				else if (speed >= 100f)
				{
					SlideToIsLand(GetNearestIslandId() + ((!(_currentSwipeSpeed < 0f)) ? (-3) : 3));
					_currentSwipeSpeed = 0f;
				}
				else if (speed >= 70f)
				{
					SlideToIsLand(GetNearestIslandId() + ((!(_currentSwipeSpeed < 0f)) ? (-2) : 2));
					_currentSwipeSpeed = 0f;
				}
				else if (speed >= 10f)
				{
					SlideToIsLand(GetNearestIslandId() + ((!(_currentSwipeSpeed < 0f)) ? (-1) : 1));
					_currentSwipeSpeed = 0f;
				}
			}
		}
	}

	public void MoveToIsLandDirectly(int islandId)
	{
		// Out-of-range ids are logged and ignored. Otherwise the rotation jumps with no tween, and
		// CurrentIslandId is set explicitly.
		if (islandId < 1 || islandId > _maxIslandId)
		{
			Debug.LogError("MoveToIsLandDirectly : islandId invalid:" + islandId);
		}
		else
		{
			Rotation = GetRotationByIslandId(islandId);
			CurrentIslandId = islandId;
		}
	}

	private void SlideToIsLand(int islandId)
	{
		// Only the first call after a drag acts; _isSliding stays true until the next drag frame
		// clears it.
		if (!_isSliding)
		{
			_isSliding = true;
			if (islandId < 1)
			{
				Rebound(1);
			}
			else if (islandId > _maxIslandId)
			{
				Rebound(_maxIslandId);
			}
			else
			{
				// CurrentIslandId changes at once, before the 0.5 s tween finishes.
				CurrentIslandId = islandId;
				float rotationByIslandId = GetRotationByIslandId(islandId);
				KillLastTween();
				// Each tween step goes through the Rotation setter, so clamping and the transform
				// update apply. OnComplete clears _currentTween, which lets input resume.
				_currentTween = DOTween.To(() => Rotation, delegate(float x)
				{
					Rotation = x;
				}, rotationByIslandId, 0.5f).SetEase(Ease.OutSine).OnComplete(KillLastTween);
			}
		}
	}

	private void Rebound(int islandId)
	{
		// If neither bounce condition below matches, only the id is set and nothing moves.
		CurrentIslandId = islandId;
		float overshootTime = 0.25f;
		float timeOut = 0.25f;
		// The lower bounce pushes below island 1 by speed / 135, capped at 1, then kept between
		// 0.009 and island 1; speed 67.5 gives 0.0075, which rises to 0.009. It then eases back.
		if (islandId == 1 && !_isForward)
		{
			float overshoot = Mathf.Min(_currentSwipeSpeed / 135f, 1f);
			float destRot = GetRotationByIslandId(1) * (1f - overshoot);
			destRot = Mathf.Max(destRot, 0.009f);
			destRot = Mathf.Min(destRot, GetRotationByIslandId(1));
			KillLastTween();
			_currentTween = DOTween.To(() => Rotation, delegate(float x)
			{
				Rotation = x;
			}, destRot, overshootTime).SetEase(Ease.OutSine).OnComplete(delegate
			{
				// The return tween replaces _currentTween, so input stays blocked until it ends.
				destRot = GetRotationByIslandId(islandId);
				_currentTween = DOTween.To(() => Rotation, delegate(float x)
				{
					Rotation = x;
				}, destRot, timeOut).SetEase(Ease.InSine).OnComplete(KillLastTween);
			});
		}
		// The upper end is the current island plus the unlocked count, limited by the user's
		// maximum. Speed -135 overshoots by the full 0.015, capped at _maxRotation.
		if (islandId == Mathf.Min(Global.islandData.islandId + MapUtil.GetUnlockIslandCountInCurrentScene(), Global.userData.maxIslandId))
		{
			float overshoot = Mathf.Min(_currentSwipeSpeed / -135f, 1f);
			float destRot2 = 0.015f * overshoot;
			destRot2 += GetRotationByIslandId(islandId);
			destRot2 = Mathf.Min(destRot2, _maxRotation);
			destRot2 = Mathf.Max(destRot2, GetRotationByIslandId(islandId));
			KillLastTween();
			_currentTween = DOTween.To(() => Rotation, delegate(float x)
			{
				Rotation = x;
			}, destRot2, overshootTime).SetEase(Ease.OutSine).OnComplete(delegate
			{
				destRot2 = GetRotationByIslandId(islandId);
				DOTween.To(() => Rotation, delegate(float x)
				{
					Rotation = x;
				}, destRot2, timeOut).SetEase(Ease.InSine).OnComplete(KillLastTween);
			});
		}
	}

	public IEnumerator MoveToIsLand(int islandId, float speedFactor = 1f)
	{
		if (islandId < 1 || islandId > _maxIslandId)
		{
			Debug.LogWarning("岛屿标号不对");
			yield break;
		}
		float destRot = GetRotationByIslandId(islandId);
		float moveTime = 0f;
		// A factor of 1 takes 0.75 s for each island below the current one; leaving island 4 takes
		// 2.25 s. Global.locked stays set during the wait.
		if (Mathf.Abs(speedFactor - 1f) < Mathf.Epsilon)
		{
			if (!ApproximatelyEqualIslandRot(islandId))
			{
				Global.locked = true;
				moveTime = 0.75f * (float)(CurrentIslandId - 1);
				KillLastTween();
				DOTween.To(() => Rotation, delegate(float x)
				{
					Rotation = x;
				}, destRot, moveTime).SetEase(Ease.OutCubic).OnComplete(KillLastTween);
				yield return new WaitForSeconds(moveTime);
				Global.locked = false;
			}
		}
		else if (Mathf.Abs(speedFactor) < Mathf.Epsilon)
		{
			if (!ApproximatelyEqualIslandRot(islandId))
			{
				Global.locked = true;
				// A factor of 0 moves linearly at 0.5 s per island of distance, so a two-island
				// gap takes 1 s.
				moveTime = 0.5f * Mathf.Abs(destRot - Rotation) / RotationUnit;
				KillLastTween();
				DOTween.To(() => Rotation, delegate(float x)
				{
					Rotation = x;
				}, destRot, moveTime).SetEase(Ease.Linear).OnComplete(KillLastTween);
				yield return new WaitForSeconds(moveTime);
				Global.locked = false;
			}
		}
		else
		{
			// Any other factor uses a fixed 1.5 s tween, but the coroutine resumes after 1.1 s and
			// leaves Global.locked alone.
			KillLastTween();
			DOTween.To(() => Rotation, delegate(float x)
			{
				Rotation = x;
			}, destRot, 1.5f).SetEase(Ease.Linear).OnComplete(KillLastTween);
			yield return new WaitForSeconds(1.1f);
		}
		// Set only after the wait, so during the move CurrentIslandId still reports the island
		// being left.
		CurrentIslandId = islandId;
	}

	public void SetSwipeEnable(bool enable)
	{
		// Only stops Update's input handling; running tweens continue.
		_canSwipe = enable;
	}
}
