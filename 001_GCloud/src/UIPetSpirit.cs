using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using XLua;

/// <summary>
/// 宠物top副本获得精灵
/// </summary>
[Hotfix]
public class UIPetSpirit : MonoBehaviour
{
    private static float heigh;
    private static float width;
    private SkeletonGraphic spirit;
    private float speed;

    public bool active { get { return gameObject.activeSelf; } }
    private Vector2 anchor
    {
        get { return (transform as RectTransform).anchoredPosition; }
        set { (transform as RectTransform).anchoredPosition = value; }
    }
    void Awake()
    {
        spirit = GetComponent<SkeletonGraphic>();
    }

    void Start()
    {
        Rect rect = (transform.parent as RectTransform).rect;
        heigh = rect.height;
        width = (transform.parent as RectTransform).rect.width;
    }

    public void Show()
    {
        speed = Random.Range(20f, 50f);
        transform.localScale = Vector3.one * Random.Range(0.2f, 0.4f);
        // Keeps x 50 units in from each side and starts 50 units below the bottom.
        anchor = new Vector2(Random.Range(50, width - 50), -50);
        gameObject.SetActive(true);
        if (UIPet.isMasking)//黑幕情况下 精灵灰色
            spirit.color = new Color(0.2f, 0.2f, 0.2f);
        else
            spirit.color = Color.white;
        var temp = spirit.color;
        // Alpha is applied after the tint, so a grey spirit can also end up partly transparent,
        // for example 0.2 grey at 0.7 alpha.
        temp.a = Random.Range(0.5f, 1);
        spirit.color = temp;
    }

    void Update()
    {
        // Speed is in units per second, between 20 and 50.
        anchor += speed * Vector2.up * Time.deltaTime;
        // Spirit that floats upward through its parent and then hides itself. Height and width are
        // static, so every instance shares the parent size that the most recent Start read. Show
        // randomizes speed, scale, horizontal position and alpha, and tints the spirit grey while
        // UIPet.isMasking is set. Update then moves it up until it passes the top.
        if (anchor.y - heigh > 50)
            gameObject.SetActive(false);
    }

}
