/*
 * Fills a wheel slot's UI Text with that slot's reward label. Money rewards go through
 * Utils.ShortenMoney. Every other type uses the localized "Wheel.<type>" template filled with the
 * value, and then the text rect is widened to fit. Three SetContent overloads handle plain wheel
 * items, super wheel items and bet items, and all of them share the lazily cached Text. Awake
 * records the parent's rotation so the WheelItem overload can restore it before each update.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(TextColorGradient))]
[RequireComponent(typeof(Language))]
[RequireComponent(typeof(Text))]
public class WheelLocalizationText : MonoBehaviour
{
    Text txt
    {
        get
        {
			// The lookup runs once and is then cached; RequireComponent guarantees a Text on this
			// object.
			if (_txt == null)
			{
                 _txt = GetComponent<Text>();
			}
            return _txt;
        }
    }

    public string Content
    {
        get {
            return txt.text;
        }
    }
    Text _txt;

    Vector3 _angles;

    void Awake()
    {
        _angles = transform.parent.localEulerAngles;
    }
    public void SetContent(WheelItem item)
    {
		// Puts the parent back to the rotation recorded in Awake, so any rotation applied since is
		// undone before new text is shown.
		transform.parent.localEulerAngles = _angles;
        if (item.type.Equals("money"))
        {
            txt.text = Utils.ShortenMoney(item.value, true);
        }
        else
        {
			string text = string.Format("Wheel.{0}", item.type);
            txt.text = string.Format(Language.GetText(text), item.value);
			SetWidth();
        }
    }

    public void SetWidth()
    {
		float offset = 2f;

		RectTransform rect = GetComponent<RectTransform> ();
		if (null == txt) {
			return;
		}
		
		float prefer = txt.preferredWidth;
		// Width is the preferred width plus 2 units per character. For example, a preferred width
		// of 80 with 10 characters gives 100. The height is kept from this object's RectTransform.
		float min = prefer + offset * txt.text.Length;
        txt.rectTransform.sizeDelta = new Vector2(min, rect.sizeDelta.y);
		txt.alignment = TextAnchor.UpperLeft;
    }

    public void SetContent(SuperWheelItemData item)
    {
        // "tili" is labelled like money here, with no template and no width change.
        if (item.type.Equals("money")
            || item.type.Equals("tili"))
        {
            txt.text = Utils.ShortenMoney(item.value, true);
        }
        else
        {
            string text = string.Format("Wheel.{0}", item.type);
            txt.text = string.Format(Language.GetText(text), item.value);
			SetWidth();
        }
    }

    public void SetContent(BetItemData item)
    {
        // A multiple of 1 or less uses the plain "Wheel.<type>" key. Larger multiples use
        // "Wheel.bet.<type>". Either template receives the value as {0} and the multiple as {1}.
        string text = string.Format(item.multiple <= 1 ? "Wheel.{0}" : "Wheel.bet.{0}", item.type);
        if (item.type.Equals("money"))
        {
            txt.text = string.Format(Language.GetText(text), Utils.ShortenMoney(GetBetValue(item), true), item.multiple);
        }
        else
        {
            txt.text = string.Format(Language.GetText(text), GetBetValue(item), item.multiple);
 			SetWidth();
       }
    }

    private int GetBetValue(BetItemData item)
    {
        // For "starMutiple" the value is scaled by the multiple, so value 3 with multiple 2 gives
        // 6. Other types return the value truncated to int.
        if (item.type == "starMutiple")
        {
            return (int)item.value * item.multiple;
        }
        return (int)item.value;
    }

    Shadow mShadow;
    Shadow GetShadow
    {
        get
        {
            if (mShadow == null)
            {
                // The search includes inactive children, and the result is cached once found.
                mShadow = this.GetComponentInChildren<Shadow>(true);
            }
            return mShadow;
        }
    }

    Outline mOutline;
    Outline GetOutline
    {
        get
        {
            if (mOutline == null)
            {
                mOutline = this.GetComponentInChildren<Outline>(true);
            }
            return mOutline;
        }
    }
}
