/*
 * Places the inherited red point, moving it lower for the "firstPay" entry whenever FucUnlockMgr
 * has current unlock data.
 */
using UnityEngine;

public class ActPermanentButton : ActBtnBase {

	// Use this for initialization
	void Start () {
		_redPoint.anchoredPosition = new Vector2 (32f, 32f);
		if (_data.id.Equals ("firstPay") && MonoSingleton<FucUnlockMgr>.Instance.curUnlockData != null) {
			_redPoint.anchoredPosition = new Vector2(30f,10);
		}
	}

}
