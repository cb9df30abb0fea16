/*
 * Holds sprites assigned in the inspector and maps a VIP state, privilege type, entry type or sex
 * to one of them. Values with no matching case get null.
 */
using UnityEngine;

public class NickImgAsset : MonoBehaviour
{
    [SerializeField]
    Sprite vip;

    [SerializeField]
    Sprite normal;

    [SerializeField]
    Sprite lvVIP;

    [SerializeField]
    Sprite lvNormal;

    [SerializeField]
    Sprite vipIcon;

    [SerializeField]
    Sprite male;

    [SerializeField]
    Sprite female;

    [SerializeField]
    Sprite privilegeIconQQ;

    [SerializeField]
    Sprite privilegeIconSQQ;

    [SerializeField]
    Sprite privilegeQQEnter;

    [SerializeField]
    Sprite privilegeWCEnter;

    public Sprite GetHeadBG(bool isVIP)
    {
		// True selects the VIP head background, false the normal one.
		return isVIP?vip:normal;
    }

    public Sprite GetLvBG(bool isVIP)
    {
        return isVIP?lvVIP:lvNormal;
    }

    public Sprite GetIcon(VIPStatus status)
    {
        switch(status)
        {
            // Overdue and vip share one icon; every other status returns null, leaving the image
            // empty.
            case VIPStatus.overdue:
            case VIPStatus.vip:
                return vipIcon;
        }
        return null;
    }

    public Sprite GetPrivilegeEnterIcon(PrivilegeEnter type)
    {
        switch (type)
        {
            case PrivilegeEnter.qq:
                return privilegeQQEnter;
            case PrivilegeEnter.wc:
                return privilegeWCEnter;
        }
        return null;
    }

    public Sprite GetPrivilegeIcon(QQVipType type)
    {
        switch (type)
        {
            case QQVipType.vip:
                return privilegeIconQQ;
            case QQVipType.sVip:
                return privilegeIconSQQ;
        }

        // Reached for none and any other unmatched type.
        return null;
    }

    public Sprite GetSexIcon(SexClassify.Sex sex)
    {
        // Any value other than male gets the female sprite.
        return sex == SexClassify.Sex.male ? male : female;
    }
}
