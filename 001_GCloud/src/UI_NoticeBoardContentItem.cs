using UnityEngine;

/// <summary>
/// One entry of the notice board's content list; named by the hotfix configuration only.
/// </summary>
public class UI_NoticeBoardContentItem : MonoBehaviour
{
}
