/*
 * Works out how much of each player resource was gained, applies it to the shared Global.userData
 * counters and plays a gain animation for each one in a fixed order. Update turns server totals
 * into differences from the local values, Add reads reward amounts directly, and AddDiamond and
 * AddVipDays grant a single resource. Each factory starts AddInteral as a coroutine and returns
 * the instance, so callers can chain Type, Settings or PlayRewardsBox onto it. The chained values
 * are read only after the end-of-frame wait in AddInteral, so calls made in the same frame take
 * effect. Global.maskActive stays true while effects play, and WaitForCompletion lets a caller
 * wait for the completed flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UserProperty
{
    /// <summary>
    /// Amounts gained per resource. Zero or negative values are skipped by ModifyProperty,
    /// GetRewardsBoxData and AddInteral.
    /// </summary>
    public long money = 0;
    public int energy = 0;
    public int wanted = 0;
    public int heart = 0;
    public int fish = 0;
    /// <summary>
    /// VIP time in seconds, at 86400 per day; AddInteral rounds it back to whole days.
    /// </summary>
    public long vip = 0;
    public int speaker = 0;
    public int summon = 0;
    public int shell = 0;
    public int diamond = 0;
    /// <summary>
    /// Piece counts keyed by zero-based index; only Update fills it.
    /// </summary>
    public Dictionary<int, int> pieceDic = new Dictionary<int, int>();
    /// <summary>
    /// Only UserPropertyType.Pay changes anything: it makes the in-play AddEnergy event use effect
    /// 2 instead of 1.
    /// </summary>
    UserPropertyType type;
    bool playEffect = true;
    /// <summary>
    /// Set when AddInteral finishes or exits early; WaitForCompletion polls it.
    /// </summary>
    bool completed;

    bool playTreasure = false;
	string treasureText = string.Empty;
	string m_BoxName = "box3";

	/// <summary>
	/// Seconds to wait after the box or initialisation and before the per-resource effects; zero
	/// skips the wait.
	/// </summary>
	float delay = 0;

    /// <summary>
    /// The JSON holds new totals, so each gain is the total minus the local value. For example,
    /// money 1500 against a local 1200 gives 300. A negative difference is kept but then ignored
    /// everywhere.
    /// </summary>
    public static UserProperty Update(LitJson.JsonData json)
    {
        var up = new UserProperty();
        up.money = JsonUtils.GetLong(json, "money", 0) - Global.userData.Money.Value;
        up.energy = JsonUtils.GetInt(json, "tili", 0) - Global.wheelData.energy;
        up.wanted = JsonUtils.GetInt(json, "tongjiling", 0) - Global.userData.Wanted.ValueInt;
        up.heart = JsonUtils.GetInt(json, "heart", 0) - Global.userData.Heart.ValueInt;
        up.fish = JsonUtils.GetInt(json, "fish", 0) - Global.userData.Fish.ValueInt;
        up.vip = JsonUtils.GetLong(json, "vip", 0) - Global.userData.Vip.LeftSecond;
        // A VIP difference of 10 seconds or less, such as 8, counts as no change.
        if (up.vip <= 10)
        {
            up.vip = 0;
        }
        up.speaker = JsonUtils.GetInt(json, "speaker", 0) - Global.userData.Speaker.ValueInt;
        up.summon = JsonUtils.GetInt(json, "summon", 0) - Global.userData.Summon.ValueInt;
        up.shell = JsonUtils.GetInt(json, "dungeongun", 0) - Global.userData.Shell.ValueInt;
        up.diamond = JsonUtils.GetInt(json, "diamond", 0) - Global.userData.Diamond.ValueInt;

        var pieceJson = JsonUtils.GetJson(json, "piece");
        if (pieceJson != null)
        {
            // Reads piece keys "1" to "9" and stores them one lower, so "3": 2 becomes pieceDic[2]
            // = 2; missing or zero entries are left out.
            for (int i = 0; i <9; ++i)
            {
                var temp = JsonUtils.GetInt(pieceJson, (i + 1).ToString(), 0);
                if (temp > 0)
                {
                    up.pieceDic.Add(i, temp);
                }
            }
        }

        CoroutineProxy.Start(up.AddInteral());
        return up;
    }

    /// <summary>
    /// Here the JSON values are amounts to grant, not totals. Diamond and piece are not read.
    /// </summary>
    public static UserProperty Add(LitJson.JsonData json)
    {
        var up = new UserProperty();
        up.money = JsonUtils.GetLong(json, "money", 0);
        up.energy = JsonUtils.GetInt(json, "tili", 0);
        up.wanted = JsonUtils.GetInt(json, "tongjiling", 0);
        up.heart = JsonUtils.GetInt(json, "heart", 0);
        up.fish = JsonUtils.GetInt(json, "fish", 0);
        // VIP arrives in days; 2 days become 172800 seconds.
        up.vip = JsonUtils.GetInt(json, "vip", 0) * 86400;
        // For a player who is already VIP, the seconds since game start are subtracted. With 1 day
        // and 3600 seconds elapsed, that gives 86400 - 3600 = 82800.
        if (up.vip > 0 && Global.userData.Vip.Status != VIPStatus.notVIP)
        {
            up.vip -= (NewDays.LocalTimeStamp - NewDays.GameStartLocalTimeStamp);
        }

        if (up.vip <= 10)
        {
            up.vip = 0;
        }
        up.speaker = JsonUtils.GetInt(json, "speaker", 0);
        up.summon = JsonUtils.GetInt(json, "summon", 0);
        up.shell = JsonUtils.GetInt(json, "dungeongun", 0);

        CoroutineProxy.Start(up.AddInteral());
        return up;
    }

    public static UserProperty AddDiamond(int diamond)
    {
        var up = new UserProperty();
        up.diamond = diamond;
        CoroutineProxy.Start(up.AddInteral());
        return up;
    }

    public static UserProperty AddVipDays(int vipDays)
    {
        var up = new UserProperty();
        up.vip = vipDays * 86400;
        CoroutineProxy.Start(up.AddInteral());
        return up;
    }

    /// <summary>
    /// Builder-style setters return this so they can be chained onto a factory call.
    /// </summary>
    public UserProperty Type(UserPropertyType type)
    {
        this.type = type;
        return this;
    }

    public UserProperty Settings(bool playEffect)
    {
        this.playEffect = playEffect;
        return this;
    }

    public UserProperty Settings(bool playEffect, float delay)
    {
        this.playEffect = playEffect;
        this.delay = delay;
        return this;
    }

	/// <summary>
	/// Shows a reward box before the other effects; AddInteral then turns playEffect off, so no
	/// per-resource animation follows.
	/// </summary>
	public UserProperty PlayRewardsBox(string titleText = "", string boxName = "box3")
	{
        treasureText = titleText;
        playTreasure = true;
		m_BoxName = boxName;
		return this;
    }

	/// <summary>
	/// Adds each positive gain to the realValue of its counter. Energy and VIP are not handled
	/// here: AddInteral sends energy through the AddEnergy event and gives VIP through Vip.AddDay.
	/// AddInteral calls ResumeValue on each counter later, after its effect.
	/// </summary>
	void ModifyProperty()
	{
        if (wanted > 0)
        {
            Global.userData.Wanted.realValue += wanted;
        }

        if (money > 0)
        {
            Global.userData.Money.realValue += money;
        }

        if( heart > 0 )
        {
            Global.userData.Heart.realValue += heart;
        }

        if( fish > 0 )
        {
            Global.userData.Fish.realValue += fish;
        }

        if( speaker > 0 )
        {
            Global.userData.Speaker.realValue += speaker;
        }

        if( summon > 0 )
        {
            Global.userData.Summon.realValue += summon;
        }

        if( shell > 0 )
        {
            Global.userData.Shell.realValue += shell;
        }

        if( diamond > 0 )
        {
            Global.userData.Diamond.realValue += diamond;
        }
    }

    IEnumerator _playRewardsBox()
    {
        yield return GainEffectModel.ShowRewardsBox(GetRewardsBoxData(), treasureText, m_BoxName);
    }

    /// <summary>
    /// Uses the same keys that Update and Add read, and includes only positive gains. Pieces go
    /// into a nested table keyed by their zero-based int index.
    /// </summary>
    Hashtable GetRewardsBoxData()
    {
        var hashtable = new Hashtable();

        if (money > 0)
        {
            hashtable["money"] = money;
        }

        if (energy > 0)
        {
            hashtable["tili"] = energy;
        }

        if (wanted > 0)
        {
            hashtable["tongjiling"] = wanted;
        }

        if (heart > 0)
        {
            hashtable["heart"] = heart;
        }

        if (fish > 0)
        {
            hashtable["fish"] = fish;
        }

        if (vip > 0)
        {
            hashtable["vip"] = vip;
        }

        if (speaker > 0)
        {
            hashtable["speaker"] = speaker;
        }

        if (summon > 0)
        {
            hashtable["summon"] = summon;
        }

        if (shell > 0)
        {
            hashtable["dungeongun"] = shell;
        }

        if (diamond > 0)
        {
            hashtable["diamond"] = diamond;
        }

        if (pieceDic.Count > 0)
        {
            var pieceHash = new Hashtable();
            foreach (var pair in pieceDic)
            {
                pieceHash[pair.Key] = pair.Value;
            }
            hashtable["piece"] = pieceHash;
        }

        return hashtable;
    }
		
    /// <summary>
    /// Runs in this order: apply counters, wait a frame, return early if nothing is positive, then
    /// show the box or initialise the effect model, wait the delay, and handle money, VIP, energy,
    /// heart, fish, speaker, wanted, summon, shell and diamond.
    /// </summary>
    public IEnumerator AddInteral()
    {
        ModifyProperty();
        // ModifyProperty runs before this wait, so the counters change at once even though the
        // animations come later.
        yield return new WaitForEndOfFrame();

        // Nothing positive to show, so the method completes without touching Global.maskActive.
        if (money <= 0 &&
            energy <= 0 &&
            wanted <= 0 &&
            heart <= 0 &&
            fish <= 0 &&
            vip <= 0 &&
            speaker <= 0 &&
            summon <= 0 &&
            shell <= 0 && 
            diamond <= 0 &&
            pieceDic.Count <= 0)
        {
            completed = true;
            yield break;
        }
        Global.maskActive = true;

        if (playTreasure)
        {
            yield return _playRewardsBox();
            yield return WaitForOtherAnimation();
            playEffect = false;
        }
        else
        {
            yield return GainEffectModel.Instance.Initialize();
        }

		if (delay > 0)
		{
			yield return new WaitForSeconds(delay);
		}

        if (money > 0)
        {
            if (playEffect)
            {
                // Convert.ToInt32 throws OverflowException when money is above int.MaxValue.
                yield return PlayMoney(Convert.ToInt32(money));
            }
            Global.userData.Money.ResumeValue();
        }

        if (vip > 0)
        {
            // Status and LeftDays are read before AddDay, so the branch below depends on whether
            // the player was VIP before this grant.
            bool isVip = Global.userData.Vip.Status == VIPStatus.vip;
            var userVip = Global.userData.Vip.LeftDays;
            // Seconds are rounded to whole days, so 82800 / 86400 = 0.958 gives 1 day.
            Global.userData.Vip.AddDay(Mathf.RoundToInt(vip / 86400f));
            userVip = Global.userData.Vip.LeftDays - userVip;

            if (playEffect)
            {
                // A player who is not yet VIP is shown 10 energy with the effect. If the reward
                // had no energy, energy is set to 10 so the energy step below grants it.
                if (!isVip)
                {
                    var playVipData = new Hashtable();
                    playVipData["energyNum"] = 10;
                    playVipData["isVipLoginReward"] = false;
                    yield return PlayVIP(Mathf.RoundToInt(vip / 86400f), playVipData);
                    if (energy <= 0)
                    {
                        energy = 10;
                    }
                }
                else
                {
                    var playVipData = new Hashtable();
                    playVipData["energyNum"] = 0;
                    playVipData["isVipLoginReward"] = false;
                    yield return PlayVIP(Mathf.RoundToInt(vip / 86400f), playVipData);
                }
            }
            else
            {
                // Without the effect, a new VIP still gets the 10 energy.
                if (!isVip)
                {
                    if (energy <= 0)
                    {
                        energy = 10;
                    }
                }
            }
        }
  
        {
            if (energy > 0)
            {
                if (playEffect)
                {
                    // During play, when not busy, the energy gain goes through an AddEnergy event
                    // with an effect code, followed by a fixed 4-second wait instead of the
                    // gain-effect animation.
                    if (Global.camera.status == CameraStatus.Play && !Global.busy)
                    {
                        EventCenter.Invoke("AddEnergy", Utils.Hash(new object[] {
                            "energy", Global.wheelData.energy + this.energy,
                            "effect", type == UserPropertyType.Pay ? 2 : 1
                        }));
                        yield return new WaitForSeconds(4);
                    }
                    else
                    {
                        yield return PlayEnergy(energy);
                    }
                }
                // Always sent for a positive gain, with or without an effect. It passes the wheel
                // energy plus the gain and has no effect key.
                EventCenter.Invoke("AddEnergy", Utils.Hash(new object[] {
                    "energy", Global.wheelData.energy + this.energy
                }));
            }

            if (heart > 0)
            {
                if (playEffect)
                {
                    yield return PlayHeart(heart);
                }
                Global.userData.Heart.ResumeValue();
            }

            if (fish > 0)
            {
                if (playEffect)
                {
                    yield return PlayFish(fish);
                }
                Global.userData.Fish.ResumeValue();
            }

            if (speaker > 0)
            {
                if (playEffect)
                {
                    yield return PlaySpeaker(speaker);
                }
                Global.userData.Speaker.ResumeValue();
            }

            if (wanted > 0)
            {
                if (playEffect)
                {
                    // Started as its own coroutine and not awaited, so summon, shell and diamond
                    // effects can begin while it is still playing.
                    PlayWantedEffect(wanted);
                }
                Global.userData.Wanted.ResumeValue();
            }

            if (summon > 0)
            {
                if (playEffect)
                {
                    yield return PlaySummon(summon);
                }
                Global.userData.Summon.ResumeValue();
            }

            if (shell > 0)
            {
                if (playEffect)
                {
                    yield return PlayShell(shell);
                }
                Global.userData.Shell.ResumeValue();
            }

            if (diamond > 0)
            {
                if (playEffect)
                {
                    yield return PlayDiamond(diamond);
                }
                Global.userData.Diamond.ResumeValue();
            }
        }

        Global.maskActive = false;
        completed = true;

    }

    /// <summary>
    /// Yields once per frame until AddInteral sets completed.
    /// </summary>
    public IEnumerator WaitForCompletion()
    {
        while (!completed)
        {
            yield return 0;
        }

    }

    /// <summary>
    /// Every Play helper ends here. It waits while the effect model reports isPlaying, then raises
    /// ShowPayRecord if the last effect was diamond.
    /// </summary>
    public static IEnumerator WaitForOtherAnimation()
    {
        while (GainEffectModel.Instance != null && GainEffectModel.Instance.isPlaying)
        {
            yield return null;
        }

        if (GainEffectModel.Instance != null && GainEffectModel.Instance.effectStatus == GainEffect.diamond)
        {
            EventCenter.Invoke("ShowPayRecord", null);
        }
        yield return null;
    }

    static IEnumerator PlayMoney(int money)
    {
        GainEffectModel.Instance.Play(GainEffect.money, money, null);
        AudioPlayer.Play("GainReward.mp3");
        yield return WaitForOtherAnimation();
        // AddInteral calls ResumeValue on money again after this returns.
        Global.userData.Money.ResumeValue();
    }

    static IEnumerator PlayEnergy(int energy)
    {
        GainEffectModel.Instance.Play(GainEffect.energy, energy, null);
        yield return WaitForOtherAnimation();
    }

    /// <summary>
    /// Initialises the effect model itself because it runs apart from AddInteral's own
    /// initialisation.
    /// </summary>
    static IEnumerator PlayWanted(int num)
    {
        yield return GainEffectModel.Instance.Initialize();
        GainEffectModel.Instance.Play(GainEffect.wanted, num, null);
        yield return WaitForOtherAnimation();
    }

    public static void PlayWantedEffect(int num)
    {
        CoroutineProxy.Start(PlayWanted(num));
    }

    static IEnumerator PlayHeart(int num)
    {
        GainEffectModel.Instance.Play(GainEffect.heart, num, null);
        yield return WaitForOtherAnimation();
    }

    static IEnumerator PlayFish(int num)
    {
        GainEffectModel.Instance.Play(GainEffect.fish, num, null);
        yield return WaitForOtherAnimation();
    }

    static IEnumerator PlaySpeaker(int num)
    {
        GainEffectModel.Instance.Play(GainEffect.speaker, num, null);
        yield return WaitForOtherAnimation();
    }

    static IEnumerator PlaySummon(int num)
    {
        GainEffectModel.Instance.Play(GainEffect.summon, num, null);
        yield return WaitForOtherAnimation();
    }

    static IEnumerator PlayShell(int num)
    {
        GainEffectModel.Instance.Play(GainEffect.shell, num, null);
        yield return WaitForOtherAnimation();
    }

    static IEnumerator PlayDiamond(int num)
    {
        GainEffectModel.Instance.Play(GainEffect.diamond, num, null);
        yield return WaitForOtherAnimation();
    }

    /// <summary>
    /// Used separately from AddInteral. It shows the player's current LeftDays as a login reward
    /// with zero energy and sets Global.maskActive around the animation.
    /// </summary>
    public static IEnumerator PlayVIPEffect()
    {
        Global.maskActive = true;
        yield return GainEffectModel.Instance.Initialize();
        var data = new Hashtable();
        data["energyNum"] = 0;
        data["isVipLoginReward"] = true;
        yield return PlayVIP(Global.userData.Vip.LeftDays, data);
        Global.maskActive = false;
    }

    /// <summary>
    /// The Hashtable passed as energy carries the energyNum and isVipLoginReward options for the
    /// VIP animation.
    /// </summary>
    static IEnumerator PlayVIP(int showDays, Hashtable energy)
    {
        GainEffectModel.Instance.Play(GainEffect.vip, showDays, energy);
        yield return WaitForOtherAnimation();
    }
}
