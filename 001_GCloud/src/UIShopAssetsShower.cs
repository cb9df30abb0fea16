/*
 * Shows the player's money and diamond totals in the shop header and slides its left and right
 * panels in or out with DOTween. While a slide runs, Update counters the parent's movement so the
 * header keeps its original place on screen. Both totals are refreshed on Show and again when the
 * change events arrive.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

//头部资产信息显示
public class UIShopAssetsShower : MonoBehaviour
{
    [SerializeField]
    private RectTransform _left;

    [SerializeField]
    private RectTransform _right;

    private RectTransform _rect;
    private RectTransform _parent;
    private bool _needStay;
    private Vector2 _originalPos;

    [SerializeField]
    private Text _assetMoney;

    [SerializeField]
    private Text _assetDiamond;

    private void Awake()
    {
        _rect = transform as RectTransform;
        _parent = _rect.parent as RectTransform;
        _originalPos = _rect.anchoredPosition;
        // Listeners added here are removed in OnDestroy.
        EventCenter.AddListener("MoneyChanged", OnMoneyChanged);
        EventCenter.AddListener("DiamondChanged", OnDiamondChanged);
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener("MoneyChanged", OnMoneyChanged);
        EventCenter.RemoveListener("DiamondChanged", OnDiamondChanged);
    }

    private void OnMoneyChanged(object obj)
    {
        _assetMoney.text = Utils.FormatNum(Global.userData.Money.ValueInt);
    }

    private void OnDiamondChanged(object obj)
    {
        _assetDiamond.text = Utils.FormatNum(Global.userData.Diamond.ValueInt);
    }

    public void Hide(bool immediately)
    {
        if (immediately)
        {
            // Immediate hide skips the slide and leaves any running tweens as they are.
            gameObject.SetActive(false);
        }
        else
        {
            // Pinning stays on until the right panel's tween completes.
            _needStay = true;
            DOTween.Kill(_left);
            _left.DOAnchorPosX(-150, 0.27f).SetDelay(0.1f);
            DOTween.Kill(_right);
            _right.DOAnchorPosX(129, 0.27f).SetDelay(0.1f)
                .OnComplete(() =>
                    {
                        gameObject.SetActive(false);
                        _needStay = false;
                    });
        }
    }

    private void Update()
    {
        if(!_needStay) { return; }
        // E.g. an original position of (0,0) and a parent at (0,-50) gives (0,50), cancelling the
        // parent's offset.
        _rect.anchoredPosition = _originalPos - _parent.anchoredPosition;
    }

    public void Show()
    {
        _needStay = true;
        _rect.anchoredPosition = _originalPos;
        // Sets the text right away, because the events only fire when a value changes.
        OnMoneyChanged(null);
        OnDiamondChanged(null);

        gameObject.SetActive(true);
        DOTween.Kill(_left);
        // Earlier tweens are killed before the start position is reset, so an unfinished hide
        // cannot move the panels afterwards.
        _left.anchoredPosition = new Vector2(-170, _left.anchoredPosition.y);
        _left.DOAnchorPosX(177f, 0.3f).SetDelay(0.3f);
        DOTween.Kill(_right);
        _right.anchoredPosition = new Vector2(149, _right.anchoredPosition.y);
        _right.DOAnchorPosX(-156f, 0.3f).SetDelay(0.3f)
            .OnComplete(()=>{_needStay = false;});
    }
}
