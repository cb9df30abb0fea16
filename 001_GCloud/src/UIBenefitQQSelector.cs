/// <summary>
/// QQ privilege gift screen where the player picks the gift of the QQ member level.
/// </summary>
public class UIBenefitQQSelector : UIBenefitPanel<UIBenefitQQSelector>
{
    public static void Show()
    {
        CoroutineProxy.Start(ShowPanel("Benefit/UI_BenefitQQSelector"));
    }
}
