using UnityEngine;
using System.Collections;


/// <summary>
/// Replaces "{key}" with the value's ToString for each table entry.
/// </summary>
public class StringTemplate {
	
	//Parse template string with specified parameters.
	public static string Parse(string tpl, Hashtable ht){
		foreach(DictionaryEntry de in ht){
			// Entries are applied in table order, so a value that itself contains "{other}" may or
			// may not be replaced; a null value throws.
			tpl = tpl.Replace("{" + de.Key.ToString() + "}", de.Value.ToString() );					
		}
		return tpl;
	}
	
}
