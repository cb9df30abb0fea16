/*
 * Item-description tooltip that pops up at a given position with a scale tween; any click closes
 * it. Show and Hide do nothing until Start has registered the instance.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIShopItemDesc : MonoBehaviour
{
    private static UIShopItemDesc s_uiDesc;

    [SerializeField]
    private Text _textMain;

    private Vector2 _textMin;
    private Vector2 _textMax;

    void Start()
    {
        s_uiDesc = this;
        gameObject.SetActive(false);
        transform.localScale = Vector3.zero;
    }

    private void Update()
    {
        if(Input.GetMouseButtonDown(0))
        {
            // Only a fully opened tooltip closes, so clicks during the opening tween are ignored.
            if(transform.localScale != Vector3.one) return;
            DOTween.Kill(transform);
            transform.DOScale(0f, 0.4f).SetEase(Ease.InBack)
                .OnComplete(() =>
                {
                    gameObject.SetActive(false);
                });
        }
    }

    public static void Show(Vector3 pos, string txt)
    {
        if(s_uiDesc == null)
        {
            return;
        }
        s_uiDesc._textMain.text = txt;
        s_uiDesc.transform.position = pos;
        s_uiDesc.transform.localScale = Vector3.zero;
        s_uiDesc.gameObject.SetActive(true);
        // Kills a running hide tween, so its completion callback cannot deactivate the tooltip
        // that is being shown.
        DOTween.Kill(s_uiDesc.transform);
        s_uiDesc.transform.DOScale(1f, 0.4f).SetEase(Ease.OutBack);
    }

    public static void Hide()
    {
        if(s_uiDesc == null)
        {
            return;
        }
        DOTween.Kill(s_uiDesc.transform);
        s_uiDesc.transform.DOScale(0f, 0.4f).SetEase(Ease.InBack)
            .OnComplete(() =>
            {
                s_uiDesc.gameObject.SetActive(false);
            });
    }
}
