/*
 * Handles the WheelChangeItem event: it shows the role sprites, spins the wheel to the changed
 * slot while moving the camera, spawns one flying effect per changed item that rewrites that
 * slot's text when it arrives, and then fades out. Global.wheelData supplies the changed index,
 * the changed list and the new items, and its changed index is reset when everything is done.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using XLua;

public class WheelHandbookEffects : MonoBehaviour
{
	[SerializeField]
	private WheelDynamicTexts _dynamicTexts;

	[SerializeField]
	private Transform _container;

	[SerializeField]
	private Transform _cameraTrans;

	[SerializeField]
	private GameObject _effectItem;

	[SerializeField]
	private GameObject _split;

	[SerializeField]
	private GameObject _stars;

	[SerializeField]
	private Image _bg;

	[SerializeField]
	private Image _role;

	[SerializeField]
	private Image _roleEffect;

	[SerializeField]
	private float _rotateTime = 0.7f;

	[SerializeField]
	private float _rotateAngle = 300;

	[SerializeField]
	private float _camMoveTime = 0.5f;

	[SerializeField]
	private float _camMoveDistance = 4.5f;

	[SerializeField]
	private float _wait4ShowItems = 1.5f;

	[SerializeField]
	private float _showGapTotal = 0.2f;

	[SerializeField]
	private float _destroyTime = 3.0f;

	[SerializeField]
	private float _fadeOut = 0.3f;

	private void Awake()
	{
		// The listener is added before the object hides itself, so the event can still reach it
		// and switch it back on.
		EventCenter.AddListener("WheelChangeItem", OnChangeItem);
		gameObject.SetActive(false);
	}

	private void OnDestroy()
	{
		EventCenter.RemoveListener("WheelChangeItem", OnChangeItem);
	}

	private void OnChangeItem(object args)
	{
		Hashtable data = (Hashtable)args;

		gameObject.SetActive(true);
		_split.SetActive(false);
		_stars.SetActive(false);

		_role.sprite = (Sprite)data["role"];
		_role.SetNativeSize();
		_roleEffect.sprite = (Sprite)data["effect"];
		_roleEffect.SetNativeSize();
		// The alpha is set back to 0.4 here because Hide fades it to zero.
		_bg.color = new Color(0, 0, 0, 0.4f);

		CoroutineProxy.Start(ChangeItem());
	}

	private IEnumerator ChangeItem()
	{
		int index = Global.wheelData.ChangedItemIndex;
		if (index < 0)
		{
			gameObject.SetActive(false);
		}
		else
		{
			//1.1.1新手未完成进入，会飞两次土
			if (Wheel.OnSuperWheel)
			{
				// On the super wheel the texts are updated at once with no animation, and
				// Wheel.playing is never set.
				_dynamicTexts.Init(Global.wheelData.items);
				Global.wheelData.ResetChangedIndex();
				gameObject.SetActive(false);
				yield break;
			}

			Wheel.playing = true;

			AudioPlayer.Play("WheelChange.mp3");

			float goleAngle = Wheel.Instance.wheelRotate.GetAngle(Global.wheelData.ChangedItemIndex);
			// The wheel spin runs alongside MoveCamera and is not awaited.
			StartCoroutine(RotateWheel(goleAngle));

			yield return MoveCamera();
			_split.SetActive(true);

			yield return new WaitForSeconds(_wait4ShowItems);
			yield return ShowItems(goleAngle);
			yield return Hide();
		}
	}

	private IEnumerator RotateWheel(float goleAngle)
	{
		float time = _rotateTime;
		AnimationCurve curve = CurveRecord.GetCurve("handbookWheel");
		while (time > 0)
		{
			// Because time counts down, the curve is read from 1 to 0. For example, if the curve
			// gives 1 at 1 and 0 at 0, the wheel starts 300 degrees past the target and settles on
			// it.
			Wheel.Instance.wheelRotate.transform.localEulerAngles = new Vector3(0, 0, goleAngle + curve.Evaluate(time / _rotateTime) * _rotateAngle);
			time -= Time.deltaTime;
			yield return null;
		}
		// The last loop frame still used a positive time, so this snaps the wheel to the exact
		// target.
		Wheel.Instance.wheelRotate.transform.localEulerAngles = new Vector3(0, 0, goleAngle);
	}

	private IEnumerator MoveCamera()
	{
		// Positions are written every frame with animatorEnabled off, and control is handed back
		// once the camera rests at the origin.
		Global.camera.animatorEnabled = false;

		float time = _camMoveTime;
		AnimationCurve curve = CurveRecord.GetCurve("handbookWheel");
		while (time > 0)
		{
			Vector3 offset = new Vector3(0, 0, curve.Evaluate(time / _camMoveTime) * _camMoveDistance);
			Global.camera.transform.position = offset;
			_cameraTrans.position = offset;
			time -= Time.deltaTime;
			yield return null;
		}

		Global.camera.transform.position = Vector3.zero;
		_cameraTrans.position = Global.camera.transform.position;

		Global.camera.animatorEnabled = true;
	}

	private IEnumerator ShowItems(float goleAngle)
	{
		List<int> changedList = Global.wheelData.ChangedList;
		int count = changedList.Count;

		if (count > 0)
		{
			_container.transform.localEulerAngles = new Vector3(0, 0, goleAngle);
			// The total gap is spread over all items: for example, 0.2 seconds over 4 items gives
			// 0.05 seconds between spawns.
			WaitForSeconds _wait_for_gap = new WaitForSeconds(_showGapTotal / count);
			bool stared = false;

			for (int i = 0; i < count; i++)
			{
				Transform effect = GameObject.Instantiate(_effectItem).transform;
				effect.SetParent(_container, false);
				effect.localPosition = Vector3.zero;

				// Each effect takes the z rotation of its slot text's grandparent, so together
				// with the container's rotation it points at that slot.
				effect.localEulerAngles = new Vector3(0, 0, _dynamicTexts[changedList[i]].transform.parent.parent.localEulerAngles.z);

				int index = changedList[i];
				effect.GetComponent<WheelHandbookEffectItem>().Show(index, _dynamicTexts[changedList[i]].Content, (int _index) =>
					{
						_dynamicTexts[_index].SetContent(Global.wheelData.items[_index]);

						if (!stared)
						{
							_stars.SetActive(true);
							stared = true;
						}
					});

				GameObject.Destroy(_container.GetChild(i).gameObject, _destroyTime);
				yield return _wait_for_gap;
			}

			yield return new WaitForSeconds(_destroyTime);
		}
	}

	private IEnumerator Hide()
	{
		yield return _bg.DOFade(0, _fadeOut).WaitForCompletion();

		Global.wheelData.ResetChangedIndex();

		gameObject.SetActive(false);
		Wheel.playing = false;
	}
}
