/*
 * Runs a hold-to-aim cannon in the dungeon UI. Handle starts the Click coroutine when shells,
 * battle time and hp allow, and PointUp ends the hold. While it is held, the pointer swings on a
 * periodic curve and the hold duration is recorded. On release, the zone derived from that
 * duration is broadcast, then Shoot plays the fire animation, shows the shell until its first
 * child turns inactive, fades the aiming UI and broadcasts the landing position with the zone. The
 * onShoot flag blocks a new shot until Shoot ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using Spine;
using DG.Tweening;

public class DungeonAttackController : MonoBehaviour
{
	private const float linearSubTime = 0.15f;                  //下降时长
	private const float linearAddTime = 0.55f;                  //上升时长
	private const float peakValue = 2f;
	private float startAngle = -90;
	/// <summary>
	/// Maps curve output from the range -1..1 into 0..1, for example -1 gives 0 and 1 gives 1.
	/// </summary>
	private float zone { get { return (curve(holdTime) + 1f) / 2f; } }
	[SerializeField]
	private RectTransform pointer;                              //指针
	[SerializeField]
	private RectTransform dial;                                 //表盘
	[SerializeField]
	private RectTransform circle;								//标志圆圈
	[SerializeField]
	private GameObject shell;                                   //炮弹
	[SerializeField]
	private GameObject cannonShootEffect;
	private float holdTime = 0;                                 //射击键按下的时间（用于控制炮弹的距离）
	public SkeletonGraphic cannonAni;
	private bool onShoot = false;
	private bool OnHandle = false;

	private float period;

	void Awake()
	{
		// One swing cycle lasts 0.7 seconds: 0.55 rising and 0.15 falling.
		period = linearAddTime + linearSubTime;
		shell.gameObject.SetActive(false);
		cannonShootEffect.SetActive(false);
	}

	void OnEnable()
	{
		cannonAni.ChangeAnimation("huxi", true);
	}

	IEnumerator HoldAni()
	{
		cannonAni.ChangeAnimation("press");
		Spine.Animation anim = cannonAni.SkeletonData.FindAnimation(cannonAni.startingAnimation);
		if (anim != null)
		{
			yield return new WaitForSeconds(anim.Duration);
			yield return new WaitForEndOfFrame();
			if (cannonAni.startingAnimation != "dapao")
			{
				cannonAni.ChangeAnimation("press_loop", true);
			}
		}
	}

	public void Handle()
	{
		// With no shells, a purchase is offered unless the player is both guiding and in their own
		// dungeon, and no shot starts either way.
		if (DungeonData.dataBase.shellNum <= 0)
		{
			if (!DungeonData.dataBase.isGuiding || !DungeonData.dataBase.IsMyDungeon)
			{
				QuickBuyProp.Buy("dungeongun", "dungeon", string.Empty);
			}
			return;
		}
		if (!OnHandle && !onShoot && DungeonSceneManager.mInstance.BattleRemainTime > 0 && DungeonData.dataBase.joinRemainHp > 0)
		{
			OnHandle = true;
			StartCoroutine(Click());
		}
	}

	public void PointUp()
	{
		OnHandle = false;
	}

	#region 点击
	/// <summary>
	/// 点击
	/// </summary>
	IEnumerator Click()
	{
		onShoot = true;
		Image pointImage = pointer.GetComponent<Image>();
		Image circleImage = circle.GetComponent<Image>();
		Image dialImage = dial.GetComponentInChildren<Image>();
		// Tweens still running, such as the fade-out from the last shot, are killed so they do not
		// fight the fade-in.
		DOTween.Kill(pointImage, false);
		DOTween.Kill(dialImage, false);
		DOTween.Kill(circleImage, false);
		dialImage.DOFade(1, 0.3f);
		pointImage.DOFade(1, 0.3f);
		circleImage.DOFade(1, 0.3f);
		this.StartCoroutine(HoldAni());
		// This local hides the field and holds the press start time, while the field receives the
		// elapsed seconds.
		float holdTime = Time.time;
		while (OnHandle)
		{
			this.holdTime = Time.time - holdTime;
			// The z angle is -90 times curve, so curve -1 gives +90 degrees and curve 1 gives -90
			// degrees.
			pointer.localEulerAngles = Vector3.forward * startAngle * curve(Time.time - holdTime);
			yield return null;
		}
		EventCenter.Invoke("DungeonShoot", Utils.Hash("zone", zone, "holdTime", this.holdTime));
		yield return Shoot();
		onShoot = false;
	}

	private float curve(float inputX)
	{
		// Rises on a power curve from -1 and then falls linearly back to -1. For example, input
		// 0.625 is in the falling part: 1 + 0.075 × (-13.33) = 0, so zone is 0.5.
		if (inputX % period < linearAddTime)
		{
			return -1f + Mathf.Pow((inputX % period), 1.3f) * (2f / Mathf.Pow(linearAddTime, 1.2f));
		}
		return 1f + (inputX % period - linearAddTime) * -(2 / linearSubTime);
	}
	#endregion

	#region 射炮弹
	/// <summary>
	/// 射炮弹
	/// </summary>
	IEnumerator Shoot()
	{
		// Waits until HoldAni or another call has switched the animation away from "press".
		while (cannonAni.startingAnimation == "press")
		{
			yield return null;
		}
		yield return new WaitForEndOfFrame();
		cannonAni.ChangeAnimation("dapao");
		Spine.Animation anim = cannonAni.SkeletonData.FindAnimation(cannonAni.startingAnimation);
		if (anim == null)
		{
			yield break;
		}
		// The effect and the shell appear 30% of the way into the fire animation.
		yield return new WaitForSeconds(anim.Duration * 0.3f);
		// Turning it off and then on restarts the effect even if it was still active.
		cannonShootEffect.gameObject.SetActive(false);
		cannonShootEffect.gameObject.SetActive(true);
		DungeonSceneManager.mInstance.ShootAudio();
		shell.gameObject.SetActive(false);
		shell.gameObject.SetActive(true);
		Vector3 pos = Vector3.zero;
		yield return DungeonSceneManager.mInstance.SetBossLayer();
		// The shell's first child turning inactive marks the landing, and pos keeps the last seen
		// shell position; it stays zero if the child was already inactive.
		while (shell.transform.GetChild(0).gameObject.activeSelf)
		{
			pos = shell.transform.position;
			yield return null;
		}
		cannonShootEffect.gameObject.SetActive(false);
		shell.gameObject.SetActive(false);
		// The child is turned on again for the next shot, because its deactivation is the landing
		// signal.
		shell.transform.GetChild(0).gameObject.SetActive(true);
		Image pointImage = pointer.GetComponent<Image>();
		DOTween.Kill(pointImage, false);
		pointImage.DOFade(0, 0.5f);
		Image circleImage = circle.GetComponent<Image>();
		DOTween.Kill(circleImage, false);
		circleImage.DOFade(0, 0.5f);
		Image dialImage = dial.GetComponent<Image>();
		DOTween.Kill(dialImage, false);
		dialImage.DOFade(0, 0.5f);
		yield return new WaitForEndOfFrame();
		cannonAni.ChangeAnimation("huxi", true);
		Hashtable info = new Hashtable();
		info.Add("zone", zone);
		info.Add("pos", pos);
		EventCenter.Invoke("DungeonShellBomb", info);
	}
	#endregion
}
