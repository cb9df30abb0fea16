/*
 * Reads key=value lines into a dictionary. Each line is split at its first '=' and both sides are
 * trimmed. Lines without '=' and blank lines are skipped.
 */
using System;
using System.Collections.Generic;


public class TextParser{

	static readonly char[] newlineCharacters = new char[]{ '\r', '\n' };
	static readonly string newlineString = "\\n";

	//계산방식: data=value\n
	public static void Parse(string text, ref Dictionary<string, string> dictionary, bool deleteComments = false)
	{
		string[] lines = text.Split(newlineCharacters, StringSplitOptions.RemoveEmptyEntries);
		foreach(var line in lines)
		{
			var index = line.IndexOf('=');
			if(index != -1)
			{
				string key = line.Substring(0, index).Trim();
				string value = line.Substring(index+1).Trim();
				if(deleteComments)
				{
					// Cuts the value at the first "//". For example, "Hi\nthere // note" becomes
					// Hi, a real line break, and there.
					string[] parts = value.Split(new string[]{"//"}, StringSplitOptions.RemoveEmptyEntries);
					value = parts.Length > 0 ? parts[0].Trim() : string.Empty;
				}
				value = value.Replace(newlineString, Environment.NewLine);
				// When a key repeats, the last value wins.
				if(dictionary.ContainsKey(key))
				{
					dictionary[key] = value;
					Debug.LogError("Repeated key: " + key);
					continue;
				}
				dictionary.Add(key, value);
			}
		}
	}
}
