using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The umbrella button on a friend's island: it offers to protect the friend, or shows who
/// protects whom.
/// </summary>
public class ProtectPropEntrance_Friend : MonoBehaviour
{
    [SerializeField]
    private Button button;
    // Shown while the friend is under an umbrella or holds one up.
    [SerializeField]
    private GameObject protectedMark;

    private IslandData _islandData;

    void Awake()
    {
        button.onClick.AddListener(OnClick);
    }

    /// <summary>
    /// The island data arrives after the panel opens, so it may still be null here.
    /// </summary>
    public void SetItem(bool show, IslandData islandData)
    {
        _islandData = islandData;
        gameObject.SetActive(show);
        button.interactable = islandData != null;
        protectedMark.SetActive(islandData != null && islandData.protectStatus != FriendProtectPropStatus.Normal);
    }

    void OnClick()
    {
        if (_islandData == null)
            return;
        CoroutineProxy.Start(MonoSingleton<FunPropMgr>.Instance.OpenConfirmUseProtectProp(_islandData.uid, _islandData.protectStatus, _islandData.IsEmpty));
    }
}
