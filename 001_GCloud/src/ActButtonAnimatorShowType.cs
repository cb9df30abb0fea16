/*
 * Declares three internal show states, Hide, Show and Reward, valued 0, 1 and 2.
 */
using UnityEngine;
using UnityEngine.UI;

internal enum ActButtonAnimatorShowType
{
	Hide,
	Show,
	Reward
}
