/// <summary>
/// Holds the string keys that reward JSON uses for each property and lazily builds the array of all
/// keys that PropertyUtils.GetText accepts. Every constant appears in that array, ShotBirdProp as
/// its literal value, so a reward key that is missing from the array is ignored when text is built.
/// </summary>
public class PropertyNames
{
    public const string Heart = "heart";
    public const string Fish = "fish";
    public const string Speaker = "speaker";
    public const string Vip = "vip";
    public const string Wanted = "tongjiling";
    public const string Money = "money";
    public const string Energy = "tili";
    public const string Summon = "summon";
    public const string Shell = "dungeongun";
    public const string Diamond = "diamond";
    public const string Piece = "piece";
    public const string MiniShield = "miniShield";
    public const string Broken = "broken";
    public const string ShotBird = "snowBall";
    public const string MagicStick = "magicBottle";
    public const string PowPic = "powPic";
    public const string FunProp_Mercy = "mercy";//放生卷轴
    public const string FunProp_Police = "police";//永久警察
    public const string FunProp_Protect = "umbrella";
    public const string ShotBirdProp = "baby";//打靶小鸟道具
    
    /// <summary>
    /// Built on the first call; the same array instance is returned on every later call.
    /// </summary>
    private static string[] _names = null;
    public static string[] GetPropertyNames()
    {
        if (_names == null)
        {
            // GetText walks the JSON keys rather than this array, so the order here does not
            // affect output order.
            _names = new string[] 
            { 
                PropertyNames.Heart, 
                PropertyNames.Fish, 
                PropertyNames.Speaker, 
                PropertyNames.Vip, 
                PropertyNames.Wanted, 
                PropertyNames.Money, 
                PropertyNames.Energy, 
                PropertyNames.Summon, 
                PropertyNames.Shell,
                PropertyNames.Diamond,
                PropertyNames.Piece, 
                PropertyNames.MiniShield,
                PropertyNames.Broken,
                PropertyNames.ShotBird,
                PropertyNames.MagicStick,
                PropertyNames.FunProp_Mercy,
                PropertyNames.FunProp_Police,
                PropertyNames.FunProp_Protect,
                PropertyNames.PowPic,
                "baby",//打靶小鸟道具奖励时的字段,解析时做特殊处理
            };
        }
        return _names;
    }
}
