/*
 * Runs the first-run tutorial as a chain of coroutine stages chosen by the stored guide step in
 * Global.userData.guide. Guide loops while that step is positive: it runs the stage for the
 * current value, then waits until the value changes from outside the stage before looping. Stages
 * share the inherited locked flag, Global.camera.locked and the GuideMgr wheel and build button
 * switches, and toggle them around each prompt to limit what the player can touch. Progress is
 * reported through GuideServerNew.StepChanged at points inside each stage. Once the step drops to
 * zero or below, the buy and close controls are restored and the main-task guide may start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;

public class NoviceGuide : GuideBase
{
	/// <summary>
	/// Original canvas plane distance. The value -1 means it has not been captured yet, so the
	/// first SetWorldCanvasDistance call records the real distance before overwriting it.
	/// </summary>
	private float canvasNearPlane = -1f;
	/// <summary>
	/// Plane distance used while the shield or steal art is shown; it pushes the canvas further
	/// from the camera.
	/// </summary>
	private float canvasFarPlane = 3.8f;
	/// <summary>
	/// Set at the end of stage 10 so that stage 11 first waits for the ToPlay camera state before
	/// waiting for Play.
	/// </summary>
	private bool fromGuideAttackRevenge = false;
	/// <summary>
	/// Handoff flag. WaitForClickSelectAttack sets it, and GuideAttackRevenge or GuideAttack polls
	/// it and clears it again.
	/// </summary>
	bool SelecAttackFinish = false;

	public NoviceGuide() : base(GuideID.Novice)
	{
	}

	/// <summary>
	/// Read live on each access, so the loop sees step changes made elsewhere.
	/// </summary>
	private int guide
	{
		get
		{
			return Global.userData.guide;
		}
	}

	protected override IEnumerator MainGuide()
	{
		yield return Guide();
	}

	private IEnumerator Guide()
	{
		while (guide > 0)
		{
			// Snapshot used below to detect that the step has moved on. A value with no case runs
			// no stage and simply waits here.
			int preGuide = guide;
			switch (guide)
			{
			case 1:
				yield return GuideBuild();
				break;
			case 2:
				yield return GuideBuild1();
				break;
			case 3:
				yield return GuideBuild2();
				break;
			case 4:
				yield return GuideWheelAnimator();
				yield return WaitForTime(0.1f);
				break;
			case 5:
				// Steps 5 and 6 run the same wheel prompt; step 6 also clears the WheelPlaying
				// event afterwards.
				GuideServerNew.StepChanged(1);
				yield return GuideWheelMoney(0.5f, "NoviceGuide_7.mp3");
				break;
			case 6:
				GuideServerNew.StepChanged(1);
				yield return GuideWheelMoney(0.5f, "NoviceGuide_7.mp3");
				GuideMgr.Instance.RemoveEvent(GuideEvent.WheelPlaying);
				break;
			case 7:
				yield return GuideBuild3();
				break;
			case 8:
				yield return GuideBeAttacked();
				break;
			case 9:
				yield return GuideRepair();
				break;
			case 10:
				yield return GuideAttackRevenge();
				break;
			case 11:
				yield return GuideShield();
				break;
			case 12:
				yield return GuideWheelRating1();
				break;
			case 13:
				yield return GuideAttack();
				break;
			case 14:
				yield return GuideBuild4();
				break;
			case 15:
				yield return GuideBuild5();
				break;
			case 16:
				yield return GuideHandbook();
				break;
			case 17:
				yield return GuideWheelRating2();
				break;
			case 18:
				yield return GuideSteal();
				break;
			case 19:
				yield return GuideWheelMoney2();
				break;
			}
			// Without this wait, a stage that ends before the step is advanced would be run again
			// at once.
			while (preGuide == guide)
				yield return 0;
		}
		// Reached only when the step is zero or negative. It re-enables the controls that the
		// stages hid or disabled.
		UIMainContext.Instance.SetBuyActive(true);
		EventCenter.Invoke("BuildCloseActive", true);
		if (GuideMgr.Instance.NeedGuideMainTask)
			GuideMgr.Instance.ActiveGuide(GuideID.NoviceMainTask);
		yield break;
	}

	private IEnumerator GuideBuild()
	{
		// Both buttons start disabled. Only the build button is switched back on, after the
		// opening dialog.
		GuideMgr.Instance.WheelButtonEnabled = false;
		GuideMgr.Instance.BuildButtonEnabled = false;
		Global.camera.locked = true;
		GuideServerNew.StepChanged(4);
		// The island Show coroutine is started through CoroutineProxy and then run again inline.
		// The guide continues only after the inline run completes.
		CoroutineProxy.Start(Global.selfIsland.Show(true));
		GuideServerNew.StepChanged(5);
		yield return Global.selfIsland.Show(true);
		// The hide effect stays on only while dialog 1 is displayed.
		Global.selfIsland.hideEffectActive = true;
		yield return ShowDialogList(1);
		GuideServerNew.StepChanged(6);
		Global.selfIsland.hideEffectActive = false;
		GuideMgr.Instance.BuildButtonEnabled = true;
		Global.buildButtonVisible = true;
		// Unlocks input so the player can tap the build button that the finger points at.
		locked = false;
		yield return ShowFingerById(1);
		GuideServerNew.StepChanged(7);
		// The top mask frames the money display only for the length of dialog 2.
		ShowTopMask("Money");
		yield return ShowDialogList(2);
		HideTopMask();
		GuideServerNew.StepChanged(8);
		yield return ShowFingerById(2);
		GuideServerNew.StepChanged(9);
		yield return WaitForTime(0.5f);
		EventCenter.Invoke("BuildEffect");
		PlayAudio("NoviceGuide_5.mp3");
		yield return WaitForTime(1.5f);
	}

	private IEnumerator GuideBuild1()
	{
		yield return WaitForTime(1.5f);
		GuideServerNew.StepChanged(1);
		yield return ShowFingerOutMask("BuildButton", "NoviceGuide_4.mp3");
		yield return WaitForTime(0.3f);
		GuideServerNew.StepChanged(2);
		// The handbook entry inside the build panel stays masked while dialog 16 plays, before the
		// player is sent to buy a building.
		ShowMask("HandbookEntranceInBuild");
		yield return ShowDialogList(16);
		HideMask();
		yield return ShowFinger("BuyBuilding", "BuyBuildBg", "NoviceGuide_4.mp3");
		yield return WaitForBuildFinish(0f);
		PlayAudio("NoviceGuide_34_2.mp3");
	}

	private IEnumerator GuideBuild2()
	{
		yield return WaitForTime(1f);
		GuideServerNew.StepChanged(1);
		yield return ShowFingerOutMask("BuildButton");
		yield return WaitForTime(0.3f);
		GuideServerNew.StepChanged(2);
		yield return ShowFinger("BuyBuilding", "BuyBuildBg", "NoviceGuide_6.mp3");
		yield return WaitForBuildFinish(0.5f);
	}

	private IEnumerator GuideWheelAnimator()
	{
		Global.camera.locked = true;
		yield return IsCameraStatusAtIsland();
		GuideServerNew.StepChanged(1);
		Global.camera.locked = false;
		yield return ShowSwipe(false, true, "NoviceGuide_8.mp3", 4);
		Global.camera.locked = true;
		yield return WaitForWheelActive();
		yield return GuideWheelMoney(0f, "NoviceGuide_8_1.mp3");
		yield return 0;
	}

	private IEnumerator GuideWheelMoney(float delay = 0, string audioName = "")
	{
		// Input stays locked while the guide waits for the current wheel play to end. It is
		// released only after the spin has started and half a second has passed.
		locked = true;
		yield return WaitForWheelPlayFinish();
		// The wheel button is turned off both before and after the delay, so it stays off until
		// the finger prompt.
		GuideMgr.Instance.WheelButtonEnabled = false;
		yield return WaitForTime(delay);
		GuideMgr.Instance.WheelButtonEnabled = false;
		yield return ShowFingerOutMask("Wheel", audioName);
		yield return WaitForGuideEvent(GuideEvent.WheelRotating);
		yield return WaitForTime(0.5f);
		locked = false;
	}

	private IEnumerator GuideBuild3()
	{
		// Stage 7 starts with camera and input locked and waits until the wheel has stopped and
		// the camera is in Play. Only then does it allow the swipe to the island.
		Global.camera.locked = true;
		locked = true;
		yield return WaitForWheelPlayFinish();
		GuideMgr.Instance.WheelButtonEnabled = false;
		yield return WaitForTime(1.5f);
		yield return WaitForCameraStatus(CameraStatus.Play);
		locked = false;
		GuideMgr.Instance.WheelButtonEnabled = false;
		Global.camera.locked = false;
		yield return ShowSwipe(true, true, "NoviceGuide_8_3.mp3", 5);
		Global.camera.locked = true;
		GuideMgr.Instance.WheelButtonEnabled = true;
		GuideServerNew.StepChanged(1);
		locked = true;
		yield return WaitForCameraStatus(CameraStatus.Island);
		locked = false;
		Global.buildButtonVisible = true;
		// Passing false to BuildCloseActive during the guided build is reversed by passing true
		// when the guide ends.
		EventCenter.Invoke("BuildCloseActive", false);
		yield return WaitForGuideEvent(GuideEvent.BuildActive);
		yield return WaitForTime(0.5f);
		yield return ShowFingerOutMask("BuildButton", "NoviceGuide_8_2.mp3");
		GuideServerNew.StepChanged(2);
		yield return WaitForTime(0.3f);
		yield return ShowFinger("BuyBuilding", "BuyBuildBg", "NoviceGuide_6.mp3");
		yield return WaitForBuildFinish(0.5f);
		yield return 0;
	}

	private IEnumerator GuideBeAttacked()
	{
		yield return WaitForTime(0.5f);
		yield return IsCameraStatusAtIsland();
		Global.camera.locked = true;
		locked = true;
		// Starts the scripted attack on the player's island, then waits for its inform dialog's
		// confirm button to be registered.
		GuideServerNew.Instance.SelfBeAttacked();
		yield return WaitForFingerTargetRegister("UIInformConfirmButton");
		PlayAudio("NoviceGuide_9.mp3");
		// Polled once per frame. Input and camera stay locked until GuideMgr reports that click
		// and swipe are enabled.
		while (true)
		{
			if (GuideMgr.Instance.clickAndSwipeEnabled)
			{
				GuideServerNew.StepChanged(0);
				locked = false;
				Global.camera.locked = false;
				yield return WaitForTime(0.1f);
				break;
			}
			yield return 0;
		}
	}

	private IEnumerator GuideRepair()
	{
		Global.camera.locked = true;
		yield return IsCameraStatusAtIsland();
		yield return ShowFingerWithMask("RepairButton", null, 7);
		GuideServerNew.StepChanged(1);
		// Step 1 and then step 0 are reported one after the other once the repair tap is done.
		GuideServerNew.StepChanged(0);
		yield return WaitForTime(3f);
		Global.camera.locked = false;
		yield return ShowSwipe(false, true, null, 8);
		Global.camera.locked = true;
	}

	private IEnumerator GuideAttackRevenge()
	{
		Global.camera.locked = true;
		yield return WaitForCameraStatus(CameraStatus.Play);
		yield return WaitForTime(0.5f);
		yield return ShowFingerOutMask("Wheel");
		GuideMgr.Instance.RemoveEvent(GuideEvent.WheelPlaying);
		yield return WaitForGuideEvent(GuideEvent.WheelRotating);
		locked = true;
		Global.camera.locked = false;
		locked = false;
		yield return WaitForAttackStatus(AttackStatus.Ready);
		yield return ShowFingerWithMask("RevengeTab", "NoviceGuide_15.mp3");
		GuideServerNew.StepChanged(2);
		yield return WaitForTime(0.5f);
		yield return ShowFingerWithMask("RevengeButton");
		GuideServerNew.StepChanged(3);
		yield return WaitForTime(2f);
		// The attack-target prompt runs as a separate coroutine. This stage spins below until that
		// coroutine sets SelecAttackFinish.
		CoroutineProxy.Start(WaitForClickSelectAttack());
		while (true)
		{
			if (SelecAttackFinish)
			{
				SelecAttackFinish = false;
				GuideServerNew.StepChanged(4);
				yield return WaitForAttackStatus(AttackStatus.Shooted);
				yield return WaitForFingerTargetRegister("ConfirmButton");
				yield return ShowFingerOutMask("ConfirmButton", "NoviceGuide_16.mp3");
				GuideServerNew.StepChanged(0);
				// Tells GuideShield that the camera is still coming back from the attack scene.
				fromGuideAttackRevenge = true;
				yield return 0;
				break;
			}
			yield return 0;
		}
	}

	private IEnumerator GuideShield()
	{
		locked = true;
		// After a revenge attack the camera passes through ToPlay first. Waiting for it first
		// keeps a Play state from before the transition from matching too early.
		if (fromGuideAttackRevenge)
		{
			yield return WaitForCameraStatus(CameraStatus.ToPlay);
			fromGuideAttackRevenge = false;
		}
		yield return WaitForCameraStatus(CameraStatus.Play);
		Global.camera.locked = false;
		yield return WaitForWheelPlayFinish();
		yield return WaitForTime(0.1f);
		Global.camera.locked = true;
		yield return ShowFingerOutMask("Wheel");
		yield return WaitForTime(0.1f);
		yield return WaitForGuideEvent(GuideEvent.WheelRotating);
		yield return WaitForTime(1f);
		// The shield art is shown only after the wheel has spun and a further second has passed.
		yield return ShowShieldInfo();
		GuideServerNew.StepChanged(0);
		locked = false;
		yield return 0;
	}

	private IEnumerator GuideWheelRating1()
	{
		yield return GuideWheelMoney(0.5f);
	}

	private IEnumerator GuideAttack()
	{
		Global.camera.locked = true;
		yield return WaitForWheelPlayFinish();
		yield return ShowFingerOutMask("Wheel");
		yield return WaitForGuideEvent(GuideEvent.WheelRotating);
		Global.camera.locked = false;
		yield return WaitForAttackStatus(AttackStatus.Ready);
		yield return ShowDialogListOnMask(11);
		CoroutineProxy.Start(WaitForClickSelectAttack());
		while (true)
		{
			if (SelecAttackFinish)
			{
				SelecAttackFinish = false;
				GuideServerNew.StepChanged(2);
				yield return WaitForFingerTargetRegister("ConfirmButton");
				yield return ShowFingerOutMask("ConfirmButton");
				break;
			}
			yield return 0;
		}
		GuideServerNew.StepChanged(0);
	}

	/// <summary>
	/// Keeps the finger on the attack target list until GuideMgr no longer has an "AttackSelect"
	/// target registered. That is taken as the selection being made.
	/// </summary>
	private IEnumerator WaitForClickSelectAttack()
	{
		yield return WaitForFingerTargetRegister("AttackSelect");
		CoroutineProxy.Start(ShowFingerOutMask("AttackSelect"));
		while (true)
		{
			// While the attack tab is switching, the finger is hidden. If it is found hidden
			// afterwards, it is shown again.
			if (GuideMgr.Instance.GetEventValue(GuideEvent.AttackTabChanging))
			{
				HideFinger();
				yield return null;
			}
			else
			{
				if (UIGuide.Instance != null && UIGuide.Instance.FingerHidden())
				{
					CoroutineProxy.Start(ShowFingerOutMask("AttackSelect"));
				}
				yield return 0;
			}
			// Completion is checked every pass through the loop. It sets the shared flag that the
			// waiting stage polls.
			if (GuideMgr.Instance.GetTarget("AttackSelect") == null)
			{
				SelecAttackFinish = true;
				break;
			}
			yield return 0;
		}
	}

	private IEnumerator GuideBuild4()
	{
		// Input stays locked until the camera reaches Play, then the swipe to the island is
		// prompted.
		locked = true;
		yield return WaitForCameraStatus(CameraStatus.Play);
		locked = false;
		yield return ShowSwipe(true, true, "NoviceGuide_23.mp3", 19);
		locked = false;
		GuideServerNew.StepChanged(1);
		GuideMgr.Instance.BuildButtonEnabled = true;
		yield return WaitForCameraStatus(CameraStatus.Island);
		Global.buildButtonVisible = true;
		EventCenter.Invoke("BuildCloseActive", false);
		yield return WaitForGuideEvent(GuideEvent.BuildActive);
		Global.camera.locked = false;
		yield return WaitForTime(1f);
		yield return ShowFingerOutMask("BuildButton");
		GuideServerNew.StepChanged(2);
		yield return WaitForTime(0.3f);
		// The finger for buying the building is shown with dialog id 12; GuideBuild5 uses 13 for
		// its second building.
		yield return ShowFinger("BuyBuilding", "BuyBuildBg", null, 12);
		yield return WaitForBuildFinish(0.5f);
		Global.camera.locked = true;
	}

	private IEnumerator GuideBuild5()
	{
		yield return IsCameraStatusAtIsland();
		Global.camera.locked = true;
		yield return ShowFingerOutMask("BuildButton");
		GuideServerNew.StepChanged(1);
		yield return WaitForTime(0.3f);
		yield return ShowFinger("BuyBuilding", "BuyBuildBg", null, 13);
		yield return WaitForBuildFinish(0.5f);
		Global.camera.locked = false;
		yield return WaitForTime(0.5f);
	}

	private IEnumerator GuideHandbook()
	{
		// The loop body always ends in break, so it runs exactly once.
		while (true)
		{
			yield return null;
			if (Global.camera.status != CameraStatus.Island)
				yield return IsCameraStatusAtIsland();
			Global.camera.locked = true;
			yield return ShowFingerOutMask("BuildButton", "NoviceGuide_17.mp3");
			yield return WaitForTime(0.3f);
			yield return ShowFingerWithMask("HandbookEntranceInBuild", "NoviceGuide_4.mp3");
			yield return WaitForBuildFinish(0.5f);
			Global.camera.locked = false;
			yield return WaitForWinOpen(WinID.UIHandbook);
			yield return WaitForTime(1.5f);
			// Global.locked holds input while the cloud transition is still visible, then releases
			// it before the handbook dialog.
			Global.locked = true;
			for (;;)
			{
				if (!Global.camera.cloud.visible)
					break;
				yield return null;
			}
			Global.locked = false;
			ShowMask("HandbookRole");
			yield return ShowDialogList(17);
			HideMask();
			GuideServerNew.StepChanged(1);
			yield return WaitForFingerTargetRegister("HandbookRewadBtn");
			yield return WaitForTime(0.2f);
			yield return ShowFinger("HandbookRewadBtn", "HandbookReward", "NoviceGuide_22.mp3", 81);
			yield return WaitForCameraStatus(CameraStatus.Play);
			// After the reward the wheel button stays off for two seconds in Play, then is
			// re-enabled.
			GuideMgr.Instance.WheelButtonEnabled = false;
			yield return WaitForTime(2f);
			GuideMgr.Instance.WheelButtonEnabled = true;
			break;
		}
	}

	/// <summary>
	/// Does nothing when the camera is already at Island. Otherwise it waits for Play, prompts a
	/// swipe and returns only when the camera reaches Island.
	/// </summary>
	private IEnumerator IsCameraStatusAtIsland()
	{
		if (Global.camera.status != CameraStatus.Island)
		{
			yield return WaitForCameraStatus(CameraStatus.Play);
			locked = false;
			yield return ShowSwipe(true, true, "");
			locked = false;
			yield return WaitForCameraStatus(CameraStatus.Island);
		}
	}

	private IEnumerator GuideWheelRating2()
	{
		yield return GuideWheelMoney(0.5f);
	}

	private IEnumerator GuideSteal()
	{
		yield return WaitForWheelPlayFinish();
		yield return ShowFingerOutMask("Wheel");
		Global.camera.locked = false;
		yield return WaitForCameraStatus(CameraStatus.ToSteal);
		yield return WaitForTime(0.5f);
		locked = true;
		yield return ShowStealInfo();
		locked = false;
		yield return WaitForStealStatus(StealStatus.Stole);
		yield return WaitForFingerTargetRegister("ConfirmButton");
		yield return WaitForTime(0.2f);
		GuideServerNew.StepChanged(0);
		yield return ShowFingerOutMask("ConfirmButton", "NoviceGuide_20.mp3");
		yield return WaitForStealStatus(StealStatus.Backing);
	}

	private IEnumerator GuideWheelMoney2(float delay = 0)
	{
		yield return WaitForCameraStatus(CameraStatus.Play);
		yield return WaitForWheelPlayFinish();
		yield return WaitForTime(0.5f);
		yield return ShowFingerOutMask("Wheel");
	}

	/// <summary>
	/// The canvas is pushed far and the wheel masked for the 1.5 s shield display, then both are
	/// restored in reverse order.
	/// </summary>
	private IEnumerator ShowShieldInfo()
	{
		SetWorldCanvasDistance(true);
		UIGuide.Instance.ShowWheelMask(true);
		yield return UIGuide.Instance.ShowShield(1.5f);
		UIGuide.Instance.HideWheelMask(true);
		SetWorldCanvasDistance(false);
	}

	private IEnumerator ShowStealInfo()
	{
		SetWorldCanvasDistance(true);
		UIGuide.Instance.ShowWheelMask(true);
		yield return UIGuide.Instance.ShowSteal(1.5f);
		UIGuide.Instance.HideWheelMask(true);
		SetWorldCanvasDistance(false);
	}

	/// <summary>
	/// Example: the first call with far true on a canvas at distance 1 stores 1 and sets 3.8. A
	/// later call with far false sets it back to 1.
	/// </summary>
	private void SetWorldCanvasDistance(bool far)
	{
		Canvas canvas = Global.canvas.GetComponent<Canvas>();
		if (canvasNearPlane < 0)
			canvasNearPlane = canvas.planeDistance;
		canvas.planeDistance = far ? canvasFarPlane: canvasNearPlane;
	}

	/// <summary>
	/// Sequence: hide the wheel, wait 1 s, show it with the guide animation, wait 4 s, start the
	/// button animation, wait 1 s, stop the guide animation, then enable the button. Input is
	/// locked from the reveal until the end.
	/// </summary>
	IEnumerator WaitForWheelActive()
	{
		EventCenter.Invoke("WheelActive", false);
		yield return WaitForTime(1f);
		locked = true;
		EventCenter.Invoke("WheelGuideAnimation", true);
		EventCenter.Invoke("WheelActive", true);
		yield return new WaitForSeconds(4f);
		EventCenter.Invoke("WheelButtonAnimation", true);
		yield return new WaitForSeconds(1f);
		EventCenter.Invoke("WheelGuideAnimation", false);
		GuideMgr.Instance.WheelButtonEnabled = true;
		locked = false;
	}

	/// <summary>
	/// Locks input until the build panel event is cleared and the camera has stopped focusing.
	/// After the delay, it restores the build button, camera and input.
	/// </summary>
	IEnumerator WaitForBuildFinish(float delay = 0.5f)
	{
		locked = true;
		while (true)
		{
			if (!GuideMgr.Instance.GetEventValue(GuideEvent.BuildActive) && !Global.camera.focusing)
			{
				yield return WaitForTime(delay);
				break;
			}
			yield return 0;
		}
		Global.buildButtonVisible = true;
		Global.camera.locked = false;
		locked = false;
	}

	public override void Update()
	{
		base.Update();
	}
}
