/*
 * Shows one island's ship as four level icons, with at most one active, and three stars. A star
 * turns yellow once its number is at or below the level. The stars spin while the ship is below
 * level 3 and the player's money covers its upgrade cost. RefreshData reads the level from
 * MapDataManager, and SetLevel rebuilds the icons, star colours and spin flag.
 * UpgradeAndPlayAnimation is a coroutine that shrinks the old icon, waits a second, applies the
 * new level, grows the new icon and sends a star-fly event.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class MapSceneIslandShip : MonoBehaviour
{
	public delegate void ShipClickEventCallback(int param);

	[SerializeField]
	private GameObject[] _shipIconsArr;

	[SerializeField]
	private GameObject _objStarsRoot;

	[SerializeField]
	private MeshRenderer[] _starMeshRendererArr;

	[SerializeField]
	private Material _matStarYellow;

	[SerializeField]
	private Material _matStarBlack;

	private int _currentLevel = -1;
	/// <summary>
	/// This is a phase in degrees that grows by 6 each spinning frame and wraps at 360. Stars turn
	/// while it is below 180, which is 30 frames on, then 30 frames off.
	/// </summary>
	private int _starRotateAngularSpeed;
	private bool _starNeedPlayRotateAnimation;

	private Vector3 _targetPosition;

	private int _islandId;


	public event ShipClickEventCallback OnShipClick;


	void Start()
	{
		// Subscribing here keeps the spin flag in step with the balance. The removal in OnDestroy
		// stops EventCenter from calling back into a destroyed ship.
		EventCenter.AddListener("MoneyChanged", OnMoneyChangedCheckStars);
	}

	void OnDestroy()
	{
		EventCenter.RemoveListener("MoneyChanged", OnMoneyChangedCheckStars);
	}

	void Update()
	{
		_objStarsRoot.transform.rotation = Global.camera.transform.rotation;

		if (_starNeedPlayRotateAnimation)
		{
			UpdateStarsRotation();
		}
		else
		{
			// While spinning is off, star angles are zeroed every frame. This snaps the stars
			// upright as soon as the flag clears.
			StopStarsRotate();
		}
	}

	public void InvokeShipClick()
	{
		// An island id of 0 or less counts as unset, so clicks are dropped until RefreshData gives
		// a positive id.
		if (this.OnShipClick != null && _islandId > 0)
		{
			this.OnShipClick(_islandId);
		}
	}

	public void SetLevel(int level)
	{
		_currentLevel = level;

		RefreshShipIconVisibility(level);
		RefreshStarColorMaterial(level);

		StopStarsRotate();
		OnMoneyChangedCheckStars();
	}

	public int GetLevel()
	{
		return _currentLevel;
	}

	private void RefreshShipIconVisibility(int level)
	{
		// Only the icon whose index equals the level is shown, so a level outside 0..3 hides all
		// four. Icons at world x of 200 or more get a z scale of -1.
		for (int i = 0; i <= 3; i++)
		{
			_shipIconsArr[i].SetActive(i == level);
			_shipIconsArr[i].transform.localScale = new Vector3(1.0f, 1.0f, _shipIconsArr[i].transform.position.x < 200.0f ? 1 : -1);
		}
	}

	private void RefreshStarColorMaterial(int level)
	{
		for (var i = 1; i <= 3; ++i)
		{
			// For example, level 2 makes the stars yellow, yellow, black.
			_starMeshRendererArr[i - 1].material = (i <= level) ? _matStarYellow : _matStarBlack;
		}
	}

	private void UpdateStarsRotation()
	{
		if (_starMeshRendererArr == null || _starMeshRendererArr.Length == 0)
		{
			Debug.LogWarning("bigmap's stars has problems. call jdoe please!");
			return;
		}

		_starRotateAngularSpeed += 6;
		_starRotateAngularSpeed %= 360;

		if (_starRotateAngularSpeed < 180)
		{
			for (int i = _starMeshRendererArr.Length - 1; i >= 0; i--)
			{
				// Only the stars at an index of level or higher spin. At level 1, the stars at
				// indexes 1 and 2 turn 6 degrees per frame.
				if (i >= _currentLevel)
				{
					_starMeshRendererArr[i].transform.localEulerAngles += Vector3.up * 6.0f;
				}
			}
		}
	}

	private void StopStarsRotate()
	{
		if (_starMeshRendererArr == null || _starMeshRendererArr.Length == 0)
		{
			Debug.LogWarning("bigmap's stars has problems. call jdoe please!");
			return;
		}

		_starRotateAngularSpeed = 0;
		for (int i = _starMeshRendererArr.Length - 1; i >= 0; i--)
		{
			_starMeshRendererArr[i].transform.localEulerAngles = Vector3.zero;
		}
	}

	private void OnMoneyChangedCheckStars(object arg = null)
	{
		if (_currentLevel == 3)
		{
			_starNeedPlayRotateAnimation = false;
			return;
		}
		// Stars spin once the money reaches this island's upgrade cost. At level 3 they never
		// spin.
		if (Global.userData.Money.Value >= MapDataManager.Instance.GetMoneyForUpgradeShip(_islandId))
		{
			_starNeedPlayRotateAnimation = true;
			return;
		}
		_starNeedPlayRotateAnimation = false;
	}

	public int GetIslandId()
	{
		return _islandId;
	}


	public IEnumerator UpgradeAndPlayAnimation(GameObject shipLevelUpAnimation, int islandNo, int shipLevel)
	{
		if (shipLevel >= 0 && shipLevel < _shipIconsArr.Length)
		{
			// hide current ship level icon
			Transform shipIconDown = _shipIconsArr[shipLevel - 1].transform;
			if (shipIconDown.gameObject.activeSelf)
			{
				shipIconDown.DOScale(0, 0.5f).OnComplete(() =>
				{
					_shipIconsArr[shipLevel - 1].SetActive(false);
				});
			}
		}

		if (shipLevelUpAnimation != null)
		{
			shipLevelUpAnimation.SetActive(false);
			shipLevelUpAnimation.transform.SetParent(this.gameObject.transform);
			shipLevelUpAnimation.transform.localPosition = Vector3.zero;
			shipLevelUpAnimation.transform.eulerAngles = Vector3.zero;
			shipLevelUpAnimation.transform.localScale = Vector3.one * 5.882353f;
			shipLevelUpAnimation.SetActive(true);
		}

		yield return new WaitForSeconds(1.0f);

		// show next ship level icon with animation
		SetLevel(shipLevel);
		// SetLevel has already shown this icon at full size. The icon is reset to zero and grows
		// back with an overshoot ease.
		GameObject shipIcon = _shipIconsArr[shipLevel];
		if (shipIcon != null)
		{
			shipIcon.transform.localScale = Vector3.zero;
			shipIcon.transform.DOScale(1.0f, 0.5f).SetEase(Ease.OutBack);
		}

		if (shipLevel == 3)
		{
			Transform shipIcon3 = _shipIconsArr[shipLevel - 1].transform;
			shipIcon3.localScale = Vector3.zero;
			shipIcon3.DOScale(1.0f, 0.5f);
			yield return new WaitForSeconds(0.5f);

			// show burst effect
			Vector3 targetGlobalCoord = _shipIconsArr[0].transform.position;
			targetGlobalCoord.y += 0.072f;
			yield return MapSceneShipBuildCompleteEffect.Show(targetGlobalCoord);
		}

		// show flying star
		Vector3 targetPosition = Global.camera.cameraComponent.WorldToScreenPoint(this.transform.position);
		EventCenter.Invoke(MapInnerEvent.PlayStarFlyAnimation, targetPosition);

		// clean
		if (shipLevelUpAnimation != null)
		{
			shipLevelUpAnimation.SetActive(false);
		}
	}

	public void RefreshData(int islandId)
	{
		_islandId = islandId;
		// After the level is applied, any running icon tweens are killed and the scales are reset
		// to one. An interrupted upgrade animation then leaves no icon shrunk.
		SetLevel(MapDataManager.Instance.GetShipLevel(_islandId));
		for (int i = 0; i < _shipIconsArr.Length; i++)
		{
			DOTween.Kill(_shipIconsArr[i].transform);
			_shipIconsArr[i].transform.localScale = Vector3.one;
		}
	}
}
