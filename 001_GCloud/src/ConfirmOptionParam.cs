/*
 * Carries the text and callback for a confirm prompt in public fields, which the constructor sets.
 */
using System;

public class ConfirmOptionParam
{
	public string titleText;
	public string contentText;
	public string confirmText;
	public string cancelText;
	public Action<bool> handler;

	/// <summary>
	/// Button and title texts left out default to empty strings, not null.
	/// </summary>
	public ConfirmOptionParam(String content, Action<bool> confirmHandler, String confirmButtonText = "", String cancelButtonText = "", String title = "")
	{
		contentText = content;
		handler = confirmHandler;
		confirmText = confirmButtonText;
		cancelText = cancelButtonText;
		titleText = title;
	}
}
