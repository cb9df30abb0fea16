/*
 * Drives the wheel's spin button every frame while the camera is in play, the game is running, the
 * button is not locked and the room chat panel is closed. A raycast from the mouse decides whether
 * a press began on the button collider and is still over it. A separate flag says whether a spin
 * is allowed, based on energy, bet multiple, super-wheel spins left and whether the wheel is
 * already spinning. Both flags go to the button's Animator. When both are true, Play starts the
 * wheel. With zero energy, a held press leads to guide, island or energy-shop prompts instead.
 */
using UnityEngine;
using UnityEngine.UI;
using XLua;

public class WheelButton : MonoBehaviour
{
    /// <summary>
    /// Backing field for Locked; while true, Update disables the button animator and returns before
    /// reading input.
    /// </summary>
    static bool _locked;

    public static bool Locked
    {
        get { return _locked; }
        set { _locked = value; }
    }

	public GameObject holdParticle;
	public GameObject playParticle;
	public Animator btnAnimator;
	private RaycastHit _objHit;
	/// <summary>
	/// Time of the last particle start, or of Awake; Update measures the 5-second idle hint and the
	/// 1.2-second particle cutoff from it.
	/// </summary>
	private float _time;
    /// <summary>
    /// Set only on the frame the mouse goes down, so a press that starts off the button and then
    /// drags onto it never counts as holding the button.
    /// </summary>
    bool _downPositionInBtn;

	void Awake()
	{
		playParticle.gameObject.SetActive(false);
		holdParticle.gameObject.SetActive(false);
        GuideMgr.Instance.SetTarget("Wheel", transform);
        _time = Time.time;
	    // This is a global physics setting, so from here on every raycast in the scene ignores
	    // trigger colliders, not just the one below.
	    Physics.queriesHitTriggers = false;
	}

	void Update()
	{
        // 切屏时不显示按钮
        if (Global.camera.status != CameraStatus.Play || Global.gameStatus != GameStatus.Playing || Locked || MonoSingleton<RoomChatMgr>.Instance.isShowingChatPanel)
        {
            btnAnimator.enabled = false;
            return;
        }

        btnAnimator.enabled = true;

        bool btnEnable = false;
        bool mouseStayInBtn = false;
        
        if (Global.wheelButtonEnabled)
        {
            if (Input.GetMouseButton(0))
            {
                Ray ray = Global.camera.cameraComponent.ScreenPointToRay(Input.mousePosition);
                // The ray reaches only 10 units, so the button collider must be within that
                // distance of the camera.
                bool hit = Physics.Raycast(ray, out _objHit, 10);
                if (Input.GetMouseButtonDown(0))
                {
                    if (hit && _objHit.collider.transform == btnAnimator.transform)
                    {
                        _downPositionInBtn = true;
                    }
                    else
                    {
                        _downPositionInBtn = false;
                    }
                }
                if (hit && _objHit.collider.transform == btnAnimator.transform && _downPositionInBtn)
                {
                    mouseStayInBtn = true;
                }
            }

            // Example: with 5 energy and a bet multiple of 10, the last test fails and btnEnable
            // is false even though energy is above zero.
            btnEnable = Global.userData.Energy.ValueInt > 0 && (!Wheel.OnSuperWheel || Wheel.OnSuperWheel && Global.wheelData.superWheelData.remainSpinCount > 0) && !Wheel.playing && !(BetData.Multiple > Global.userData.Energy.ValueInt);

            if (Global.userData.Energy.ValueInt == 0 && !Wheel.playing)
            {
                #region 引导
                if (mouseStayInBtn)
                {
                    if (Global.userData.guide == 0 && !GuideMgr.Instance.IsGuideing )
                    {
                        if (GuideMgr.Instance.NeedGuideSendEnerty)
                        {
                            GuideMgr.Instance.ActiveGuide(GuideID.SendEnergy);
                        }
                        else if (UIIslandUpgrade.CanBuildNum > 0 && UIToIsland.GuideToIsland <= 1)
                        {
                            // The counter only advances while it is at most 1; the island panel
                            // opens on the press that raises it to 2.
                            UIToIsland.GuideToIsland++;

                            if (UIToIsland.GuideToIsland == 2)
                            {
                                UIToIsland.Show();
                            }
                        }
                        else
                        {
                            ShortCutManager.Show(ShopType.Energy, "play", string.Empty);
                        }
                    }
                #endregion

                    // This runs on every frame the button is held with zero energy, whether or not
                    // a guide branch above fired.
                    transform.root.GetComponent<Wheel>().EnergyNotEnough();
                }
            }
        }

		btnAnimator.SetBool("OnClick", mouseStayInBtn);
		btnAnimator.SetBool("BtnEnable", btnEnable);

        // 提示下注与能量不匹配信息
        if (Global.userData.Energy.ValueInt > 0)
        {
            if (BetData.Multiple > Global.userData.Energy.ValueInt)
            {
                EventCenter.Invoke("WheelBetMultipleReset", "Wheel.bet.tip.notEnoughSpin");
                return;
            }
        }
	    // Play runs on any frame in which the button is both enabled and held.
	    if (btnEnable)
	    {
	        if (mouseStayInBtn)
	        {
	            Play();
	        }
	    }
		// Idle hint: more than 5 seconds after the last particle start, the hold particle is
		// switched off and back on to restart it. It is skipped on low-quality devices, and the
		// timer is reset either way.
		if(btnEnable && !mouseStayInBtn && Time.time - _time > 5f && Global.camera.status == CameraStatus.Play)
		{
			holdParticle.gameObject.SetActive (false);
			if (Global.camera.status == CameraStatus.Play && DeviceQuality.level != DeviceQuality.Level.Low)
			{
            	holdParticle.gameObject.SetActive (true);
			}
			_time = Time.time;
		}
		
		// Any hold particle is switched off 1.2 seconds after the last reset of _time, whether
		// that reset came from the idle hint or from Play.
		if(Time.time - _time > 1.2f)
		{
			holdParticle.gameObject.SetActive (false);
		}
	}

    void TopToDownAudio()
    {
        AudioPlayer.Play("ButtonDown.mp3");
    }

    void TopToMidAudio()
    {
        AudioPlayer.Play("WheelButtonPressFail.mp3");
    }
    
    void DownToTopAudio()
    {
        AudioPlayer.Play("ButtonUp.mp3");
    }

    void Play()
    {
		if(Wheel.Instance == null) return;

        Wheel.Instance.PlayWheel();

        // Turning the particle off and then on again restarts its effect even if it is still
        // playing.
        playParticle.gameObject.SetActive(false);
        if (DeviceQuality.level != DeviceQuality.Level.Low)
        {
			playParticle.gameObject.SetActive(true);
        }
		_time = Time.time;

        if (GuideMgr.Instance.IsGuideing)
        {
            GuideMgr.Instance.InvokeEvent(GuideEvent.WheelPlaying, true);
        }
    }
}
