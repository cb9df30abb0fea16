/*
 * Carries an attack reply, and whether it triggered a protect prop, to the play-attack handler;
 * the XLua constructor delegate, if set, runs after both fields are assigned.
 */
using LitJson;

public class StartPlayAttackParams
{
    public JsonData attackResultJson;
    public bool isTriggerProtectProp;

    private static XLua.__Gen_Hotfix_Delegate132 _c__Hitfix0_ctor;

    public StartPlayAttackParams(JsonData resultJson, bool triggerProtectProp)
    {
        this.attackResultJson = resultJson;
        this.isTriggerProtectProp = triggerProtectProp;

        if (StartPlayAttackParams._c__Hitfix0_ctor != null)
        {
            StartPlayAttackParams._c__Hitfix0_ctor(this, resultJson, triggerProtectProp);
        }
    }
}
