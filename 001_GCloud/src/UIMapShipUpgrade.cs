/*
 * Panel listing three ship upgrade choices for one island. Awake clones the hidden template into
 * three items. RefreshByIslandId stores the island and feeds each item the current ship level and
 * its ship data. A click on an item hides the panel and raises WantUpgradeShip. Show and Hide fade
 * the root canvas group, and the GameObject's active state follows the fade.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIMapShipUpgrade : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup _canvasGroupRoot;

    [SerializeField]
    private GameObject _objShipTemplete;

    [SerializeField]
    private Text _textTitle;

    private UIMapShipUpgradeItem[] _itemList;

    private int _islandId;

    private void Awake()
    {
        MapUtil.SetGameObjectActiveStateSafe(false, _objShipTemplete);
        MapUtil.DuplicateMonoBehaviourToArray<UIMapShipUpgradeItem>(ref _itemList, 3, _objShipTemplete, "ShipUpgradeItem#",
            (index,item) =>
            {
                item.gameObject.SetActive(true);
                item.SetIndex(index);
                item.OnSelfClick = OnShipClick;
            }
            );
    }

    private void OnShipClick(UIMapShipUpgradeItem item)
    {
        Hide();

        // The item index is zero based, so the payload is the island id and index plus one; e.g.
        // the second item asks for level 2.
        EventCenter.Invoke(MapInnerEvent.WantUpgradeShip, new int[]
        {
            _islandId,
            item.GetIndex() + 1
        });
    }

    private void OnDestroy()
    {
        for (int i = 0; i < _itemList.Length; ++i)
        {
            _itemList[i] = null;
        }
    }

    public void RefreshByIslandId(int islandId)
    {
        _islandId = islandId;

        var shipLevel = CSharpSingleton<MapDataManager>.Instance.GetShipLevel(islandId);
        // Level 3 picks the max-level notice.
        MapUtil.SetTextSafe(_textTitle, Language.GetText(shipLevel == 3 ? "Map.FishLevelIsMaxNotice" : "Map.FishNotice"));

        MapIslandItemShipData[] shipDataArr = CSharpSingleton<MapDataManager>.Instance.GetIslandShipDataArr(islandId);
        for (int i = 0; i < _itemList.Length; ++i)
        {
            // A missing or shorter ship array gives the extra items null data.
            _itemList[i].RefreshShipData(shipLevel, shipDataArr == null || i >= shipDataArr.Length ? null : shipDataArr[i]);
        }
    }

    public void Show()
    {
        _canvasGroupRoot.alpha = 0.0f;
        FadeInOut(true);
    }

    public void Hide()
    {
        if (gameObject.activeSelf)
        {
            FadeInOut(false);
        }
    }

    public void FadeInOut(bool fadeIn)
    {
        var targetAlpha = fadeIn ? 1.0f : 0.0f;
        if (fadeIn)
        {
            // Activated before fading in so the tween is visible; OnComplete leaves the object
            // active only after a fade in.
            gameObject.SetActive(true);
        }
        _canvasGroupRoot.DOFade(targetAlpha, 0.2f).SetEase(Ease.Linear).OnComplete(
            () =>
            {
                gameObject.SetActive(fadeIn);
            }
            );
    }

    public bool IsShowing()
    {
        return gameObject.activeSelf;
    }

    public Transform GetFirstItem()
    {
        return _itemList[0].transform;
    }
}
