/*
 * Unity component that, on Awake, stores itself in the static Instance property, so a
 * later-awakened instance replaces an earlier one.
 */
using UnityEngine;

public class AdjustDelegate : MonoBehaviour
{
    public static AdjustDelegate Instance { get; private set; }
    void Awake()
    {
        Instance = this;
    }

    // 设置订单收入
    public void SetRevenue(double amount)
    {

    }

    // 设置订单货币
    public void SetCurrency(string currency)
    {

    }
}
