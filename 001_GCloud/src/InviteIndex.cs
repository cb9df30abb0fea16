/*
 * Fills each child Text with the localized step label for its position. It can also renumber steps
 * 1–5 as 6–10 for a second page.
 */
using UnityEngine;
using UnityEngine.UI;

public class InviteIndex : MonoBehaviour {

	public void ShowNums(bool is2nd = false)
	{
		Text[] nums = GetComponentsInChildren<Text> ();
		for (int i = 0; i < nums.Length; i++) {
			nums [i].text = Language.GetText (string.Format ("UI.activities.step{0}", i + 1));

			if (is2nd) {
				string ret = Change22nd (nums [i].text);	
				nums [i].text = ret;
			}
		}
	}


	string Change22nd(string str)
	{
		bool isInTag = false;
		char[] chs = str.ToCharArray ();
		for (int i = 0; i < chs.Length; i++) {
			if (chs [i] == '<') {
				isInTag = true;
			}
			if (chs [i] == '>') {
				isInTag = false;
			}
			if (isInTag)
				continue;
			// Digits outside rich text tags shift by five: '3' becomes '8' and '5' becomes ':',
			// which the final Replace turns into "10".
			if (chs [i] >= '1' && chs [i] <= '5') {
				chs [i] = (char)(chs [i] + 5);
			}
		}
			
		string ret = new string(chs);
		return ret.Replace (":", "10");
	}
}
