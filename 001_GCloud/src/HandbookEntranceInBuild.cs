/*
 * Shows only the handbook entrance button whose index matches the highlighted build, with a
 * shielded or normal sprite. It refreshes whenever the component is enabled or an InsetMiniShield
 * event fires. A click closes the parent upgrade window and opens the handbook, unless a guide
 * step from 1 to 15 is active or the mini-shield selection mask is showing.
 */
using UnityEngine;
using UnityEngine.UI;

public class HandbookEntranceInBuild : MonoBehaviour
{
    [SerializeField] private Sprite _normal;
    [SerializeField] private Sprite _withShield;
    [SerializeField] private GameObject[] btns;

    private UIIslandUpgrade _uiBuild;
    private UIIslandUpgrade uiBuild
        => _uiBuild == null ? (_uiBuild = GetComponentInParent<UIIslandUpgrade>()) : _uiBuild;

    private void Awake() { EventCenter.AddListener("InsetMiniShield", OnInsetMiniShield); }
    private void OnDestroy() { EventCenter.RemoveListener("InsetMiniShield", OnInsetMiniShield); }

    private void OnInsetMiniShield(object obj) { OnEnable(); }

    private void OnEnable()
    {
        for (int i = 0; i < btns.Length; i++)
        {
            btns[i].SetActive(HandbookMgr.Instance.lightBuild == i);
            if (!btns[i].activeSelf) continue;
            var img = btns[i].GetComponent<Image>();
            // Protected building ids start at 1, so button i maps to building i + 1.
            img.sprite = Global.miniShieldData.ProtectedBuildings.Contains(i + 1) ? _withShield : _normal;
            GuideMgr.Instance.SetTarget("HandbookEntranceInBuild", btns[i].transform, Vector2.one * 1.5f);
        }
    }

    public void OnEntranceClick()
    {
        var guide = Global.userData.guide;
        if ((guide != 0 && guide <= 15) ||
            UIIslandUpgrade.MaskMiniShieldSelect.gameObject.activeSelf) return;
        uiBuild.OnClose();
        CoroutineProxy.Start(UIManager.Instance.OpenWin(WinID.UIHandbook));
    }
}
