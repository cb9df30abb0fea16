using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The fun prop buttons beside the island: one per FunPropType, shown while that prop is open;
/// a click opens the prop's detail.
/// </summary>
public class FunPropEntranceRoot : MonoBehaviour
{
    // Indexed by FunPropType.
    [SerializeField]
    private Button[] entrances;

    void Awake()
    {
        for (int i = 0; i < entrances.Length; i++)
        {
            FunPropType type = (FunPropType)i;
            entrances[i].onClick.AddListener(() => OnEntranceClick(type));
        }
    }

    public void RefreshOpenStatus()
    {
        for (int i = 0; i < entrances.Length; i++)
        {
            bool open = MonoSingleton<FunPropMgr>.Instance.IsFunPropOpen((FunPropType)i);
            if (entrances[i].gameObject.activeSelf != open)
                entrances[i].gameObject.SetActive(open);
        }
    }

    void OnEntranceClick(FunPropType type)
    {
        UIFunPropDetail.Show(MonoSingleton<FunPropMgr>.Instance.GetFunPropData(type));
    }
}
