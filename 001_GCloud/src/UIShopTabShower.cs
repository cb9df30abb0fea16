/*
 * Animates a shop tab's selected marker dropping into place. Show hides the chosen tab's button
 * and every selected marker, waits 0.3 s, then shows that marker and tweens DropPercent from 1 to
 * 0 over 0.3 s. DropPercent maps its value through the "shopTabDrop" curve to a vertical offset
 * measured in multiples of the marker's height.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(TabGroup))]
public class UIShopTabShower : MonoBehaviour
{
    private TabGroup _tabs;
    private TabGroup Tabs
    {
        get
        {
            if (_tabs == null)
            {
                _tabs = GetComponent<TabGroup>();
            }
            return _tabs;
        }
    }

    RectTransform _tarRect = null;
    public IEnumerator Show(int index)
    {
        // An index out of range does nothing and leaves the tabs unchanged.
        if (index >= 0 && index < Tabs.ButtonCount)
        {
            Prepare(index);
            yield return new WaitForSeconds(0.3f);
            DropPercent = 1;
            _tarRect.gameObject.SetActive(true);
            DOTween.To(() => DropPercent, x => DropPercent = x, 0, 0.3f).SetEase(Ease.Linear);
        }
    }

    private void Prepare(int index)
    {
        _tarRect = Tabs.Buttons[index].selectedImage;
        for (int i = 0, iMax = Tabs.ButtonCount; i < iMax; i++)
        {
            // The chosen tab's button is hidden so only its dropping marker shows in that slot.
            Tabs.Buttons[i].button.gameObject.SetActive(i != index);
            Tabs.Buttons[i].selectedImage.gameObject.SetActive(false);
        }
    }

    public float DropPercent
    {
        get { return _tarRect.anchoredPosition.y / _tarRect.rect.height; }
        set
        {
            // Example: a curve value of 0.5 places the marker half its height above its anchor.
            _tarRect.anchoredPosition = new Vector2(0, _tarRect.rect.height * CurveRecord.GetCurve("shopTabDrop").Evaluate(value));
        }
    }
}
