using System.Collections;

/// <summary>
/// Prize effect for spins with a bet above 1: the slot's bet text plays its reward animation, then
/// the prize plays as on the normal wheel.
/// </summary>
public class WheelBetEffect : WheelEffect
{
    public override void PlayEffect(Hashtable ht)
    {
        EventCenter.Invoke("WheelPlayBetRewardEffect", ht);
        base.PlayEffect(ht);
    }
}
