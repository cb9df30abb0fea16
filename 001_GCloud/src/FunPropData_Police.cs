using LitJson;

/// <summary>
/// The police card: while it runs, raiders of the player are caught.
/// </summary>
public class FunPropData_Police : FunPropData
{
    public FunPropData_Police(JsonData json) : base(json)
    {
        type = FunPropType.Police;
    }

    protected override UserPropertyData Property
    {
        get { return Global.userData.FunProp_Police; }
    }
}
