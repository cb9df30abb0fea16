using UnityEngine;

/// <summary>
/// Root object of the game made by StartScene; it lives across scenes and carries the
/// start-up services. Its methods are the hooks hotfixes patch for launch and logout.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }

    public LoginMgr.LoginStatus LaunchStatus { get; private set; }

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    public void UpdateLauchStatus(LoginMgr.LoginStatus status)
    {
        LaunchStatus = status;
    }

    public void OnLogOut()
    {
        LaunchStatus = LoginMgr.LoginStatus.None;
    }
}
