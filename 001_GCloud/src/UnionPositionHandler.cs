/// <summary>
/// String values for the type field of position system messages; matching is case-sensitive, so
/// "quit", "up" and "down" are lowercase while the others are not.
/// </summary>
public class UnionPositionHandler
{
    public const string Kicking = "Kicking"; // 踢出联盟 —  （自己 需要给前面 加上#）   踢出玩家 —  名字已被#（玩家名字）#踢出联盟   
    public const string Quit = "quit"; // 退出联盟 —  名字已退出#联盟名字#   
    public const string Appoint = "Appoint"; // 变更权限 —  #自己的权限#任命#目标玩家名字#为#目标玩家权限#    
    public const string AgreeJoin = "AgreeJoin"; // 加入联盟 —       
    public const string Up = "up"; //升级权限
    public const string Down = "down"; //降级权限
}
