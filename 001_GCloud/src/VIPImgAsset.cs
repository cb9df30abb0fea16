/*
 * Holds the sprites for VIP and normal display: a flag picks the head or level background, and
 * GetIcon maps vip and overdue to their icons and any other status to null.
 */
using UnityEngine;

public class VIPImgAsset : MonoBehaviour {
	public Sprite vip;
	public Sprite normal;
	public Sprite lvVIP;
	public Sprite lvNormal;
	public Sprite vipIcon;
	public Sprite overdueIcon;
	
	public Sprite GetHeadBG(bool isVIP) {
		return isVIP ? vip : normal;
	}
	
	public Sprite GetLvBG(bool isVIP) {
		return isVIP ? lvVIP : lvNormal;
	}
	
	public Sprite GetIcon(VIPStatus status) {
		switch (status) {
		case VIPStatus.vip: return vipIcon;
		case VIPStatus.overdue: return overdueIcon;
		}
		return null;
	}
	
	void Awake() {
		GetComponent<UnityEngine.UI.Image>().SetNativeSize();
	}
}
