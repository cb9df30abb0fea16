/*
 * Animates a water shader from super wheel energy. From Awake until OnDestroy it listens for
 * "RefreshWheelPower". Each refresh tweens the fill and the wave height toward the energy
 * fraction, shows the full-energy effects and may play a full-energy sound. Each frame, Update
 * scrolls the wave and sets its width from the wheel's normalized speed, or pins the water at
 * minHeight with zero width while "superWheel" isn't open.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

public class WheelWaterWave : MonoBehaviour
{

    [SerializeField]
    [Range(0, 1)]
    private float percent;

    [SerializeField]
    private GameObject[] _superWheelBtnEffect;

    [SerializeField]
    private Animator _superWheelBtnAnimator;

    [SerializeField]
    private SpriteRenderer _waterRenderer;

    [SerializeField]
    private UnityEngine.UI.RawImage _waveImg;

    [SerializeField]
    private float minPopPos = -2.5f;

    [SerializeField]
    private float maxPopPos = -0.3f;

    [SerializeField]
    private float _playingSpeed = 1;

    [SerializeField]
    private float _idleSpeed = 0.01f;

    [SerializeField]
    private float _playingWidth = 0.06f;

    [SerializeField]
    private float _idleWidth = 1;

    [SerializeField]
    private float _speedPow = 1;

    private Material mat;

    [SerializeField]
    private bool _isTest = false;

    [SerializeField]
    private float minHeight = -0.57f;

    [SerializeField]
    private float maxHeight = 0.5f;

    public float _waterHeight;
    private Vector3 _move;
    private int _audioId = -1;
    private int _lastEnergy;

    private void Awake()
    {
        EventCenter.AddListener("RefreshWheelPower", OnRefresh);
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener("RefreshWheelPower", OnRefresh);
    }

    private void Start()
    {
        mat = GetComponent<UnityEngine.UI.RawImage>().material;
    }

    private void UpdateWaterHeight()
    {
        _waterRenderer.material.DOKill(false);
        var curPercent = (float) Global.wheelData.superWheelData.currentEnergy / Global.wheelData.superWheelData.maxEnergy;
        _waterRenderer.material.DOFloat(curPercent, "_Percent", 1);
        // Over one second, the height moves from its current value to the same fraction of the
        // range from minHeight to maxHeight; e.g. energy 30 of 60 gives 0.5 and, with the
        // defaults, a height of -0.035.
        DOTween.To(value => _waterHeight = value, _waterHeight, Mathf.Lerp(minHeight, maxHeight, curPercent), 1);
    }

    private void PlayPopSpine(object parms)
    {
    }


    private void Update()
    {
        if (MonoSingleton<FucUnlockMgr>.Instance != null && !MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("superWheel"))
        {
            _waterHeight = minHeight;
            // x % 1 wraps the scroll offset into (-1, 1) so it doesn't grow without bound, and y
            // carries the water height to the shader.
            _move.Set(_move.x % 1, _waterHeight, _move.z);
            mat.SetVector("_Move", _move);
            mat.SetFloat("_Width", 0);
            return;
        }
        ManageStopAudio();
        float normalizedSpeed = Wheel.Instance.wheelRotate.GetNormalizeSpeed();
        _move += Vector3.right * Time.deltaTime * Mathf.Lerp(_idleSpeed, _playingSpeed, Mathf.Pow(normalizedSpeed, _speedPow));
        _move.Set(_move.x % 1, _waterHeight, _move.z);
        mat.SetVector("_Move", _move);
        // Width is the inverse of the width setting times CountWidthRate, blended by speed; with
        // the defaults and a rate of 1, speed 0 gives 1 and speed 1 gives about 16.7.
        mat.SetFloat("_Width", Mathf.Lerp(1 / (_idleWidth * CountWidthRate()), 1 / (_playingWidth * CountWidthRate()), Mathf.Pow(normalizedSpeed, _speedPow)));
    }

    private void OnRefresh(object parms)
    {
        UpdateWaterHeight();
        ActiveFullEffect();
        PlayFullAudio();
    }

    /// <summary>
    ///     播放满能量提示
    /// </summary>
    private void PlayFullAudio()
    {
        // Plays only at full energy and only if the energy changed since the last refresh, so
        // repeated refreshes at full energy don't replay the sound.
        if (Global.wheelData.superWheelData.FullEnergy && _lastEnergy != Global.wheelData.superWheelData.currentEnergy)
        {
            AudioParms parms = new AudioParms("SuperWheel_FullEffect.mp3");
            _audioId = AudioPlayer.Instance.Play(parms, delegate(bool value)
            {
                // The finish callback clears the id, so ManageStopAudio no longer targets the
                // finished clip.
                _audioId = -1;
            });
        }
        _lastEnergy = Global.wheelData.superWheelData.currentEnergy;
    }

    /// <summary>
    ///     manage stop playing audio
    /// </summary>
    private void ManageStopAudio()
    {
        // && binds tighter than ||, so Stop is called when a clip is held outside camera Play, and
        // also whenever a popup is open or the super wheel is on.
        if (_audioId > 0 && Global.camera.status != CameraStatus.Play || Global.isPopup || Wheel.OnSuperWheel)
        {
            AudioPlayer.Instance.Stop(_audioId);
        }
    }

    private float CountWidthRate()
    {
        float halfEnergy = Global.wheelData.superWheelData.maxEnergy / 2;
        float rate = Mathf.Abs(Global.wheelData.superWheelData.currentEnergy - halfEnergy) / halfEnergy;
        // Gives 1 at half energy, falling to 0.7 at empty or full; e.g. max 100 and current 25
        // give a rate of 0.5 and a result of 0.85.
        return 1 - rate * 0.3f;
    }

    private void ActiveFullEffect()
    {
        for (int i = 0; i < _superWheelBtnEffect.Length; i++)
        {
            _superWheelBtnEffect[i].SetActive(Global.wheelData.superWheelData.FullEnergy);
        }
        _superWheelBtnAnimator.Play(0);
        // The button animator runs only at full energy.
        _superWheelBtnAnimator.enabled = Global.wheelData.superWheelData.FullEnergy;
    }
}
