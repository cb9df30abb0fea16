/*
 * Drives a swaying rope-and-icon panel: Show grows it to a height fitted to the screen with a
 * springy tween, Hide shrinks it back and deactivates the object, and Update rocks both transforms
 * continuously.
 */
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.UI;
using XLua;

[Hotfix]
public class UIQuickRope : MonoBehaviour
{
    [SerializeField]
    private RectTransform trans;
    [SerializeField]
    private RectTransform icon;
    [SerializeField]
    private RectTransform bg;
    [SerializeField]
    private Image iconImg;

    private Vector2 anchorPos = new Vector2(-239, 0);

    private Vector2 hideSize = new Vector2(29, -170);

    public void Show(Sprite icon)
    {
        gameObject.SetActive(true);
        trans.anchoredPosition = anchorPos;
        iconImg.sprite = icon;
        iconImg.SetNativeSize();
        // Example: with a root 1080 high, bg 400 high and bg at y 100, h = 680 and y = 340 - 100 +
        // 40 = 280, so the rope grows to 280.
        float h = (trans.root as RectTransform).rect.height - bg.rect.height;
        float y = h / 2 - bg.anchoredPosition.y + 40;//面板大小
        // Stopping any running tween on trans first keeps an unfinished Hide from shrinking the
        // rope again and deactivating it.
        HOTween.Kill(trans);
        HOTween.To(trans, 0.5f, new TweenParms().Prop("sizeDelta", new Vector2(29, y)).Ease(EaseType.EaseOutBack));
    }

    public void HideImmediately()
    {
        trans.sizeDelta = hideSize;
    }

    public void Hide()
    {
        HOTween.Kill(this.icon);
        HOTween.To(trans, 0.5f, new TweenParms().Prop("sizeDelta", hideSize).Prop("position", trans.position).Ease(EaseType.EaseInBack).OnComplete(OnHideComplete));
    }

    private float time;
    private float radians;

    private void Update()
    {
        // Time gains 0.7 per second, so one swing lasts about 1.43 s, and the angle stays within
        // ±2 degrees: at time 0.25 it is 2.
        time = Mathf.Clamp01(time + Time.deltaTime * 0.7f);
        radians = Mathf.Sin(time * Mathf.PI * 2);
        radians *= 2;
        trans.localEulerAngles = new Vector3(0, 0, radians);
        icon.localEulerAngles = trans.localEulerAngles;
        // Exact equality works because Clamp01 returns exactly 1 once time passes it.
        if (time == 1)
        {
            time = 0;
        }
    }

    private void OnHideComplete()
    {
        gameObject.SetActive(false);
    }
}
