/*
 * Lays out a multi-line message as a flow of Text objects inside this RectTransform, and draws
 * bracketed segments with a second prefab. SetContent only stores the string until Start has
 * measured the rect, and Start then replays it. ParseContent turns the string into items, the loop
 * places them and splits any that wrap, and SetPosition shifts the finished block. The next call
 * destroys the Text objects kept in texts.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class ConfirmContent : MonoBehaviour
{
	[SerializeField]
	private GameObject defaultText;
	[SerializeField]
	private GameObject customText;
	private string mContent;
	private Vector2 contentSize;
	/// <summary>
	/// Fixed line step: each Text gets its line count times this height, so 3 lines give 120.
	/// </summary>
	private float lineHeight = 40f;
	
	private List<Text> texts = new List<Text>();

    void Start () {
		contentSize = (transform as RectTransform).rect.size;
		if (!string.IsNullOrEmpty(mContent))
		{
			SetContent(mContent);
		}
	}
	
	public void SetContent(string content) {
		mContent = content;
		if(contentSize == Vector2.zero) {
			return;
		}
		Resetdata ();
		
		List<ConfirmContentItem> listOfData = new List<ConfirmContentItem> ();
		if (!ParseContent (content, ref listOfData)) {
			return;
		}
		
		Vector2 position = Vector2.zero;
		for (int i = 0; i < listOfData.Count; i++) {
			// Overflow remainders are inserted at i + 1, so the list grows while it is walked;
			// this caps the loop at 1001 items.
			if (i > 1000) {
				Debug.LogError ("[ConfirmContent]:死循环了");
				break;
			}
			
			ConfirmContentItem item = listOfData [i];
			if (item.str == "\n") {
				position.y -= lineHeight;
				position.x = 0;
				continue;
			}
			Text text = CreatText (item.isCustomFont);
			text.text = item.str;
			float width = (text.preferredWidth > contentSize.x) ? contentSize.x : text.preferredWidth;
			// For a preferredWidth of 500 in a 200-wide area, width clamps to 200, lines =
			// ceil(2.5) = 3 and height is 120.
			float lines = Mathf.CeilToInt (text.preferredWidth / contentSize.x);//文本应占行数
			float height = lines * lineHeight;
			text.rectTransform.sizeDelta = new Vector2 (width, height);
			if (position.x + width > contentSize.x) {
				position.y -= lineHeight;
				position.x = 0;
			}
			// Forces the text generator to lay out now, so the lines checked below reflect the
			// wrap at the clamped width in this frame.
			text.Rebuild(CanvasUpdate.PreRender);//被立即Rebuild, 会影响当前帧的widodth,更新text.lines
			// 如果Text内容会自动换行，那么需要将多余的文本存储，准备创建Text
			if (text.cachedTextGenerator.lines.Count > 1) {
				int firstLineEndStrIndex = text.cachedTextGenerator.lines [1].startCharIdx;
				string secondStr = text.text.Substring (firstLineEndStrIndex);
				string firstStr = text.text.Substring (0, firstLineEndStrIndex);
				string[] patterns = { "<color=#", "</color>" };
				#region 对于第一行文本有color颜色操作而第二行文本读取不到的条件处理
				Regex string_Color_Start = new Regex (patterns [0]);
				MatchCollection mcCollection = string_Color_Start.Matches (firstStr);
				int i_Number_Start_Color = mcCollection.Count;
	
				string_Color_Start = new Regex (patterns [1]);
				mcCollection = string_Color_Start.Matches (firstStr);
				int i_Number_End_Color = mcCollection.Count;
	
				// If one color tag is left open on the first line, close it there and reopen it in
				// the remainder; the 15 characters copied are "<color=#", six hex digits and ">".
				if (i_Number_Start_Color == i_Number_End_Color + 1) {//对于第一行文本有color颜色操作而第二行文本读取不到的条件处理
					firstStr += patterns [1];//将第一行文本补齐（例如colorCode=#AI4BCD,firstString=1234aABCD,secondString=5678?whwj...执行该条后
											 // firstStr=1234aABCD</color>,secondStr = ?whwj...
					secondStr = firstStr.Substring (firstStr.LastIndexOf (patterns [0]), 15) + secondStr;//以上，最后变成secondStr = <color=#AI4BCD>5678?whwj...
				}
				#endregion
				// The remainder becomes the next item, always with the default prefab, and it is
				// measured and possibly split again on the next pass.
				listOfData.Insert (i + 1, new ConfirmContentItem (secondStr, false));
				text.text = firstStr;
		
				width = (text.preferredWidth > contentSize.x) ? contentSize.x : text.preferredWidth;
				lines = Mathf.CeilToInt (text.preferredWidth / contentSize.x);//文本应占行数
				height = lines * lineHeight;
				text.rectTransform.sizeDelta = new Vector2 (width, height);
			}
			text.rectTransform.anchoredPosition = position;
			position.x += width;
			
			texts.Add(text);
		}
		
		SetPosition (position);
	}
	
	private void Resetdata() {
		if (texts.Count > 0) {
			foreach (Text text in texts) {
				Destroy(text.gameObject);
			}
			texts.Clear();
		}
	}
	
	private bool ParseContent(string content, ref List<ConfirmContentItem> listOfData) {
		// Without brackets, one default Text fills the whole area, and false tells SetContent to
		// skip flow layout.
		if (!content.Contains ("[") || !content.Contains ("]")) {
			Text text = CreatText(false);
			text.text = content;
			text.rectTransform.sizeDelta = contentSize;
			texts.Add(text);
			return false;
		}
		string[] arrStr = content.Split (new char[]{ '\n' });

		foreach (var s in arrStr) {
			if (string.IsNullOrEmpty (s)) {
				continue;
			}

			if (s.Contains ("[") && s.Contains ("]")) {
				// Each line may hold one bracket pair: "Lost [$500] gold" gives "Lost ", then
				// "$500" in the custom prefab, then " gold". A second "[" or "]" makes the parse
				// return false.
				string[] newArrStr = s.Split (new char[]{ '[' });
				if (newArrStr.Length != 2)
					return false;

				listOfData.Add (new ConfirmContentItem (newArrStr [0], false));

				newArrStr = newArrStr [1].Split (new char[]{ ']' });
				if (newArrStr.Length != 2)
					return false;

				if (!string.IsNullOrEmpty (newArrStr [0]))
					listOfData.Add (new ConfirmContentItem (newArrStr [0], true));
				if (!string.IsNullOrEmpty (newArrStr [1]))
					listOfData.Add (new ConfirmContentItem (newArrStr [1], false));

			} else {
				listOfData.Add (new ConfirmContentItem (s, false));
			}
			
			listOfData.Add (new ConfirmContentItem ("\n", false));
		}

		if (listOfData.Count > 0) {
			listOfData.RemoveAt (listOfData.Count - 1);
		}
		return true;
	}
	
	private void SetPosition(Vector2 position) {
		if (texts.Count > 0) {
			// Moves every Text down by half the space left under the block: an area 200 high with
			// two lines, position.y of -40 and a last height of 40 gives (200 - 40 - 40) / 2 = 60.
			float offsetY = (contentSize.y + position.y - texts[texts.Count - 1].rectTransform.sizeDelta.y) / 2;
			foreach(Text text in texts) {
				text.rectTransform.anchoredPosition = new Vector2(text.rectTransform.anchoredPosition.x, text.rectTransform.anchoredPosition.y - offsetY);
			}
		}
	}
	
	private Text CreatText(bool isCustomFont)
	{
		GameObject text = Instantiate(isCustomFont ? customText : defaultText);
        text.transform.SetParent(transform, false);
		Text content = text.GetComponent<Text>();
		return content;
	}
}
