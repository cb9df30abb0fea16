/*
 * Holds the wheel's state parsed from server JSON: energy limits, refill timer and recovery rates,
 * the cash king and the slot items. Parse must run before the item helpers, since they read
 * `items`. Energy itself lives in Global.userData, and the `energy` property wraps it.
 * SetChangeItem applies upgrade-config items onto the slots and picks one changed slot to
 * highlight, and ResetChangedIndex clears that choice.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 轮盘Data类
/// </summary>
public class WheelData
{
	public BasicInfo cashKing;
	public BasicInfo guideCashking;
	public int energyUpdateTime;
	public int nextEnergyTime; //下一次体力使用时间 
	public int maxEnergy;
	private int _recover;		//体力恢复
	private int _recoverVIP;    //VIP体力恢复
	public WheelItem[] items;
	public SuperWheelConfig config = new SuperWheelConfig();
	public SuperWheelDataBase superWheelData = new SuperWheelDataBase();
	/// <summary>
	/// 目标升级索引
	/// </summary>
	/// <value>The index of the changed item.</value>
	public int ChangedItemIndex{ get; private set;}
	/// <summary>
	/// The type of the changed.
	/// </summary>
	public List<int>ChangedList{ get; private set;}

	/// <summary>
	/// Gives the per-refill gain shown on the canvas, picked between the two parsed rates by the
	/// user's VIP status.
	/// </summary>
	public int Recover{ get { return Global.userData.Vip.Status != 0 ? _recover : _recoverVIP; }}

	/// <summary>
	/// Parse the specified json.
	/// </summary>
	/// <param name="json">Json.</param>
	public void Parse(JsonData json,bool isNewIsland = false){
		if (json == null) {
			Debug.Log ("[WheelData] Json is null");
			return;
		}
		
		this.maxEnergy = JsonUtils.GetInt (json, "maxTili", 0);
		// On a new island the locally held energy is kept; otherwise the server's "tili" replaces
		// it.
		Global.userData.Energy.Value = isNewIsland ? Global.userData.Energy.Value : JsonUtils.GetInt (json, "tili", 0);
		// Both recovery rates keep their previous values when the keys are absent.
		_recover = JsonUtils.GetInt (json, "recover", _recover);
		_recoverVIP = JsonUtils.GetInt (json, "vipRecover", _recoverVIP);
		this.nextEnergyTime = JsonUtils.GetInt (json, "time", 0);

		JsonData ckData = JsonUtils.GetJson (json, "stealTarget");
		BasicInfo ck = new BasicInfo();
		// A missing "stealTarget" still yields an empty BasicInfo, so the assigned king is never
		// null after Parse.
		if(ckData != null){
			ck.name = JsonUtils.GetString (ckData, "name");
			ck.money = JsonUtils.GetLong (ckData, "money", 0);
			ck.cur_pic = JsonUtils.GetInt (ckData, "cur_pic", 1);
			ck.fbpic = JsonUtils.GetString (ckData, "fbpic");
			ck.union_flag = JsonUtils.GetInt (ckData, "icon");
			ck.union_name = JsonUtils.GetString (ckData, "familyName");
			ck.union_flag = JsonUtils.GetInt (ckData, "icon");
			ck.union_name = JsonUtils.GetString (ckData, "familyName");
		}

		// Guide steps 1 to 18 store the king separately, leaving the live cashKing untouched.
		if (Global.userData.guide != 0 && Global.userData.guide <= 18) { // guideCashking 
			this.guideCashking = ck;
		}else{
			this.cashKing = ck;
		}

		// parse items
		JsonData data = JsonUtils.GetJson (json, "info");
		// "info" is used without a null check, so Parse expects the item list in every payload.
		int cnt = data.Count;
		WheelItem[] newItems = new WheelItem[cnt];
		int id = 0;
		long val = 0;
		for (int i = 0; i < cnt; i++) {
			id = JsonUtils.GetInt (data [i], "id");
			val = JsonUtils.GetLong (data [i], "value");
			newItems [i] = new WheelItem (id, JsonUtils.GetString (data [i], "type"), val);
		}

		this.items = newItems;
	}

	public void SetChangeItem(HandbookMgr.WheelUpgradeConfig config)
	{
		ChangedList = new List<int> ();
		// Slots whose id is in the config and whose type or value differs are replaced; their
		// indices are recorded in order.
		for (int i = 0; i < items.Length; i++) {
			//不存在升级到target的
			if (!config.items.ContainsKey (items [i].id)) {
				continue;
			}
			if (config.items[items[i].id].type.Equals(items[i].type) &&
				config.items [items [i].id].value == items [i].value) {
				continue;
			}

			items [i] = config.items [items [i].id];
			ChangedList.Add (i);
		}

		int beforeIndex;
		int nextIndex;
		int count = ChangedList.Count;
		// Picks the first changed slot with no changed neighbour. With 8 slots and changes [0, 3,
		// 4], slot 0 (neighbours 7 and 1) is chosen. With [2, 3] none qualifies, and
		// ChangedItemIndex keeps its earlier value.
		for (int i = 0; i < count; i++) {
			// The neighbour indices wrap around, so the first and last wheel slots count as
			// neighbours.
			beforeIndex = ChangedList[i] > 0 ? ChangedList[i] - 1 : items.Length - 1;
			nextIndex = ChangedList[i] < items.Length-1 ? ChangedList[i] + 1 : 0;

			if(!ChangedList.Contains(beforeIndex) && !ChangedList.Contains(nextIndex))
			{
				ChangedItemIndex = ChangedList[i];
				break;
			}

		}
	}

	public void GuideCashking(JsonData stealInfo){
		BasicInfo ck = new BasicInfo();
		ck.name = JsonUtils.GetString (stealInfo, "name");
		ck.cur_pic = JsonUtils.GetInt (stealInfo, "cur_pic");
		ck.fbpic = JsonUtils.GetString (stealInfo, "fbpic");
		ck.money = JsonUtils.GetLong (stealInfo, "money");
		ck.union_flag = JsonUtils.GetInt (stealInfo, "icon");
		ck.union_name = JsonUtils.GetString (stealInfo, "familyName");

		// The result is written to the global wheel data's cashKing.
		Global.wheelData.cashKing = ck;
	}

	public void ResetChangedIndex()
	{
		// -1 marks that no slot is selected for highlighting.
		ChangedItemIndex = -1;
		ChangedList = new List<int> ();
	}

	// The spins (energy) the player holds, kept in the user's properties.
	public int energy{
		get{ return Global.userData.Energy.ValueInt; }
		set{ Global.userData.Energy.Value = value; }
	}

	public bool energyFull{
		// Overflow counts as full, and so does any energy when maxEnergy is 0.
		get{ return Global.userData.Energy.ValueInt >= maxEnergy; }
	}

	public WheelItem GetMinGoldItem(){
		// Starts from an int-max sentinel; with no "money" items the sentinel (id -1) is returned.
		WheelItem newItem = new WheelItem (-1, string.Empty, 2147483647L);
		foreach (WheelItem item in items) {
			if (item.type == "money" && item.value < newItem.value) {
				newItem = item;
			}
		}
		return newItem;
	}

	public WheelItem GetMaxGoldItem(){
		WheelItem newItem = new WheelItem (-1, string.Empty, -2147483648L);
		foreach (WheelItem item in items) {
			// Because of >=, the last of several equal maxima wins; with no "money" items the id
			// -1 sentinel is returned.
			if (item.type == "money" && item.value >= newItem.value) {
				newItem = item;
			}
		}
		return newItem;
	}
}
