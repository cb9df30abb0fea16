/// <summary>
/// WeChat privilege gift screen: the QQ gift screen on its own prefab. A player signs in with one
/// of the two, so the two screens never stand side by side.
/// </summary>
public class UIBenefitWC : UIBenefitQQ
{
    public new static void Show()
    {
        CoroutineProxy.Start(ShowPanel("Benefit/UI_BenefitWC"));
    }
}
