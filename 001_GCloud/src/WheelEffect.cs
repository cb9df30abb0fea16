/*
 * Plays the wheel's prize animations, sounds and energy-bar effect, driven by EventCenter events
 * and by direct calls such as PlayEffect and ShieldRotateFinished. Prize is the central coroutine:
 * it reads a Hashtable keyed by "stype", shows the matching effect, waits, then schedules
 * HidePrize and sends "PrizeAniFinished" up the hierarchy. The static Wheel.playing flag is shared
 * state: Prize sets it, and later steps clear it at different points for each prize type. Shield
 * prizes finish through a separate chain: Prize shows the shield, then ShieldRotateFinished leads
 * to ShieldFly. When BetData.Multiple is above 1, the shield steps are handed to
 * Wheel.Instance.wheelBetEffect.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using System;
using System.Collections.Generic;
using XLua; 

/// <summary>
/// The XLua Hotfix attribute marks the class so its methods can be replaced by Lua patches at
/// runtime.
/// </summary>
[Hotfix]
public class WheelEffect : MonoBehaviour {

    public static float percent = 0;

    public GameObject MoneyAni;
    public Text levelText;
    public Text xText;
    public Text MoneyText;
    public CanvasGroup xImgCanvasGroup;
    public CanvasGroup starMoneyTextCanvasGroup;
    public Text Text_addEnergy;
    [HideInInspector]
    public Text Text_addEnergySuperWheel;
    public FadeImage border;
    public GameObject head;
    public Transform tiliEffectTrans;
    public GameObject cashkingHeadEffect;
    public GameObject Shield;
    public WheelDynamicTexts dynamicTexts;
    public GameObject energyEffectPrefab;

    private GameObject _mEnergyEffect;
    /// <summary>
    /// Created on first access from energyEffectPrefab and then cached. Unity's overloaded null
    /// check also treats a destroyed instance as null, so a fresh clone is made in that case.
    /// </summary>
    protected GameObject energyEffect
    {
        get
        {
            if (null == _mEnergyEffect)
            {
                _mEnergyEffect = Instantiate<GameObject>(energyEffectPrefab);
            }
            return _mEnergyEffect;
        }
    }
    public GameObject[] Coins;
    public GameObject shieldEffect;
    public Animator multipleAnimator;
    public GameObject xImgMultiple;
    public Text xImgMultipleText;
    public GameObject _starEffect;

    private static int mstatus;
    /// <summary>
    /// Every assignment reads Wheel.Instance.wheelRotate, so Wheel.Instance must exist before
    /// status is set. On the super wheel, an assigned 4 is stored as -1.
    /// </summary>
    public static int status
    {
        get
        {
            return mstatus;
        }

        set
        {
            mstatus = value;
            if (Wheel.Instance.wheelRotate.isSuperWheel && WheelEffect.mstatus == 4)
            {
                WheelEffect.mstatus = -1;   //set to default	
            }
        }
    }

    void Awake()
    {
        border.visible = true;
    }

    /// <summary>
    /// Each listener added here is removed in OnDisable, so a disabled object receives no events.
    /// Any new subscription must be mirrored there.
    /// </summary>
    protected virtual void OnEnable()
    {
        EventCenter.AddListener("StealSeparateHead", OnSeparateHead);
        EventCenter.AddListener("StealStatus", OnStealStatus);
        EventCenter.AddListener("WheelShieldToSpin", ShieldToSpin);
        EventCenter.AddListener("ShieldMountEffect", ShieldMount);
        EventCenter.AddListener("AddEnergyEffect", AddEnergyEffect);
        EventCenter.AddListener("TiliEffect", TiliEffect);
    }

    protected virtual void OnDisable()
    {
        EventCenter.RemoveListener("StealSeparateHead", OnSeparateHead);
        EventCenter.RemoveListener("StealStatus", OnStealStatus);
        EventCenter.RemoveListener("WheelShieldToSpin", ShieldToSpin);
        EventCenter.RemoveListener("ShieldMountEffect", ShieldMount);
        EventCenter.RemoveListener("AddEnergyEffect", AddEnergyEffect);
        EventCenter.RemoveListener("TiliEffect", TiliEffect);
    }

    /// <summary>
    /// True only while the camera is in Play, guide is not 2 and no popup is open.
    /// </summary>
    public bool ShowCashkingHeadEffect
    {
        get
        {
            return Global.camera.status == CameraStatus.Play && Global.userData.guide != 2 && !Global.isPopup;
        }
    }

    /// <summary>
    /// Polled every frame, so the head effect follows the condition without any event.
    /// </summary>
    void Update()
    {
        cashkingHeadEffect.SetActive(ShowCashkingHeadEffect);
    }

    /// <summary>
    /// Does nothing while the wheel items are still null.
    /// </summary>
    public void SetValueText()
    {
        if (Global.wheelData.items == null)
            return;
        dynamicTexts.Init(Global.wheelData.items);
    }

    /// <summary>
    /// Expects a Hashtable; any other payload throws on the cast. It runs the same Prize coroutine
    /// as PlayEffect.
    /// </summary>
    protected void AddEnergyEffect(object obj)
    {
        Hashtable ht = (Hashtable)obj;
        StartCoroutine(Prize(ht));
    }

    protected void TiliEffect(object o)
    {
        StartCoroutine(PopAni(o));
    }

    /// <summary>
    /// Slides tiliEffectTrans over 50 frames from the "start" value to the "energy" value, then
    /// hides it 1.2 s later. Both keys must hold boxed ints because of the casts; energy defaults
    /// to the user's current energy and start defaults to 0.
    /// </summary>
    IEnumerator PopAni(object o)
    {
        Hashtable ht = (Hashtable)o;
        int energy = Global.userData.Energy.ValueInt;
        float start = 0;
        if (ht.ContainsKey("start"))
        {
            start = (int)ht["start"];
        }
        if (ht.ContainsKey("energy"))
        {
            energy = (int)ht["energy"];
        }
        float i1 = -0.166f;
        float i2 = 0.186f;
        float i3 = -0.365f;
        float i4 = -0.4f;
        // Half of maxEnergy is the point where the path switches from its first segment to its
        // second.
        float val = Global.wheelData.maxEnergy / 2;
        float p = 0;
        Vector3 tmpPos = new Vector3(0, 0, -0.2f);
        // A fixed step per frame. For example, start 0 and energy 100 give p = 2, so the loop
        // lands exactly on 100 after 50 frames.
        p = (energy - start) / 50;
        tiliEffectTrans.gameObject.SetActive(true);
        for (int i = 0; i < 50; i++)
        {
            start += p;
            // Below half, the fraction start/val drives x and y along the first segment; above
            // half, (start-val)/val drives the second. With maxEnergy 100 (val 50) and start 75,
            // the second-segment fraction is 0.5.
            if (start <= (Global.wheelData.maxEnergy / 2))
            {
                tmpPos.x = EasingCurves.linear(i1, 0, start / val);
                tmpPos.y = EasingCurves.linear(i3, i4, start / val);
            }
            else
            {
                tmpPos.x = EasingCurves.linear(0, i2, (start - val) / val);
                tmpPos.y = EasingCurves.linear(i4, i3, (start - val) / val);
            }
            tmpPos.z = -0.2f;
            tiliEffectTrans.localPosition = tmpPos;
            yield return null;
        }
        tmpPos.x = EasingCurves.linear(0, i2, (Mathf.RoundToInt(start) - val) / val);
        tmpPos.y = EasingCurves.linear(i4, i3, (Mathf.RoundToInt(start) - val) / val);
        yield return new WaitForSeconds(1.2f);
        tiliEffectTrans.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fades the border and passes the head object to "StealCopyHead" listeners.
    /// </summary>
    void OnSeparateHead(object args)
    {
        border.FadeOut();
        EventCenter.Invoke("StealCopyHead", head);
    }

    void OnStealStatus(object args)
    {
        // The event argument is a boxed int that is converted to StealStatus. Prepare fades the
        // border in and starts the head effect; Ready only makes the border visible.
        StealStatus status = (StealStatus)(int)args;
        if (status == StealStatus.Prepare)
        {
            border.FadeIn();
            StartCoroutine(HeadEffect());
        }
        if (status == StealStatus.Ready)
        {
            border.visible = true;
        }
    }

    protected void ShieldToSpin(object o)
    {
        if (BetData.Multiple > 1)
            StartCoroutine(Wheel.Instance.wheelBetEffect.shieldAni(o));
        else
            StartCoroutine(shieldAni(o));
    }

    protected int shieldAudioId;
    /// <summary>
    /// Sends PrizeAniFinished with no argument, then waits 1 s. Only when "source" is "Wheel" does
    /// it add the current energy and show a "+1" energy text.
    /// </summary>
    public virtual IEnumerator shieldAni(object o)
    {
        Hashtable ht = (Hashtable)o;
        SendMessageUpwards("PrizeAniFinished");
        yield return new WaitForSeconds(1f);
        if (ht.ContainsKey("source") && (string)ht["source"] == "Wheel")
        {
            EventCenter.Invoke("AddEnergy", Utils.Hash(new object[] { "energy", Global.userData.Energy.ValueInt }));
            yield return new WaitForSeconds(0.2f);
            // Stops any earlier text animation started from here, so only one runs through the
            // coroutine field.
            if (coroutine != null)
                StopCoroutine(coroutine);
            coroutine = StartCoroutine(EnergyTextAni(1));
        }
    }

    /// <summary>
    /// Sends the "shield" completion that Prize deliberately skips for shield prizes.
    /// </summary>
    protected void ShieldMount(object o)
    {
        SendMessageUpwards("PrizeAniFinished", "shield");
    }

    public virtual void ShieldRotateFinished()
    {
        if (BetData.Multiple > 1)
            StartCoroutine(Wheel.Instance.wheelBetEffect.ShieldFly());
        else
            StartCoroutine(ShieldFly());
    }

    /// <summary>
    /// During the guide, the shield sound (its id is saved by Prize) pauses for the guide's pause
    /// time. The shield's world position is then broadcast, playing is cleared, and the shield is
    /// hidden only after one more frame.
    /// </summary>
    internal virtual IEnumerator ShieldFly()
    {
        GameObject shieldObj = Shield.gameObject;
        if (Global.userData.guide > 0)
        {
            AudioPlayer.Instance.Pause(shieldAudioId);
            yield return new WaitForSeconds(GuideMgr.Instance.wheelAnimationPauseTime);
            AudioPlayer.Instance.UnPause(shieldAudioId);
            yield return 0;
        }
        Hashtable ht = new Hashtable();
        ht["position"] = shieldObj.transform.position;
        EventCenter.Invoke("ShieldFly", ht);
        Wheel.playing = false;
        yield return null;
        shieldObj.SetActive(false);
    }

    IEnumerator HeadEffect()
    {
        // FindChild returns null for a missing child, and .gameObject then throws. The effect
        // appears after 0.55 s and stays for 4 s.
        GameObject cashkingEffect = transform.FindChild("CashkingHeadEffect").gameObject;
        yield return new WaitForSeconds(0.55f);
        cashkingEffect.SetActive(true);
        yield return new WaitForSeconds(4);
        cashkingEffect.gameObject.SetActive(false);
    }

    public virtual void PlayEffect(Hashtable ht)
    {
        StartCoroutine(Prize(ht));
    }

    IEnumerator Prize(Hashtable ht)
    {
        // "stype" is required. "typeId" defaults to 0, and "value" is read only when it is a boxed
        // int or long; any other type leaves it 0.
        string stype = (string)ht["stype"];
        int typeId = !ht.ContainsKey("typeId") ? 0 : (int)ht["typeId"];
        long value = 0;

        if (ht.ContainsKey("value"))
        {
            if (ht["value"].GetType() == typeof(int))
            {
                value = Convert.ToInt64((int)ht["value"]);
            }
            else if (ht["value"].GetType() == typeof(long))
            {
                value = (long)ht["value"];
            }
        }

        GameObject obj = null;
        float delay = 1;
        bool hasWin = false;
        Animation anim = null;

        // Cleared after the wait below for most types. Shield and tili are exceptions: ShieldFly
        // clears it for shield, and HidePrize clears it for tili.
        Wheel.playing = true;

        switch (stype)
        {
            case "starMutiple":
                {
                    obj = Coins[2];
                    obj.SetActive(false);
                    // Runs the whole star sequence before continuing; delay 0 then skips the extra
                    // wait.
                    yield return StarMoneyEffect(value, obj);
                    delay = 0;
                }
                break;
            case "money":
                {
                    string clipName = string.Empty;
                    // typeId selects the coin effect and clip. For example, 8 uses Coins[1] with
                    // "WheelGoldMed.mp3", and 10 uses Coins[2]. Coins must therefore hold at least
                    // three entries.
                    switch (typeId)
                    {
                        case 1:
                            clipName = "WheelGoldSmall.mp3";
                            obj = Coins[0];
                            break;
                        case 5:
                            clipName = "WheelGoldNormal.mp3";
                            obj = Coins[0];
                            break;
                        case 8:
                            clipName = "WheelGoldMed.mp3";
                            obj = Coins[1];
                            break;
                        case 6:
                            clipName = "WheelGoldGood.mp3";
                            obj = Coins[1];
                            break;
                        case 10:
                            clipName = "WheelGoldGreat.mp3";
                            obj = Coins[2];
                            break;
                        case 3:
                            clipName = "WheelGoldLarge.mp3";
                            obj = Coins[1];
                            break;
                    }
                    // Hiding the coins for one frame and then showing them takes the object
                    // through disable and enable, so its effects restart.
                    obj.SetActive(false);
                    yield return 0;
                    delay = 0;

                    obj.SetActive(true);
                    AudioPlayer.Play(clipName);
                    delay = 0;
                    // The money display is refreshed at the moment the coins appear.
                    Global.userData.Money.ResumeValue();
                    break;
                }
            case "fire":
            {
                // Fire only waits 3 s; it has no object to hide, so no HidePrize runs for it.
                delay = 3;
                AttackController.Instance.MoveToAttack();
                break;
            }
            case "steal":
            {
                obj = transform.FindChild("Steal").gameObject;
                obj.SetActive(true);
                delay = 4.167f;
                AudioPlayer.Play("WheelWinSteal.mp3");
                // "islandDatas" must hold an IslandData array.
                EventCenter.Invoke("Steal", (IslandData[])ht["islandDatas"]);
                break;
            }
            case "tili":
            {
                obj = this.energyEffect;
                this.Text_addEnergy.gameObject.SetActive(false);
				// The text is prepared but hidden here; EnergyTextAni shows it later through
				// HidePrize.
				this.Text_addEnergy.text = ht.ContainsKey("tmpEnergy") ? "#+" + (int)ht["tmpEnergy"] : string.Empty;
                delay = 29/10f;
                obj.SetActive(true);
                AudioPlayer.Play("WheelWinSpins.mp3");
                break;
            }
            case "shield":
            {
                delay = 0.1f;
                break;
            }
        }

        if (delay > 0)
            yield return new WaitForSeconds(delay);

        if (stype != "shield" && stype != "tili")
            Wheel.playing = false;

        // Carries the type and shown object to HidePrize; each case below adds its own delay or
        // energy.
        Hashtable param = Utils.Hash(new object[] { "stype", stype, "obj", obj });

        switch (stype)
        {
            case "money":
                {
                    param.Add("delay", 2.5f);
                    StartCoroutine(HidePrize(param));
                    break;
                }
            case "starMutiple":
                {
                    param.Add("delay", 1.5f);
                    StartCoroutine(HidePrize(param));
                    break;
                }
            case "fire":
                break;
            case "steal":
                {
                    if (anim != null)
                        anim.Stop();
                    StartCoroutine(HidePrize(param));
                    yield return new WaitForSeconds(2f);
                    break;
                }
            case "tili":
                {
                    if (hasWin)
                        param.Add("NewIsland", true);
                    else
                        param.Add("energy", (int)ht["energy"]);
                    param.Add("delay", 1f);
                    StartCoroutine(HidePrize(param));
                    yield return new WaitForSeconds(1f);
                    yield return null;
                    break;
                }
            case "shield":
                {
                    // The shield stays visible until ShieldFly hides it. The audio id is stored so
                    // ShieldFly can pause that sound.
                    shieldEffect.SetActive(true);
                    obj = Shield.gameObject;
                    obj.SetActive(true);
                    shieldAudioId = AudioPlayer.Play("WheelWinShield.mp3");
                    break;
                }
        }

        // Shield completion is reported later by ShieldMount instead.
        if (stype != "shield")
        {
            SendMessageUpwards("PrizeAniFinished", stype);
        }
    }

    /// <summary>
    /// Waits delay seconds and then frame-1 more frames, because the loop starts at 1. For example,
    /// frame 3 waits two frames, and frame 0 or 1 waits none.
    /// </summary>
    IEnumerator AniDelay(GameObject obj, bool Active, float delay = 0, float frame = 0)
    {
        yield return new WaitForSeconds(delay);
        for (int i = 1; i < frame; i++)
        {
            yield return null;
        }
        obj.SetActive(Active);
    }

    /// <summary>
    /// Missing keys default to zero delay, an empty type and a null object. An empty type matches
    /// no case and does nothing.
    /// </summary>
    IEnumerator HidePrize(Hashtable ht)
    {
        float delay = !ht.ContainsKey("delay") ? 0 : (float)ht["delay"];
        string stype = !ht.ContainsKey("stype") ? string.Empty : (string)ht["stype"];
        GameObject obj = !ht.ContainsKey("obj") ? null : (GameObject)ht["obj"];

        yield return new WaitForSeconds(delay);

        switch (stype)
        {
            case "money":
            case "starMutiple":
                {
                    obj.SetActive(false);
                    break;
                }
            case "tili":
                {

                    // Adds the energy without the usual effect, clears playing, then plays the
                    // text that Prize set. count 0 keeps that text unchanged.
                    if (!ht.ContainsKey("NewIsland"))
                    {
                        EventCenter.Invoke("AddEnergy", Utils.Hash(new object[] { "energy", (int)ht["energy"], "noeffect", 1 }));
                        Wheel.playing = false;
                        yield return EnergyTextAni(0);
                    }
                    else
                    {
                        yield return new WaitForSeconds(2);
                    }
                    obj.SetActive(false);
                    break;
                }
            case "steal":
                {
                    obj.SetActive(false);
                    break;
                }
            case "fire":
                break;
        }
    }

    /// <summary>
    /// A nonzero count replaces the text with "#+count". Toggling the object off and then on
    /// restarts its animation, and it hides again after 2 s. On the super wheel, nothing shows if
    /// the super-wheel text is unassigned.
    /// </summary>
    public virtual IEnumerator EnergyTextAni(int count = 0)
    {
        if (count != 0)
        {
            Text_addEnergy.text = "#+" + count.ToString();
        }

        if (Wheel.OnSuperWheel)
        {
            if (Text_addEnergySuperWheel != null)
            {
                Text_addEnergySuperWheel.text = Text_addEnergy.text;
                Text_addEnergySuperWheel.gameObject.SetActive(false);
                Text_addEnergySuperWheel.gameObject.SetActive(true);
                yield return new WaitForSeconds(2f);
                Text_addEnergySuperWheel.gameObject.SetActive(false);
            }
        }
        else
        {
            Text_addEnergy.gameObject.SetActive(false);
            Text_addEnergy.gameObject.SetActive(true);
            yield return new WaitForSeconds(2f);
            Text_addEnergy.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// The XLua DoNotGen attribute leaves this member out of generated bindings. It holds the last
    /// text animation started by shieldAni.
    /// </summary>
    [DoNotGen]
    internal Coroutine coroutine;
    /// <summary>
    /// Runs the star sequence with a multiple of 900 on Coins[2].
    /// </summary>
    public void TestStarMoneyEffect()
    {
        GameObject obj = Coins[2];
        obj.SetActive(false);
        StartCoroutine(StarMoneyEffect(900, obj));
    }

    IEnumerator StarMoneyEffect(long starMultiple, GameObject moneyEffect)
    {
        var xTextParent = xText.transform.parent as RectTransform;
        xTextParent.gameObject.SetActive(false);
        MoneyAni.SetActive(true);
        _starEffect.SetActive(true);
        AudioPlayer.Play("WheelStarShow.mp3");
        long lastStars = 0;
        long curStars = Global.userData.stars;
        levelText.gameObject.SetActive(true);
        // Counts from 0 up to the user's stars over 1.2 s worth of frames. At 60 fps that is 72
        // frames, and at frame 36 with 1000 stars the label reads 500. With Unity's default
        // targetFrameRate of -1, frame is -1 and the loop is skipped.
        int frame = Mathf.RoundToInt(Application.targetFrameRate * 1.2f);
        levelText.text = "0";
        levelText.GetComponent<Animator>().enabled = true;
        AudioPlayer.Play("WheelStarEffect.mp3");
        for (int i = 0; i < frame; i++)
        {
            int tmpLevel = (int)Mathf.Round(Mathf.Lerp(lastStars, curStars, (float)i / (float)frame));
            levelText.text = tmpLevel.ToString();
            yield return 0;
        }
        // Sets the exact total, since the loop stops one step short of it.
        levelText.text = curStars.ToString();
        levelText.GetComponent<Animator>().enabled = false;
        levelText.transform.localScale = Vector3.one;

        yield return new WaitForSeconds(0.18f);

        levelText.gameObject.SetActive(false);

        xText.text = "*" + starMultiple.ToString();
        Vector3 tmpPos = xTextParent.localPosition;
        // The multiplier label starts at z -2.75 and tweens back to its saved position over 0.1 s.
        xTextParent.localPosition = new Vector3(tmpPos.x, tmpPos.y, -2.75f);
        xImgCanvasGroup.alpha = 1;
        xTextParent.gameObject.SetActive(true);
        AudioPlayer.Play("WheelStarx100.mp3");
        xTextParent.DOLocalMove(tmpPos, 0.1f).SetEase(Ease.InCubic);
        yield return new WaitForSeconds(0.9f);
        xImgCanvasGroup.DOFade(0, 0.2f);
        yield return new WaitForSeconds(0.1f);
        Vector3 originScale = MoneyText.rectTransform.localScale;
        starMoneyTextCanvasGroup.alpha = 1;
        // The shown amount is stars times the multiple. For example, 1000 stars at 900 gives
        // 900000 before formatting.
        MoneyText.text = Utils.FormatNum(Global.userData.stars * starMultiple);
        MoneyText.gameObject.SetActive(true);
        AudioPlayer.Play("WheelStarCoin.mp3");
        var tween = MoneyText.rectTransform.DOScale(1.3f * originScale, 0.5f).SetEase(Ease.OutCubic);
        moneyEffect.SetActive(true);
        AudioPlayer.Play("WheelGoldExcellent.mp3");
        Global.userData.Money.ResumeValue();
        yield return tween.WaitForCompletion();
        var tween2 = starMoneyTextCanvasGroup.DOFade(0, 0.3f);
        yield return tween2.WaitForCompletion();
        MoneyText.gameObject.SetActive(false);
        xTextParent.gameObject.SetActive(false);
        // Restores position and scale so the next run starts from the same layout. Wheel.playing
        // is left to the calling Prize.
        xTextParent.localPosition = tmpPos;
        MoneyText.rectTransform.localScale = originScale;
        _starEffect.SetActive(false);
        MoneyAni.SetActive(false);
    }

    /// <summary>
    /// Follows the same layout as the star sequence. The multiplier shown is multiple times
    /// BetData.Multiple: multiple 2 with a bet multiple of 3 shows "*6", and the amount shown is
    /// minGold × 6.
    /// </summary>
    public IEnumerator MinGoldPrize(int multiple, long minGold)
    {
        var xTextParent = xText.transform.parent as RectTransform;
        xImgMultipleText.text = "*" + (multiple * BetData.Multiple);
        xTextParent.gameObject.SetActive(false);
        MoneyAni.SetActive(true);
        xText.text = minGold.ToString();
        Vector3 tmpPos = xTextParent.localPosition;
        xTextParent.localPosition = new Vector3(tmpPos.x, tmpPos.y, -2.75f);
        xImgCanvasGroup.alpha = 1;
        xTextParent.gameObject.SetActive(true);
        AudioPlayer.Play("WheelStarx100.mp3");
        xTextParent.DOLocalMove(tmpPos, 0.1f).SetEase(Ease.InCubic);
        yield return new WaitForSeconds(0.63f);
        // The multiplier animator starts 0.63 s after the label appears and is switched off again
        // at the end.
        multipleAnimator.enabled = true;
        AudioPlayer.Play("Wheel_bet_star.mp3");
        yield return new WaitForSeconds(0.97f);
        xImgCanvasGroup.DOFade(0, 0.2f);
        yield return new WaitForSeconds(0.1f);
        Vector3 originScale = MoneyText.rectTransform.localScale;
        starMoneyTextCanvasGroup.alpha = 1;
        MoneyText.text = Utils.FormatNum(minGold * multiple * BetData.Multiple);
        MoneyText.gameObject.SetActive(true);
        AudioPlayer.Play("WheelStarCoin.mp3");
        var tween = MoneyText.rectTransform.DOScale(1.3f * originScale, 0.5f).SetEase(Ease.OutCubic);
        Coins[2].SetActive(true);
        AudioPlayer.Play("WheelGoldExcellent.mp3");
        Global.userData.Money.ResumeValue();
        yield return tween.WaitForCompletion();
        var tween2 = starMoneyTextCanvasGroup.DOFade(0, 0.3f);
        yield return tween2.WaitForCompletion();
        MoneyText.gameObject.SetActive(false);
        xTextParent.gameObject.SetActive(false);
        xTextParent.localPosition = tmpPos;
        MoneyText.rectTransform.localScale = originScale;
        MoneyAni.SetActive(false);
        multipleAnimator.enabled = false;
        xImgMultiple.SetActive(false);
        // Unlike the star sequence, this coroutine hides Coins[2] itself and clears playing 0.5 s
        // after the text fades.
        yield return new WaitForSeconds(0.5f);
        Coins[2].SetActive(false);
        Wheel.playing = false;
    }
}
