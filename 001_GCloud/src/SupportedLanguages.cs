/*
 * Holds the game's language names, the languages each platform offers, and lookups from a language
 * name to a server locale code and from Unity's SystemLanguage to a language name. The static
 * constructor fills the lists and maps and picks List for Global.platform through GetList.
 * GetAllChars builds the character set for a language from a shared ASCII base plus per-language
 * extras.
 */
using System.Collections.Generic;
using UnityEngine;

public static class SupportedLanguages
{
	public const string English = "English";

	public const string Chinese = "Chinese";

	public const string ChineseTraditional = "ChineseTraditional";

	public const string Dutch = "Dutch";

	public const string German = "German";

	public const string French = "French";

	public const string Indonesian = "Indonesian";

	public const string Italian = "Italian";

	public const string Japanese = "Japanese";

	public const string Korean = "Korean";

	public const string KoreanEA = "KoreanEA";

	public const string Norwegian = "Norwegian";

	public const string Polish = "Polish";

	public const string Portuguese = "Portuguese";

	public const string Russian = "Russian";

	public const string Spanish = "Spanish";

	public const string Swedish = "Swedish";

	public const string Thai = "Thai";

	public const string Turkish = "Turkish";

	public const string Vietnamese = "Vietnamese";

	public static string[] AladinList;

	public static string[] OasisList;

	public static string[] TencentList;

	public static string[] List;

	public static string[] All;

	public static Dictionary<string, string> ServerMap;

	public static Dictionary<SystemLanguage, string> SystemMap;

	static SupportedLanguages()
	{
		ServerMap = new Dictionary<string, string>();
		SystemMap = new Dictionary<SystemLanguage, string>();
		// All lists the three languages that every platform list draws from.
		All = new string[3] { English, ChineseTraditional, Chinese };
		AladinList = new string[1] { English };
		OasisList = new string[2] { English, ChineseTraditional };
		TencentList = new string[1] { Chinese };
		// Must come after the platform arrays are assigned, because GetList returns those fields
		// and would otherwise hand back null.
		List = GetList(Global.platform);
		ServerMap[English] = "en-US";
		ServerMap[Chinese] = "zh-CN";
		ServerMap[ChineseTraditional] = "zh-TW";
		ServerMap[Dutch] = "nl-NL";
		ServerMap[German] = "de-DE";
		ServerMap[French] = "fr-FR";
		ServerMap[Indonesian] = "id-ID";
		ServerMap[Italian] = "it-IT";
		ServerMap[Japanese] = "ja-JP";
		ServerMap[Korean] = "ko-KR";
		// KoreanEA shares the Korean server code, and no SystemLanguage maps to it, so it is
		// reached only by name.
		ServerMap[KoreanEA] = "ko-KR";
		ServerMap[Norwegian] = "no-NO";
		ServerMap[Polish] = "pl-PL";
		ServerMap[Portuguese] = "pt-PT";
		ServerMap[Russian] = "ru-RU";
		ServerMap[Spanish] = "es-ES";
		ServerMap[Swedish] = "sv-SE";
		ServerMap[Turkish] = "tr-TR";
		ServerMap[Thai] = "th-TH";
		ServerMap[Vietnamese] = "vi-VN";
		SystemMap[SystemLanguage.English] = English;
		// Both Chinese and ChineseSimplified resolve to the simplified Chinese name.
		SystemMap[SystemLanguage.Chinese] = Chinese;
		SystemMap[SystemLanguage.ChineseSimplified] = Chinese;
		SystemMap[SystemLanguage.ChineseTraditional] = ChineseTraditional;
		SystemMap[SystemLanguage.Dutch] = Dutch;
		SystemMap[SystemLanguage.German] = German;
		SystemMap[SystemLanguage.French] = French;
		SystemMap[SystemLanguage.Indonesian] = Indonesian;
		SystemMap[SystemLanguage.Italian] = Italian;
		SystemMap[SystemLanguage.Japanese] = Japanese;
		SystemMap[SystemLanguage.Korean] = Korean;
		SystemMap[SystemLanguage.Norwegian] = Norwegian;
		SystemMap[SystemLanguage.Polish] = Polish;
		SystemMap[SystemLanguage.Portuguese] = Portuguese;
		SystemMap[SystemLanguage.Russian] = Russian;
		SystemMap[SystemLanguage.Spanish] = Spanish;
		SystemMap[SystemLanguage.Swedish] = Swedish;
		SystemMap[SystemLanguage.Turkish] = Turkish;
		SystemMap[SystemLanguage.Thai] = Thai;
		SystemMap[SystemLanguage.Vietnamese] = Vietnamese;
	}

	public static string GetAllChars(string language)
	{
		// Base set shared by every language: the control characters from bell through carriage
		// return, then the printable ASCII range from space to tilde.
		string text = "\a\b\t\n\v\f\r !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~";
		switch (language)
		{
		case English:
			text += "©";
			break;
		case German:
			text += "©ÄÖÜäöüß";
			break;
		case Thai:
			text += "";
			break;
		case Vietnamese:
			// Vietnamese appends the largest extra set, including its precomposed vowels with tone
			// marks.
			text += "¡¢£¤¥¦§¨©ª«¬\u00ad®°±²³´¶¸¹º»¿ÀÁÂÃÄÅÆÇÈÉÊËÌÍÎÏÐÑÒÓÔÕÖ×ØÙÚÛÜÝÞßàáâãäåæçèéêëìíîïðñòóôõö÷øùúûüýþÿĆćČčĐđĞğİıŁłŒœŞşŠšŸŽžƒˆˇˈˉ˘˙˚˛˜˝∆Ωμπ–—‘’‚“”„†‡•…‰‹›⁄₣™∂∏∑−√∞∫╟╠╡╢╣╤╥╦╧╨╩╪╫◊○●◘◙\uf001\uf002₫\u00ad\u00a0·ĂăĨĩŨũƠơƯưẠạẢảẤấẦầẨẩẪẫẬậẮắẰằẲẳẴẵẶặẸẹẺẻẼẽẾếỀềỂểỄễỆệỈỉỊịỌọỎỏỐốỒồỔổỖỗỘộỚớỜờỞởỠỡỢợỤụỦủỨứỪừỬửỮữỰựỲỳỴỵỶỷỸỹ";
			break;
		case Indonesian:
			text += "©";
			break;
		default:
			text += string.Empty;
			break;
		}
		return text;
	}

	/// <summary>
	/// Maps a platform to its offered languages. Brarolia uses AladinList, and any platform not
	/// listed returns null rather than an empty array.
	/// </summary>
	public static string[] GetList(Platform platform)
	{
		string[] result = null;
		switch (platform)
		{
		case Platform.Brarolia:
			result = AladinList;
			break;
		case Platform.Oasis:
			result = OasisList;
			break;
		case Platform.Tencent:
			result = TencentList;
			break;
		}
		return result;
	}
}
