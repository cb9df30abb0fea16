using UnityEngine;

/// <summary>
/// 攻击状态 
/// </summary>
public enum AttackStatus
{
    /// <summary>
    /// Values run 0 to 7 in declared order, from Inactive to Backing.
    /// </summary>
    Inactive,   //不可用
    Prepare,    //准备中
    Ready,      //可攻击
    Shooting,   //射击中
    Flying,     //飞行中
    FlyComplete,//飞行完成
    Shooted,    //到达目的地
    Backing,    //返回中
}
