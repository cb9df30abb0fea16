/*
 * Draws one daily bonus row from UIDailyBonus.model.datas[index], comparing it with the model's
 * dayIndex, rewarded and canReward. Parse checks the index and sets both texts and images; after a
 * claim, the window calls SetImgsStatus alone. The number of keys in an entry decides how it is
 * drawn: two keys mean a "tili" and "fish" pair, three or more mean a package, and one key means a
 * single property. Claimed rows are darkened by Mask, and OnDisable undoes this when the pool
 * disables the row.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using DG.Tweening;

[XLua.Hotfix]
public class UIDailyBonusItem : MonoBehaviour {

	[SerializeField] private Text dayIndex;
	[SerializeField] private Text num;
	[SerializeField] private Text numSpin;
	[SerializeField] private Text numFish;
	[SerializeField] private Image bg;
	[SerializeField] private GameObject seal;
	[SerializeField] private GameObject itemsNum;
	[SerializeField] private Image icon;
	[SerializeField] private Sprite bgBlue;
	[SerializeField] private Sprite bgPink;
	[SerializeField] private Sprite iconItems;
	[SerializeField] private Sprite iconBox;
	[SerializeField] private Language numLanguage;

	private int index;
	private string content;
	/// <summary>
	/// Tracks whether Mask(0.7) has been applied, so darkening happens once and is reversed once.
	/// </summary>
	private bool masked;

	private void OnDisable () {
		if (masked) {
			// Multiplying by 1/0.7 reverses the darkening, for example 0.5 → 0.35 → 0.5.
			Mask (1/0.7f);
			masked = false;
		}
	}

	public void Parse (int index) {
		if (index < 0 || index >= UIDailyBonus.model.datas.Length) {
			Debug.LogError ("Parse index is out of range");
			return;
		}
		SetTexts (index);
		SetImgsStatus (index);
	}

	public void SetImgsStatus (int index) {
		this.index = index;
		// The last day stays pink until it is today and has been claimed.
		if (index == UIDailyBonus.model.datas.Length - 1) {
			if (UIDailyBonus.model.dayIndex != index || !UIDailyBonus.model.rewarded) {
				bg.sprite = bgPink;
			} else {
				bg.sprite = bgBlue;
			}
		} else {
			bg.sprite = bgBlue;
		}
		// Claimed means an earlier day, or today with canReward false; SetTexts uses rewarded for
		// the same test.
		bool isRewarded = index < UIDailyBonus.model.dayIndex || (index == UIDailyBonus.model.dayIndex && !UIDailyBonus.model.canReward);
		seal.SetActive (isRewarded);
		if (isRewarded && !masked) {
			Mask (0.7f);
			masked = true;
		}
		content = string.Empty;
		icon.transform.localScale = Vector3.one;
		Hashtable itemData = UIDailyBonus.model.datas [index];
		if (itemData.Keys.Count == 2) {
			icon.sprite = iconItems;
		} else if (itemData.Keys.Count > 2) {
			icon.sprite = iconBox;
		} else {
			string propertyKey = string.Empty;
			// Only the first key is used; itemData becomes its inner table, which holds "img".
			foreach (string key in itemData.Keys) {
				itemData = itemData [key] as Hashtable;
				propertyKey = key;
				break;
			}
			icon.sprite = Global.assets.shopAssets.GetSprite ((string)itemData ["img"]);
			icon.transform.localScale = Vector3.one * 0.8f;
			// Money and tili entries get no description, so tapping them shows no tooltip.
			if (!propertyKey.Equals ("money") && !propertyKey.Equals ("tili")) {
				content = PropertyUtils.GetDescribe4Pay (propertyKey);
			}
		}
		icon.SetNativeSize ();
	}

	private void SetTexts (int index) {
		// Pink for the last day while unclaimed, blue otherwise, matching the background choice in
		// SetImgsStatus.
		Color32 color = 
			(index == UIDailyBonus.model.datas.Length - 1 && (UIDailyBonus.model.dayIndex != index || !UIDailyBonus.model.rewarded)) ? 
				new Color32 (222, 62, 137, 255)
				: new Color32 (47, 120, 252, 255);
		dayIndex.text = Language.GetText (string.Format ("UI.dailybonus.day{0}", index + 1));
		dayIndex.GetComponent<Outline> ().effectColor = color;
		// Claimed days show no amount.
		if (index < UIDailyBonus.model.dayIndex || (index == UIDailyBonus.model.dayIndex && UIDailyBonus.model.rewarded)) {
			num.text = string.Empty;
			itemsNum.SetActive (false);
		} else {
			Hashtable itemData = UIDailyBonus.model.datas [index];
			switch (itemData.Keys.Count) {
			case 2:
				num.text = string.Empty;
				itemsNum.SetActive (true);
				// Expects "tili" and "fish" tables, each with a "num"; the fish amount must be
				// stored as a long for this cast.
				numSpin.text = ((Hashtable)itemData ["tili"]) ["num"].ToString ();
				numSpin.color = color;
				numFish.text = Utils.FormatNum ((long)((Hashtable)itemData ["fish"]) ["num"]);
				numFish.color = color;
				break;
			case 3:
				num.text = string.Format ("<size=20>{0}</size>", Language.GetText ("UI.dailybonus.package"));
				num.color = color;
				numLanguage.SetFont (Language.FontType.DefaultFont);
				dayIndex.GetComponent<Outline> ().effectColor = color;
				itemsNum.SetActive (false);
				break;
			default:
				// Shows the amount from the single inner table.
				foreach (Hashtable item in itemData.Values) {
					num.text = Utils.FormatNum ((long)item ["num"]);
					num.color = color;
					numLanguage.SetFont (Language.FontType.NumberFont);
					break;
				}
				itemsNum.SetActive (false);
				break;
			}
		}
	}

    /// <summary>
    /// Scales the RGB of every child graphic and shadow and forces alpha to 1, so 0.7 turns white
    /// (1,1,1) into (0.7,0.7,0.7); children whose names start with "_" are left unchanged.
    /// </summary>
    private void Mask (float imgColor) {
        MaskableGraphic[] images = transform.GetComponentsInChildren<MaskableGraphic>(true);
        for (int i = 0, length = images.Length; i < length; i++) {
            if (images[i].gameObject.name.StartsWith("_")) {
                continue;
            }
            Color color = images [i].color;
            color *= imgColor;
            color.a = 1;
            images [i].color = color;
        }
        Shadow[] shadows = transform.GetComponentsInChildren<Shadow>(true);
        for (int i = 0, length = shadows.Length; i < length; i++) {
            if (shadows[i].gameObject.name.StartsWith("_")) {
                continue;
            }
            Color color = shadows [i].effectColor;
            color *= imgColor;
            color.a = 1;
            shadows [i].effectColor = color;
        }
    }

	public void ShowDesc () {
		if (!string.IsNullOrEmpty (content)) {
			AudioPlayer.Play ("ButtonUp.mp3");
			// Sends the description to the parent window, which places the tooltip over this row.
			transform.GetComponentInParent<UIDailyBonus> ().ShowDesc (content, transform);
		}
	}
}
