using UnityEngine;

/// <summary>
/// The object a sign-in platform puts on the scene for its SDK callbacks; named by the hotfix
/// configuration, no platform of this build needs one.
/// </summary>
public class LoginPlatformMono : MonoBehaviour
{
}
