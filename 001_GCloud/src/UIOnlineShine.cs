/*
 * Makes stars sparkle around an image while it is marked bright. Awake places 16 hidden star
 * images evenly on a circle, and OnEnable hides them all. Every 15 frames, Update starts one
 * random idle star. Shine grows and shrinks that star through two chained HOTween tweens, then
 * deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;

public class UIOnlineShine : MonoBehaviour 
{
    [SerializeField]Sprite star;
    RectTransform[] stars;

    bool bright = true;
    public bool isBright
    {
        get { return bright; }
        set
        {
            bright = value;
            // Bright tints the image light grey (214,214,214), while not bright leaves it white;
            // setting it false also stops Update from starting new stars.
            GetComponent<Image>().color = bright ? (Color)new Color32(214,214,214, 255) : Color.white;
        }
    }
    void Awake()
    {
        stars = new RectTransform[16];
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i] = new GameObject().AddComponent<RectTransform>();
            stars[i].SetParent(transform);
            Image img = stars[i].gameObject.AddComponent<Image>();
            img.sprite = star;
            img.SetNativeSize();
            // Star i sits at angle i*π/8, so the stars are 22.5 degrees apart at radius 105; for
            // example, i = 4 gives (0, 105).
            stars[i].anchoredPosition = new Vector2(Mathf.Cos(i * Mathf.PI / 8), Mathf.Sin(i * Mathf.PI / 8)) * 105;
            img.gameObject.SetActive(false);
        }
    }

    private void OnEnable()
    {
        HideAll();
    }

    void HideAll()
    {
        foreach (RectTransform rect in stars)
        {
            rect.localScale = Vector3.zero;
            rect.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (isBright && Time.frameCount % 15 == 0)
        {
            int index = 0;
            // Picks a random star that is not already active; if all 16 are active, no star
            // starts this time.
            if (!System.Array.Exists(stars, s => !s.gameObject.activeInHierarchy))
                return;
            do
            {
                index = Random.Range(0, stars.Length);
            } while (stars[index].gameObject.activeInHierarchy);

            Shine(stars[index]);
        }
    }
    void Shine(RectTransform rect)
    {
        rect.localScale = Vector3.zero;
        // A random turn is added on every shine, so a star's rotation accumulates across shines.
        rect.eulerAngles += Vector3.forward * Random.value * 360;
        rect.gameObject.SetActive(true);

        // Scales from 0 to 1 in 0.8 s and back to 0 in 0.8 s, so one shine lasts 1.6 s before the
        // star can be picked again.
        HOTween.To(rect, 0.8f,
        new TweenParms().
        Prop("localScale", Vector3.one).
        Ease(EaseType.Linear).
        OnComplete(() =>
        {
            HOTween.To(rect, 0.8f,
            new TweenParms().
           Prop("localScale", Vector3.zero).
           Ease(EaseType.Linear).
           OnComplete(() =>
           {
               rect.gameObject.SetActive(false);
           }));
        }));
    }
}
