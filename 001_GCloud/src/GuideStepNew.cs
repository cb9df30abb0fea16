/// <summary>
/// Ordered tutorial step ids; the numbers are the step values themselves, so reordering or
/// renumbering changes which step a stored value means.
/// </summary>
public class GuideStepNew
{
    public const int Init = 0;  //引导开始
    public const int Build = 1; //引导建筑商店开始
    public const int Build_1 = 2;   //购买海星屋
    public const int Build_2 = 3;   //任意购买建筑
    public const int WheelAnimator = 4;  //转盘动画
    public const int WheelAnimator2 = 5;  //转盘动画2
    public const int WheelAnimator3 = 6;  //转盘动画3
    public const int Build_3 = 7;   //布置所有建筑
    public const int BeAttacked = 8;   //被攻击
    public const int Repair = 9;  //修复建筑
    public const int Attack = 10;    //攻击对手
    public const int Shield = 11;   //护盾
    public const int WheelRating1 = 12;   //评级1
    public const int Revenge = 13;  //我要复仇
    public const int Build_4 = 14;    //增加容量
    public const int Build_5 = 15;  //增加储蓄
    public const int Handbook = 16; //解锁图鉴，图鉴的领取
    public const int WheelRating2 = 17;   //S评级
    public const int Steal = 18;    //搜寻宝物
    public const int WheelMoney = 19; //转盘加钱
}
