/// <summary>
/// Holds the numeric error codes the union server returns, and turns a failing code into an
/// on-screen tip. Error maps a code to a localization key and shows its text through TopTip. A code
/// with no entry, or whose text is empty, shows nothing. UnionRequest calls Error for every failing
/// code except FAMILY_Apply_lose.
/// </summary>
public class UnionRequestError
{
    public const int UID_ERROR = -15000; //uid错误 
    public const int SUB_ITEM_ERROR = -15100;

    public const int FAMILY_ID_ERROR = -21000; //角色id错误
    public const int FAMILY_ICON_ERROR = -21001; //无效的icon
    public const int FAMILY_NAME_ERROR = -21002; //Family_名称不能为空
    public const int FAMILY_JOIN_OPTION_ERROR = -21003; //Family_加入方式错误
    public const int FAMILY_JOIN_STAR_ERROR = -21004; //Family_加入星级必须大于0
    public const int FAMILY_TARGET_UID_ERROR = -21005; //Family_目标玩家uid不能为空
    public const int FAMILY_POSITION_ERROR = -21006; //Family_目标玩家权限类型错误
    public const int FAMILY_SAVE_ERROR = -21007; //Family_无法保存数据
    public const int FAMILY_UID_HAS_NOT_PERMISSION_ERROR = -21008; //Family_uid_无权限进行该操作
    public const int FAMILY_ID_NOT_MATCH_ERROR = -21009; //Family_联盟ID不匹配
    public const int FAMILY_CREATOR_HAS_ERROR = -21010; //Family_用户已经创建了联盟
    public const int FAMILY_EXIST_ERROR = -21011; //Family_联盟名称已经存在
    public const int FAMILY_BEG_JOIN_ERROR = -21012; //Family_已发起過加入聯盟
    public const int FAMILY_FULL_ERROR = -21013; //Family_联盟已全员满
    public const int FAMILY_FORBIDDEN_JOIN_ERROR = -21014; //Family_联盟禁止申请检查
    public const int FAMILY_JOIN_STAR_NOT_ENOUGH_ERROR = -21015; //Family_愉快星不足
    public const int FAMILY_BEG_LIST_FULL_ERROR = -21016; //Family_联盟申请人数已满
    public const int FAMILY_AGREE_JOIN_ERROR = -21017; //Family_联盟申请茶友已加入其他联盟或自己撤回申请
    public const int FAMILY_QUIT_ERROR = -21018; //Family_联盟退出失败
    public const int FAMILY_NOT_HAS_UID_ERROR = -21029; //Family_联盟不存在uid
    public const int FAMILY_KICKING_ERROR = -21020; //Family_联盟踢人失败
    public const int FAMILY_KICKING_PATRIARCH_ERROR = -21021; //Family_联盟踢人没有权限
    public const int FAMILY_KICKING_MYSELF_ERROR = -21022; //Family_联盟踢人自己错误
    public const int FAMILY_APPOINT_MYSELF_ERROR = -21023; //Family_任命自己错误
    public const int FAMILY_APPOINT_LIMIT_ERROR = -21024; //Family_联盟长老已达上限
    public const int FAMILY_RECRUIT_NOT_PERMISSION_ERROR = -21025; //Family_联盟没有权限进行招募
    public const int FAMILY_RECRUIT_HAD_ERROR = -21026; //Family_本日已招募过
    public const int FAMILY_PATRIARCH_CANT_QUIT_ERROR = -21030; //Family_族长不能退出联盟
    public const int KICKOVERFLOW = -21031;//超过踢人次数
    public const int APPLY = -21032;//申请还在CD时间
    public const int FAMILY_NO_Contri = -21033;//没有食材贡献
    public const int FAMILY_CantGetReward = -21034;//不能领取有的
    public const int FAMILY_Appoint_Zhanglao = -21035;//成为长老玩家过多
    /// <summary>
    /// This code never reaches Error through UnionRequest; Request hands it to the caller's
    /// callback instead.
    /// </summary>
    public const int FAMILY_Apply_lose = -21036;//申请失效错误码

    /// <summary>
    /// The only positive code here, so its key comes out with a minus sign when Error negates it.
    /// </summary>
    public const int FAMILY_ADD_FAMILY_EXCEED = 201043;//玩家加入联盟超额
    
    public  void Error(int msgid)
    {
        string msg = null;
        // The key uses the negated code: -21013 becomes "UI.union.error.21013", while 201043
        // becomes "UI.union.error.-201043".
        string key = string.Format("UI.union.error.{0}",-msgid);
        if (Language.ContainsKey(key))
        {
            msg = Language.GetText(key);
        }
        // msg stays null when the key is missing, so a missing key and empty text both skip the
        // tip.
        if (!string.IsNullOrEmpty(msg))
            TopTip.Show(msg, 2f, null);
    }
}
