/*
 * Shows one reward entry: SetData sets the icon for a property type and formats its amount,
 * shortening money, and each enable pops the icon from a tenth of its size back to its Awake
 * scale.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class AngryBirdRewardItem : MonoBehaviour
{
	public Image icon;

	public Text valueText;
	
	private Vector3 initScale;

	void Awake()
	{
		initScale = icon.transform.localScale;
	}

	void OnEnable()
	{
		icon.transform.localScale = Vector3.one * 0.1f;
		icon.transform.DOScale(initScale, 0.2f).SetDelay(0.2f);
	}

	public void SetData(string type, int value)
	{
		icon.sprite = Global.userData.GetUserPropertyData(type).IconSprite;
		icon.SetNativeSize();
		valueText.text = ((type == "money") ? Utils.ShortenMoney(value, false) : value.ToString());
	}
}
