/*
 * Fills a nickname display from either the current user or a FriendData and styles it by VIP
 * status. Both SetContent methods build a NickInfo from the name and length limit, apply the VIP,
 * sex and privilege flags the inspector enables, and then call Init. The SetVip override reads
 * _info and sets the nick colour, an optional custom outline, the head-frame sprite and the level
 * background sprite, then calls SetVipFlag.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfoUI : NickAndIconsUtil
{
	public bool isShowSex = false;
    public bool isShowPrivilege = false;
    public bool isShowVipStatus = false;
    public bool appointFrame = false;
    public Sprite vipFrameSprite;
    public Sprite normalFrameSprite;
	public bool appointNameColor = false;
    public Color vipNameColor = new Color(0.8862745f, 0.0235294f, 0.0235294f);
    public Color normalNameColor = Color.white;
    public Color vipOutlineColor = Color.white;
    public Color normalOutlineColor = Color.white;

    /// <summary>
    /// Cached on first use in SetVip, so GetComponent runs at most once per instance.
    /// </summary>
    private Language _nameLanguage = null;

    protected override void SetVip()
    {
        // The fill colour is set whether or not appointNameColor is on; that flag only adds the
        // outline.
        _nick.color = VIPStatus.vip == _info.Vip ? vipNameColor : normalNameColor;
        if (appointNameColor)
        {
            if (null == _nameLanguage) { _nameLanguage = _nick.GetComponent<Language>(); }
            
            // The outline colour is picked by the same VIP test as the fill, so a VIP name gets
            // vipNameColor with vipOutlineColor.
            _nameLanguage.color = VIPStatus.vip == _info.Vip ? vipOutlineColor : normalOutlineColor;
            _nameLanguage.SetEffectType(Language.TextEffectType.OutlineCustom);
        }

        // The head and level images are optional; an unassigned one is skipped rather than
        // throwing.
        if (null != head)
        {
            // With appointFrame on, the two inspector sprites replace the shared frames from
            // nickAssets.
            if (appointFrame)
            {
                if (VIPStatus.vip == _info.Vip)
                {
                    head.sprite = vipFrameSprite;
                }
                else
                {
                    head.sprite = normalFrameSprite;
                }
            }
            else
            {
                head.sprite = Global.assets.nickAssets.GetHeadBG(VIPStatus.vip == _info.Vip);
            }

            // The head image is shown only after a sprite has been chosen.
            head.gameObject.SetActive(true);
        }

        if (null != level) 
        {
            level.sprite = Global.assets.nickAssets.GetLvBG(VIPStatus.vip == _info.Vip);
        }

        SetVipFlag();
    }
	
	/// <summary>
    /// 只适用于显示当前用户(本人), 对于他人者请使用重载方法，使用FriendData
    /// </summary>
    public void SetContentForSelf(int nameLengthLimit = 0)
    {
        UserData self = Global.userData;
        NickInfo info = new NickInfo(self.nick, nameLengthLimit);
        info.SetVipStatus(VIPStatus.vip == self.Vip.Status, isShowVipStatus, false);
        if (isShowSex)
        {
            // Sex for the current user comes from MyChatMgr rather than from UserData.
            info.SetSex(MyChatMgr.instance.Sex);
        }
        if (isShowPrivilege)
        {
            info.SetPrivilege(self.privilegeType);
        }

        Init(info);
    }

    public void SetContentForOthers(FriendData data, int nameLengthLimit = 0)
    {
        NickInfo info = new NickInfo(data.name, nameLengthLimit);
        info.SetVipStatus(data.isVip, isShowVipStatus, false);
        if (isShowSex)
        {
            info.SetSex(data.sex);
        }
        if (isShowPrivilege)
        {
            info.SetPrivilege(data.privilegeType);
        }
        
        Init(info);
    }
}
