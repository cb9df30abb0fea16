// Stand-in for the script runtime's configuration attributes (XLua): markers read only by its code generator, so they do nothing here.
using System;

namespace XLua
{
    public enum HotfixFlag
    {
        Stateless = 0,
    }

    public enum GenFlag
    {
        No = 0,
    }

    public class HotfixAttribute : Attribute
    {
        public HotfixAttribute(HotfixFlag flag = HotfixFlag.Stateless)
        {
        }
    }

    public class HotfixDelegateAttribute : Attribute
    {
    }

    public class CSharpCallLuaAttribute : Attribute
    {
    }

    public class LuaCallCSharpAttribute : Attribute
    {
        public LuaCallCSharpAttribute(GenFlag flag = GenFlag.No)
        {
        }
    }

    public class BlackListAttribute : Attribute
    {
    }

    public class DoNotGenAttribute : Attribute
    {
    }
}
