/// <summary>
/// Holds the string keys for main-mission task types, one constant per kind of goal, from finishing
/// guide steps and spending energy to owning pets and collecting fish. The Chinese comments say
/// what each key counts. UseEnergy, for example, treats energy spent as uses of star tapping, and
/// ReceiveEnergy counts each time energy is received.
/// </summary>
public class MainMissionType
{
    //完成指定指引步骤(图鉴开启式、骰子站位游戏开启式、骰子站位游戏结局式)
    public const string FinishGuide = "finishGuide";

    //使用点星星次数 为了简单起见，消耗体力视为使用点星星次数
    public const string UseEnergy = "consumeEnergy";

    //进入神殿次数
    public const string PlaySuperWheel = "playMagicWheel";

    //接收体力次数
    public const string ReceiveEnergy = "recvTili";

    //获得金币
    public const string GetMoney = "getMoney";

    //扣除金币
    public const string UseMoney = "cost_money";

    //达到岛屿
    public const string GoNextIsland = "goNext";

    //达到资料页等级
    public const string FinishHandBook = "handBook";

    //解锁射击动作
    public const string UnlockAction = "unLock";

    //通关副本次数
    public const string AttackDungeonByCount = "attackDun";

    //副本造成伤害量
    public const string AttackDungeonByDamage = "damageDun";

    //参与战斗次数
    public const string Attack = "attack";

    //获得首个宠物
    public const string GetPet = "addPet";

    //进行宠物升级
    public const string UpgradePet = "petFeedExp";

    //拥有指定数量宠物
    public const string OwnPet = "getPet";

    //参与射击解救生物次数
    public const string ShootGetReward = "shotGiftBox";

    //竞猜记录
    public const string UseBet = "useBetPlay";

    //矿山升级
    public const string UpgradeMine = "buyMiner";

    //改变命运
    public const string ChangeFate = "changeFate";

    //命运战聊天记录
    public const string ChatInFate = "chatFate";

    //收集鱼
    public const string CollectFish = "collectFish";
}
