/*
 * Drives the energy (spin) panel of a wheel screen: a fill bar, an "x/max" label, an extra-energy
 * label and a refill countdown, plus the cash king's name, money and head. Energy changes arrive
 * as "AddEnergy" events carrying a Hashtable. AddEnergy reads that Hashtable and hands the new
 * value to _EnergyAni. _EnergyAni stores the value, starts or stops the countdown coroutine `c`
 * and runs the bar animation. When the countdown expires, an exchange request is posted and its
 * reply goes back through _EnergyAni. The countdown reads and writes the shared
 * Global.wheelData.nextEnergyTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using DG.Tweening;
using LitJson;
using UnityEngine.UI;

public class WheelCanvas : MonoBehaviour {
	[SerializeField] private Text energy;
	[SerializeField] private Text extra;
	[SerializeField] private Text nextTime;
	[SerializeField] private Text addEnergyPertimes;
	[SerializeField] private float minUv = 0.51f;
	[SerializeField] private float maxUv = 0.993f;
	[SerializeField] private Renderer mr;
	[SerializeField] private GameObject nextSpins;
	[SerializeField] private GameObject extraEnergy;
	[SerializeField] private Transform energyPopEffect;
	[SerializeField] private Text cashKingName;
	[SerializeField] private Text cashKingMoney;
	[SerializeField] private HeadImage cashKingHead;
	/// <summary>
	/// When true, the countdown only reads nextEnergyTime and never decrements it, so the timer
	/// advances only if another instance ticks it.
	/// </summary>
	[SerializeField] private bool isSuperWheelCanvas = false;

	/// <summary>
	/// Tracks whether the countdown coroutine is live, so _EnergyAni starts at most one countdown.
	/// </summary>
	private bool isEnergyCutDownRunning = false;
	private Coroutine c;
	/// <summary>
	/// -1 means no value has been animated yet; currentEnergy then falls back to the stored user
	/// energy.
	/// </summary>
	private int mEnergy = -1;

	void Start(){
		_Init ();
	}

	void Awake(){
		// Listeners are added in Awake and removed in OnDestroy; the countdown runs on
		// CoroutineProxy rather than on this component, so it is stopped explicitly there.
		EventCenter.AddListener ("AddEnergy", OnAddEnergy);
		EventCenter.AddListener ("NewbieGuideFinish", OnNewGuideFinish);
	}

	void OnDestroy(){
		CoroutineProxy.Stop (c);
		EventCenter.RemoveListener ("AddEnergy", OnAddEnergy);
		EventCenter.RemoveListener ("NewbieGuideFinish", OnNewGuideFinish);
	}

	private void OnNewGuideFinish(object o){
		// Replays the current energy through the normal AddEnergy path so _EnergyAni runs again
		// now that the guide is done, which lets the countdown start; AddEnergy ignores the
		// "noeffect" key.
		EventCenter.Invoke ("AddEnergy", Utils.Hash ("energy", Global.userData.Energy.ValueInt, "noeffect", 1));
	}

	private void OnAddEnergy(object args){
		StartCoroutine (AddEnergy (args));
	}

	public void UpdateCashKing(){
		cashKingName.text = Utils.ShortenNick (Global.wheelData.cashKing.name, 4);
		cashKingMoney.text = Utils.FormatNum(Global.wheelData.cashKing.money);
		cashKingHead.SetHead (Global.wheelData.cashKing.cur_pic, Global.wheelData.cashKing.fbpic);
	}

	//0 白色 1 棕色
	public void SetCashKingNameColor(int colorIndex){
		// Any index other than 1 falls through to white.
		switch (colorIndex) {
		case 0:
		default:
			cashKingName.color = Color.white;
			break;
		case 1:
			cashKingName.color = new Color32 (121, 49, 9, 255);
			break;
		}
	}

	private int currentEnergy {
		get{ return mEnergy == -1 ? Global.userData.Energy.ValueInt : mEnergy; }
	}

	IEnumerator AddEnergy(object args){
		// Expected keys: "delay" as a boxed float, "nextTili" and "energy" and "effect" as boxed
		// ints; the direct casts fail on any other boxed type.
		Hashtable hash = (Hashtable)args;
		if (hash.ContainsKey ("delay")) {
			yield return new WaitForSeconds ((float)hash ["delay"]);
		}

		if (hash.ContainsKey ("nextTili")) {
			Global.wheelData.nextEnergyTime = (int)hash ["nextTili"];
		}

		if (hash.ContainsKey ("energy")) {
			// With "effect", the gain is forwarded to "AddEnergyEffect" as the difference from the
			// stored energy, and no bar animation runs here.
			if (hash.ContainsKey ("effect")) {
				EventCenter.Invoke ("AddEnergyEffect", Utils.Hash ("tmpEnergy", (int)hash["energy"] - Global.userData.Energy.ValueInt, "energy", (int)hash["energy"], "stype", "tili", "effect", (int)hash["effect"]));
			} else {
				_EnergyAni (currentEnergy, (int)hash ["energy"], true);
			}
		}
	}

	private void _Init(){
		UpdateEnergyText ();
		_EnergyAni (0, Global.userData.Energy.ValueInt);
	}

	private void UpdateEnergyText(){
		Hashtable h = new Hashtable ();
		// The label is capped at the maximum: energy 57 with max 50 shows "50/50", and the 7 above
		// it goes to the extra label.
		h ["energy"] = Mathf.Min(Global.userData.Energy.ValueInt, Global.wheelData.maxEnergy) + "/" + Global.wheelData.maxEnergy;
		energy.text = (string)h ["energy"];

		if (Global.userData.Energy.ValueInt > Global.wheelData.maxEnergy)
		{
			h ["extra"] = string.Format (Language.GetText ("Wheel.addExtra"), Global.userData.Energy.ValueInt - Global.wheelData.maxEnergy);
			extra.text = (string)h ["extra"];
		}
		// While the guide is unfinished, the extra label shows the shop spins text in place of the
		// overflow count.
		if (Global.userData.guide > 0) { // unfinish guide
			extra.text = Language.GetText ("UI.shop.SPINS");
		}
	}

	public string formatNextTime(){
		string time = string.Empty;
		// Seconds become h:m:ss with hours shown only when non-zero and minutes unpadded: 3725
		// gives "1:2:05", 65 gives "1:05".
		TimeSpan span = new TimeSpan (0, 0, Global.wheelData.nextEnergyTime);
		if (span.Hours > 0) {
			time += span.Hours.ToString () + ":";
		}
		time += span.Minutes.ToString () + ":";
		time += span.Seconds.ToString ().PadLeft (2, '0');
		return time;
	}

	IEnumerator EnergyCutDown(){
		this.nextTime.gameObject.SetActive (true);//nextTime 控制数字
		isEnergyCutDownRunning = true;
		bool needExchange = false;
		int nextEnergyTime = Global.wheelData.nextEnergyTime;
		// Each pass shows the time, waits one second, then checks for 1. Starting from 2, it goes
		// 1 (flagged), then 0, and the loop exits and requests the exchange.
		while (nextEnergyTime > 0) {
			if (!isSuperWheelCanvas) {
				--Global.wheelData.nextEnergyTime;
			}
			nextEnergyTime = Global.wheelData.nextEnergyTime;

			nextTime.text = formatNextTime () + "  ";
			addEnergyPertimes.text = "+" + Global.wheelData.Recover;
			yield return new WaitForSeconds (1);
			if (Global.wheelData.nextEnergyTime == 1) {
				needExchange = true;
			}
		}
		isEnergyCutDownRunning = false;
		this.nextTime.gameObject.SetActive (false);//nextTime 控制数字
		if (needExchange) {
			EnergyExchange ();
		}
	}

	private void EnergyExchange(){
		HTTP.Submit ("zhuanpan/exchange",null,OnSuperWheelExchange);
	}

	/// <summary>
	/// 体力增加效果 否 表示原数不变，需要进行调整
	/// </summary>
	/// <param name="from">From.</param>
	/// <param name="to">To.</param>
	private void _EnergyAni(int from,int to,bool showEnergyEffect = false){

		// The new value is stored first, so every later branch and UpdateEnergyText see it.
		Global.userData.Energy.Value = to;
		mEnergy = to;
		// Exactly full shows the "full" text and stops any countdown, running or not.
		if (to == Global.wheelData.maxEnergy) {
			// energy max, stop add energy
			extraEnergy.SetActive (true);
			extra.text = Language.GetText ("Wheel.energyFull");
			isEnergyCutDownRunning = false;
			if (c != null) { CoroutineProxy.Stop (c); c = null; }
		}else if(to >= Global.wheelData.maxEnergy && isEnergyCutDownRunning){
			// energy add to extra , stop add energy
			if (c != null) { CoroutineProxy.Stop (c); c = null; }
			isEnergyCutDownRunning = false;
		}else if(to < Global.wheelData.maxEnergy && !isEnergyCutDownRunning && Global.userData.guide == 0){
			// start count down
			if (Global.wheelData.nextEnergyTime <= 0) {
				Global.wheelData.nextEnergyTime = 3600;
			}
			c = CoroutineProxy.Start (EnergyCutDown ());
			isEnergyCutDownRunning = true;
		}
			
		nextSpins.SetActive (isEnergyCutDownRunning);
		extraEnergy.SetActive (to >= Global.wheelData.maxEnergy || Global.userData.guide > 0);
		UpdateEnergyText ();

		// The bar animates only inside 0..max, so energy above the maximum draws as a full bar.
		int start = Mathf.Min(from,Global.wheelData.maxEnergy);
		int end = Mathf.Min(to,Global.wheelData.maxEnergy);
		CoroutineProxy.Start (Play_EnergyAni (start, end, showEnergyEffect));
	}

	IEnumerator Play_EnergyAni(int start,int end , bool showEnergyEffect = false){
		if (showEnergyEffect) {
			EventCenter.Invoke ("TiliEffect", Utils.Hash ("energy", end, "start", start));//+体力效果
		}
		Material mat = Utils.GetSharedMaterial(mr);
		Vector2 offset = mat.mainTextureOffset;

		// Energy maps linearly onto the texture offset range: with max 50, 25 energy gives 25/50 ×
		// (0.993 − 0.51) + 0.51 = 0.7515.
		float from = (float)start / Global.wheelData.maxEnergy * (maxUv-minUv) + minUv;
		float to = (float)end / Global.wheelData.maxEnergy * (maxUv -minUv)  + minUv;

		Vector3 vec = new Vector3();

		// The fill runs for 50 frames, stepping the offset and the pop effect's x scale together.
		for (int i = 1; i <= 50; i++) {
			if(energyPopEffect != null){
				vec.Set(( (i/50.0f) * (end-start) + start) / Global.wheelData.maxEnergy, energyPopEffect.localScale.y, energyPopEffect.localScale.z);
				energyPopEffect.localScale = vec;
			}
			offset.x = EasingCurves.linear (from, to, i / 50.0f);
			mat.mainTextureOffset = offset;
			yield return 0;
		}

		// The pause after the fill shrinks by 0.1 s for each unit of energy changed.
		yield return new WaitForSeconds (1.0f - Mathf.Abs(end- start) * 0.1f);
	}

	IEnumerator NotEnoughtEffect(){
		Text energyText = transform.FindChild ("Container/Energy").GetComponent<Text>();
		Color red = new Color32 (255, 0, 0, 255);
		Color white = new Color32 (255, 255, 255, 255);

		// Flashes the energy text red and white three times, about 0.6 seconds in all.
		for(int i = 0;i<3; i++){
			energyText.color = red;
			yield return new WaitForSeconds(0.1f);
			energyText.color = white;
			yield return new WaitForSeconds(0.1f);
		}
	}

	private void OnSuperWheelExchange(JsonData ret){
		int code = JsonUtils.GetRequestRet (ret);
		if (code == 0) {
			JsonData data = JsonUtils.GetJson (ret, "data");
			int nextEnergyTime = JsonUtils.GetInt (data, "time",0);
			// The returned time replaces the countdown only when positive; "tili" defaults to 0
			// when absent.
			if (nextEnergyTime > 0) {
				Global.wheelData.nextEnergyTime = nextEnergyTime;
			}
			_EnergyAni (Global.userData.Energy.ValueInt, JsonUtils.GetInt (ret ["data"], "tili",0));
		}
	}
}
