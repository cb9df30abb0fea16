/*
 * Replays two shield effects by deactivating and then reactivating their objects, and extends the
 * wheel item with a bet multiplier.
 */
using DG.Tweening;
using UnityEngine;

public class BetAnimationClip : MonoBehaviour
{
    /// <summary>
    /// 展示形式的金色奔跑的盾牌
    /// </summary>
    [SerializeField]
    private GameObject shieldShow;
    /// <summary>
    /// 内嵌式盾牌
    /// </summary>
    [SerializeField]
    private GameObject shieldInset;

    private void ShieldShowEffect()
    {
        // Turning the object off first makes the reactivation fire OnDisable/OnEnable again, even
        // if the shield is already showing.
        shieldShow.SetActive(false);
        shieldShow.SetActive(true);
    }

    private void ShieldInsetEffect()
    {
        // Places the inset shield at this object's position before replaying it.
        shieldInset.transform.position = transform.position;
        shieldInset.SetActive(false);
        shieldInset.SetActive(true);
    }
}

public class BetItemData : WheelItem
{
    public int multiple;
    public BetItemData(int id,string type,long value,int multiple) : base(id, type, value)
    {
        this.value = value;
        this.id = id;
        this.type = type;
        this.multiple = multiple;
    }
}
