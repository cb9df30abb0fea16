/*
 * Checks that FriendShareResult's IsSucc accessors run their own bodies until static hook fields
 * hold delegates, after which all instances, including ones made earlier, call the delegates
 * instead. Patch sets a hook by reflection, and the finally block clears both hooks so later code
 * sees the plain property again.
 */
using System.Collections.Generic;
using System.Reflection;
using Xunit;

public class HotfixTests
{
    // The script runtime patches a member by setting its static hook field, as xLua's hotfix does.
    private static void Patch(string hook, object patch)
    {
        typeof(FriendShareResult).GetField(hook, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, patch);
    }

    [Fact]
    public void HookedPropertyRunsItsOwnBodyUntilAPatchIsSetThenThePatchRunsInstead()
    {
        FriendShareResult plain = new FriendShareResult();
        plain.IsSucc = true;
        Assert.True(plain.IsSucc);

        List<object> seen = new List<object>();
        Patch("__Hitfix0_get_IsSucc", new XLua.__Gen_Hotfix_Delegate1(self => { seen.Add(self); return false; }));
        Patch("__Hitfix0_set_IsSucc", new XLua.__Gen_Hotfix_Delegate34((self, value) => seen.Add(value)));
        try
        {
            FriendShareResult patched = new FriendShareResult();
            patched.IsSucc = true;
            Assert.False(patched.IsSucc);
            Assert.False(plain.IsSucc);
            // In call order: the setter hook records the value true, then each getter hook records
            // the instance it was called on, first patched and then plain.
            Assert.Equal(new object[] { true, patched, plain }, seen);
        }
        finally
        {
            Patch("__Hitfix0_get_IsSucc", null);
            Patch("__Hitfix0_set_IsSucc", null);
        }
        Assert.True(plain.IsSucc);
    }
}
