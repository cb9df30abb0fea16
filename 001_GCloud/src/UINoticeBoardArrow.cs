using UnityEngine;

/// <summary>
/// The arrow of the notice board hinting that its text scrolls; named by the hotfix configuration
/// only.
/// </summary>
public class UINoticeBoardArrow : MonoBehaviour
{
}
