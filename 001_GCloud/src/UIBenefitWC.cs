/// <summary>
/// WeChat privilege gift screen.
/// </summary>
public class UIBenefitWC : UIBenefitPanel<UIBenefitWC>
{
    public static void Show()
    {
        CoroutineProxy.Start(ShowPanel("Benefit/UI_BenefitWC"));
    }
}
