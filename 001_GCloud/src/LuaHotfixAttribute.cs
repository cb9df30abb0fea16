using System;

/// <summary>
/// The game's own marker for members that a script patch may replace; nothing reads it at run time.
/// </summary>
public class LuaHotfixAttribute : Attribute
{
}
