/*
 * Builds a table of strings that Language.Initialize merges over the parsed language file, so that
 * chosen keys can vary by platform and language. GetTexts adds a fixed set of entries for one
 * platform value only. For the ChineseTraditional language, it then sets four joke-news keys.
 * ReplaceTexts returns its input unchanged, and Initialize runs it on raw file content before
 * parsing.
 */
using LitJson;
using System.Collections.Generic;

public static class SpecialLanguage
{
    /// <summary>
    /// Reads the current Global.platform and Language.CurrentLanguage at each call.
    /// </summary>
    public static Dictionary<string, string> GetTexts()
    {
        return GetTexts(Global.platform, Language.CurrentLanguage);
    }

    public static Dictionary<string, string> GetTexts(Platform platform, string language)
    {
        Dictionary<string, string> texts = new Dictionary<string, string>();

        // Any other platform gets no platform entries at all.
        switch (platform)
        {
            case Platform.Tencent:
                // Dictionary.Add throws ArgumentException on a repeated key, so each key in this
                // block must appear once.
                texts.Add("AttackTarget.jokeNews5", "闻名遐迩的小偷");
                texts.Add("AttackTarget.jokeNews6", "一个人去听演唱会");
                texts.Add("AttackTarget.jokeNews7", "网购到停不下来");
                texts.Add("AttackTarget.jokeNews8", "不小心又建好一个岛");
                texts.Add("AttackTarget.jokeNews9", "得到了美人鱼的吻");
                texts.Add("AttackTarget.jokeNews10", "心灵鸡汤职业导师");
                texts.Add("AttackTarget.jokeNews11", "爱哭鼻子");
                texts.Add("AttackTarget.jokeNews12", "体力多得转不完");
                texts.Add("AttackTarget.jokeNews13", "无敌最寂寞");
                texts.Add("Tencent.QQLoginFailed", "登录QQ失败，请稍后再试。");
                texts.Add("Tencent.QQLoginCanceled", "您已取消登录QQ。");
                texts.Add("Tencent.WXLoginFailed", "登录微信失败，请稍后再试。");
                texts.Add("Tencent.WXLoginCanceled", "您已取消登录微信。");
                texts.Add("Tencent.connectToQQ", "登录QQ");
                texts.Add("Tencent.connectToWX", "登录微信");
                texts.Add("Tencent.payError", "支付失败，请稍后再试");
                texts.Add("Tencent.payTokenInvalid", "登陆态过期，请重新登陆游戏");
                texts.Add("Tencent.InviteFriend.tittle", "邀请奖励");
                texts.Add("Tencent.InviteFriend.button", "发送邀请");
                texts.Add("Tencent.Common.add30", "+30"); 
                texts.Add("Tencent.InviteFriend.keepDesc", "继续发送邀请还能获得更多道具");
                texts.Add("Tencent.InviteFriend.desc0", "发送邀请立即获得各种道具礼包");
                texts.Add("Tencent.InviteFriend.desc1", "今日发送邀请奖励已经领完了哟");
                texts.Add("Tencent.InviteFriend.desc2", "邀请成功，再获得20点体力和其他道具");
                texts.Add("Tencent.InviteFriend.desc3", "被邀请的好友等级越高，获得的奖励越丰厚");
                texts.Add("Tencent.InviteFriend.finish0", "已邀请4次，获得120个钻石");
                texts.Add("Tencent.InviteFriend.finish1", "请明天再来领取新的奖励！"); 
                break;
        }

        switch (language)
        {
            // Indexer assignment works whether or not the platform block ran. On that platform it
            // replaces four earlier entries, and elsewhere it adds them.
            case "ChineseTraditional":
                texts["AttackTarget.jokeNews5"] = "AKB48的超級粉絲";
                texts["AttackTarget.jokeNews6"] = "拿到了BIGBANG的簽名";
                texts["AttackTarget.jokeNews7"] = "喜歡講述心靈雞湯";
                texts["AttackTarget.jokeNews8"] = "好像什麽都懂的洋子";
                break;
        }
            
        return texts;
    }

    /// <summary>
    /// The caller's text comes back as it was passed, so parsing sees the file content unaltered.
    /// </summary>
    public static string ReplaceTexts(string text)
    {
        return text;
    }
}
