/*
 * Describes one shop entry. The JSON constructor reads the shared fields with defaults, then
 * chooses by buyType which quantity fields to fill.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopListItem 
{
	public string image;
	public ShopType buyType;
	public int buyNum;
	public long buyMoney;
	public int buyTili;
	public string srcPrice;
	public string subItem = string.Empty;
	public Dictionary<string, int> buyItems;
	public string pid;
	public string price;
	public float dis;
	public float quickDis;
	public saleType sale;
    public double adjustAmount;
    public int addDiamond;

	public ShopListItem ()
	{
	}

    /// <summary>
    /// Missing keys fall back to defaults: pid, price and image become empty, dis and quickDis
    /// become 1, and numbers become 0.
    /// </summary>
    public ShopListItem(LitJson.JsonData json)
	{
		pid = JsonUtils.GetString(json, "pid", string.Empty);
		buyType = (ShopType)(JsonUtils.GetInt(json, "buyType", 0));
		price = JsonUtils.GetString(json, "price", string.Empty);
		image = JsonUtils.GetString(json, "image", string.Empty);
		dis = JsonUtils.GetFloat(json, "dis", 1f);
		quickDis = JsonUtils.GetFloat(json, "quickDis", 1f);
        adjustAmount = JsonUtils.GetDouble(json, "adPrice", 0);
        addDiamond = JsonUtils.GetInt(json, "addDiamond", 0);
        LitJson.JsonData list = JsonUtils.GetJson(json, "buyItem");

		// Money, Energy and Diamond use the plain "buyNum". FirstPay and Package copy every key of
		// the "buyItem" object, and any other type keeps only one key through SetBuyItem.
		switch (buyType)
		{
		case ShopType.Money:
        case ShopType.Energy:
        case ShopType.Diamond:
            buyNum = JsonUtils.GetInt(json, "buyNum", 0);
			break;
		case ShopType.FirstPay:
			buyMoney = JsonUtils.GetLong(json, "buyMoney", 0);
            buyTili = JsonUtils.GetInt(json, "buyTili", 0);
            srcPrice = JsonUtils.GetString(json, "srcPrice", string.Empty);
			// buyItems stays null when "buyItem" is missing or is an array rather than an object.
			if (list != null && list.GetJsonType() != LitJson.JsonType.Array)
			{
				buyItems = new Dictionary<string, int>();
				foreach (string key in list.Keys)
				{
					buyItems.Add(key, JsonUtils.GetInt(list, key, 0));
				}
			}
			break;
		case ShopType.Package:
			// Without a "package" key the sub-item falls back to "fish_heart".
			subItem = JsonUtils.GetString(json, "package", "fish_heart");
			if (list != null && list.GetJsonType() != LitJson.JsonType.Array)
			{
				buyItems = new Dictionary<string, int>();
				foreach (string key in list.Keys)
				{
					buyItems.Add(key, JsonUtils.GetInt(list, key, 0));
				}
			}
			break;
        default:
			SetBuyItem(list);
			break;
		}
		sale = (saleType)JsonUtils.GetInt(json, "flag", 0);
	}

	void SetBuyItem(LitJson.JsonData buyItem)
	{
		// The loop breaks after the first key. For example, {"gem":5} gives subItem "gem" and
		// buyNum 5, and with more keys only the first one enumerated is kept.
		if (buyItem != null && buyItem.IsObject)
		{
			foreach (string key in buyItem.Keys)
			{
				subItem = key;
				buyNum = JsonUtils.GetInt(buyItem, key, 0);
				break;
			}
		}
	}
}
