using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pick button over a raid island or over a building of the attacked island; a click reports its
/// index through the "IslandButtonClick" event.
/// </summary>
public class IslandButton : MonoBehaviour
{
    public static float showDuration = 0.4f;
    public static float hideDuration = 0.3f;

    [HideInInspector]
    public int index;
    [HideInInspector]
    public Button button;

    private bool mVisible;

    public bool visible
    {
        get { return mVisible; }
    }

    void Awake()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(OnClick);
        gameObject.SetActive(false);
    }

    void OnClick()
    {
        if (mVisible)
            EventCenter.Invoke("IslandButtonClick", index);
    }

    /// <summary>
    /// Pops up where it was placed.
    /// </summary>
    public void Show()
    {
        mVisible = true;
        gameObject.SetActive(true);
        transform.DOKill();
        transform.localScale = Vector3.zero;
        transform.DOScale(1f, showDuration).SetEase(Ease.OutBack);
        AudioPlayer.Play("IslandButtonShow.mp3");
    }

    /// <summary>
    /// Without animation the button disappears at once.
    /// </summary>
    public void Hide(bool animated)
    {
        mVisible = false;
        transform.DOKill();
        if (!animated)
        {
            gameObject.SetActive(false);
            return;
        }
        transform.DOScale(0f, hideDuration).SetEase(Ease.InBack).OnComplete(() => gameObject.SetActive(false));
    }
}
