using LitJson;

/// <summary>
/// The mercy card: while it runs, attacks on the player are turned away.
/// </summary>
public class FunPropData_Mercy : FunPropData
{
    public FunPropData_Mercy(JsonData json) : base(json)
    {
        type = FunPropType.Mercy;
    }

    protected override UserPropertyData Property
    {
        get { return Global.userData.FunProp_Mercy; }
    }
}
