/*
 * Shows a nickname whose color, icon, backgrounds and outline follow VIP status, and keeps its
 * text within the width it had at Awake. SetVIPStatus creates the icon button once from
 * Global.assets.nickAssets and then updates every VIP-dependent part. ResetWidth, run on enable or
 * on request, drops words from the end until the text fits, then fits the rect to the text. A
 * click on the icon or the text can open the VIP screen.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections;

[RequireComponent(typeof(Text))]
public class VIPName: MonoBehaviour
    , IPointerClickHandler
    {
	/// <summary>
	/// Taken once in Awake; ResetWidth later changes sizeDelta, so this stored value stays the
	/// limit.
	/// </summary>
	float width; //Text组件的宽度
	Color color; //Text组件原本的颜色

	[SerializeField] Image head;
	[SerializeField] Image level;
	[SerializeField] bool canClick = false;
	[SerializeField] bool isShowIcon = true;
    Button icon;
	[SerializeField] float iconScale = 1f;

	static Color _vipColor = new Color(226/255f, 6/255f, 6/255f);
	public static Color vipColor { get { return _vipColor; } }

    Text nick;

	public void SetVIPStatus(bool isVIP) {
        SetVIPStatus(isVIP ? VIPStatus.vip : VIPStatus.notVIP);
	}

    public void SetVIPStatus(VIPStatus status)
    {
		// Only vip gets the red color; notVIP and overdue get the color the Text had in Awake.
		GetComponent<Text>().color = status == VIPStatus.vip ? vipColor : color;
        
        // Made on the first call, which comes from Awake, and reused after that.
        if(icon == null)
        {
            icon = Instantiate(Global.assets.nickAssets.gameObject).GetComponent<Button>();
			icon.transform.SetParent(transform, false);
			icon.onClick.AddListener(OnClick);
            icon.interactable = canClick;
        }

		// Hidden for notVIP or when isShowIcon is false, so overdue still shows an icon.
		icon.gameObject.SetActive(isShowIcon && status != VIPStatus.notVIP);

        if (icon.gameObject.activeSelf)
        {
            var vipIcon = icon.GetComponent<Image>();
            vipIcon.sprite = Global.assets.nickAssets.GetIcon(status);
            vipIcon.raycastTarget = canClick && status != VIPStatus.notVIP;
            icon.interactable = canClick && status != VIPStatus.notVIP;
            icon.transform.localScale = iconScale * Vector3.one;
        }

		if (head != null) {
			head.sprite = Global.assets.nickAssets.GetHeadBG(status == VIPStatus.vip);
			head.SetNativeSize();
		}

		if (level != null) {
			level.sprite = Global.assets.nickAssets.GetLvBG(status == VIPStatus.vip);
			level.SetNativeSize();
		}

        var outline = GetComponent<Outline>();
        if(outline != null)
        {
            // The outline is turned off only for vip status.
            outline.enabled = status != VIPStatus.vip;
        }
	}

	public void SetNick(string name) {
        nick.text = Utils.ShortenNick(name, 8);
	}

	void Awake() {
		width = (transform as RectTransform).sizeDelta.x;
		nick = GetComponent<Text>();
		color = nick.color;

		// Awake runs this after reading color, so the default non-VIP state uses the original
		// color.
		SetVIPStatus(false);
	}

	void OnClick() {
		AudioPlayer.Play("UIClick.mp3");
		// A parent that has HideOnVIP can close itself; with no receiver, nothing happens.
		SendMessageUpwards("HideOnVIP", SendMessageOptions.DontRequireReceiver);
		CoroutineProxy.Start(UIVIP.Show());
	}

    void OnEnable()
    {
        StartCoroutine(ResetWidth());
    }

    public void ActiveResetWidth()
    {
        StartCoroutine(ResetWidth());
    }

    IEnumerator ResetWidth()
    {
        Text text = GetComponent<Text>();
        text.text = text.text.Trim();
        RectTransform rect = transform as RectTransform;
        // Waits one frame before reading preferredWidth for the trimmed text.
        yield return null;

        if (text.preferredWidth > width)
        {
            int index = 0;
            // For "A B C" that is too wide, the text becomes "A B", then "A"; when no space is
            // left past position 0, the loop stops and the width is clamped to the limit.
            while(index >= 0 && text.preferredWidth > width)
            {
                index = text.text.LastIndexOf(" ", System.StringComparison.Ordinal);
                if(index>0)
                {
                    // The cut uses the char position of the space, so it always ends right before
                    // that space and never splits a surrogate pair.
                    text.text = text.text.Substring(0, index);
                    yield return null;
                }
                else
                    break;
            }
            rect.sizeDelta = new Vector2(Mathf.Min(text.preferredWidth, width), rect.sizeDelta.y);            
        }
        else
            rect.sizeDelta = new Vector2(text.preferredWidth, rect.sizeDelta.y);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Checks the local user's stored status, not the status this label shows.
        if (!canClick || Global.userData.Vip.Status == VIPStatus.notVIP)
            return;
        OnClick();
    }
}
