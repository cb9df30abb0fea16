/*
 * Shows a star count and a head image for one entry; the star text is optional, the head image is
 * not.
 */
using UnityEngine;
using UnityEngine.UI;
using XLua;

[Hotfix]
public class UIBadmanAssistHead : MonoBehaviour
{
	[SerializeField]
	private Text star;

	[SerializeField]
	private HeadImage headImg;

	public void SetHead(int _star, int headId, string headUrl)
	{
		if (star != null)
		{
			star.text = _star.ToString();
		}
		headImg.SetHead(headId, headUrl, null);
	}
}
