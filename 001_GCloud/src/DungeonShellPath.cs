/*
 * Once StartFly is called, tweens this shell linearly to parentPos over 0.75 seconds, then
 * activates boomEffect if set, raises DungeonShellBomb and destroys the shell.
 */
using DG.Tweening;
using UnityEngine;
using XLua;

[XLua.Hotfix]
public class DungeonShellPath : MonoBehaviour
{
	public GameObject boomEffect;
	public Vector3 parentPos;

	public void StartFly()
	{
		transform.DOMove(parentPos, 0.75f).SetEase(Ease.Linear).OnComplete(() =>
		{
			if (boomEffect != null)
			{
				boomEffect.gameObject.SetActive(true);
			}

			EventCenter.Invoke("DungeonShellBomb");
            Destroy(gameObject);
		});
	}
}
