/*
 * Tests whether a string equals any of the given values, each cast to string.
 */
using UnityEngine;

public static class CustomExtensions{

	public static bool EqualsAny(this string s, params object[] values)
	{
		foreach(object obj in values)
		{
			if(s == (string)obj)
				return true;
		}
		return false;
	}

}
