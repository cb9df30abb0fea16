// Stand-in for the script runtime's native Lua API class (XLua.LuaDLL.Lua), named only by a using alias in the generated code; nothing runs scripts.
namespace XLua.LuaDLL
{
    public static class Lua
    {
    }
}
