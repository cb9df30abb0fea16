/*
 * Builds an empty-state display under this object by loading a picture prefab chosen by
 * pictureType and a NoMessage prefab, then parenting the picture inside it and placing the text
 * frame to suit that picture. A message can be set before or after loading, because it is stored
 * and applied once the NoMessage exists. Both asset requests are released on destroy.
 */
using System.Collections;
using UnityEngine;

public class NoMessageWrapper : MonoBehaviour
{
	public enum PictureType
	{
		MailBox,
		Fish
	}
	public PictureType pictureType;

	public enum TextBgType
	{
		Light,
		Dark
	}
	public TextBgType textBgType;

	public string languageKey;

	private GameAssetRequest request;
	private GameAssetRequest spineRequest;
	private NoMessage noMessage;

	private string message;

	private void Awake()
	{
		if (!string.IsNullOrEmpty(languageKey))
		{
			message = Language.GetText(languageKey);
		}

		// Start, and with it the loading, runs only after other code activates this object.
		gameObject.SetActive(false);
	}

	private IEnumerator Start()
	{
		yield return 0;

		spineRequest = GameAssets.LoadAsync<GameObject>("NoMessage/Spine_" + pictureType);

		yield return spineRequest;

		request = GameAssets.LoadAsync<GameObject>("NoMessage/NoMessage");
		
		yield return request;

		GameObject go = Instantiate(request.asset as GameObject);
		go.transform.SetParent(transform, false);
		noMessage = go.GetComponent<NoMessage>();
		// Applies any message from languageKey or an earlier SetText call.
		SetText(message);

		GameObject spine = Instantiate(spineRequest.asset as GameObject);
		spine.transform.SetParent(noMessage.spine, false);
		switch (pictureType)
		{
			case PictureType.Fish:
				noMessage.textFrame.anchoredPosition = new Vector2(0, -148f);
				break;
			case PictureType.MailBox:
				noMessage.textFrame.anchoredPosition = new Vector2(0, -238f);
				break;
			default:
				break;
		}

		enabled = false;
	}

	public void SetText(string text)
	{
		message = text;
		if (noMessage)
		{
			noMessage.SetText(text, textBgType);
		}
	}

	private void OnDestroy()
	{
		if (request != null)
		{
			request.Unload();
		}
		if (spineRequest != null)
		{
			spineRequest.Unload();
		}
	}
}
