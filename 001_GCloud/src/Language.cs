/*
 * A UI component that fills a Unity Text from a static table of localized strings and styles it
 * with a font and a shadow or outline. The same table also holds its font settings. The static
 * Initialize loads the table once per language. It prefers a cached file under persistentDataPath,
 * but only while that file's "Language.version" entry equals Global.fullVersion; otherwise it
 * deletes the file and parses the built-in resource. SpecialLanguage overrides are merged in
 * either way, then font configs and the effect colour map are built. Awake calls Initialize before
 * SetFont and SetEffectType, since both read the static arrays it fills.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("Brarolia/Language")]
[RequireComponent(typeof(Text))]
public class Language : MonoBehaviour
{
    /// <summary>
    /// Trimmed in Awake. When null or empty, the Text content stays as authored, and its overflow
    /// modes change only if wrap is set.
    /// </summary>
    public string key;
    /// <summary>
    /// Its int value indexes fonts and the parallel config arrays. A value with no configured slot
    /// skips all font changes, for example DoNotChange (10) when there are fewer than eleven
    /// Config.Font entries.
    /// </summary>
    public FontType font;
    /// <summary>
    /// Values below 100 produce a Shadow, and 100 and above an Outline; None adds no effect
    /// component.
    /// </summary>
    public TextEffectType effect;
    /// <summary>
    /// Used only as the effect colour of ShadowCustom and OutlineCustom, never as the text colour.
    /// </summary>
    public Color color = Color.black;

    /// <summary>
    /// When true, Awake sets horizontal wrapping even if key is empty.
    /// </summary>
    public bool wrap = false;
    
    Text text;

    /// <summary>
    /// One slot per Config.Font entry, filled by ParseFonts. A null slot means SetFont keeps the
    /// Text's current font.
    /// </summary>
    public static Font[] fonts;

    /// <summary>
    /// Parallel to fonts and filled from the same JSON entry: the "style" string checked against
    /// FontSytleType.
    /// </summary>
    static string[] styleTypes;
    
    /// <summary>
    /// Parallel to fonts, and multiplied into the outline distance by SetEffectType.
    /// </summary>
    static float[] outlineRates;

    /// <summary>
    /// Parallel to fonts, and multiplied into Text.lineSpacing by SetFont.
    /// </summary>
    static float[] lineSpacingRates;

    /// <summary>
    /// Config entries with this font name are not loaded from Resources, and their fonts slot stays
    /// null.
    /// </summary>
    public static string defaultFontName = "Arial";

    /// <summary>
    /// Survives re-initialization, so switching language does not reload a font already requested.
    /// A failed load is cached as null, so the error is logged only the first time.
    /// </summary>
    static Dictionary<string, Font> loadedFont = new Dictionary<string, Font>();

    /// <summary>
    /// Replaced with a new instance by the CurrentLanguage setter, and filled again by the next
    /// Initialize.
    /// </summary>
    static Dictionary<string, string> dictionary = new Dictionary<string, string>();

    /// <summary>
    /// Filled by CreatEffectMap. None, ShadowCustom and OutlineCustom have no entry.
    /// </summary>
    static Dictionary<TextEffectType, Color> effectMap = new Dictionary<TextEffectType, Color>();

    /// <summary>
    /// The accepted values of a font's "style" field; any other value makes SetFont log an error.
    /// </summary>
    static class FontSytleType
    {
        public const string DoNotChange = "DoNotChange";
        public const string AlwaysNormal = "AlwaysNormal";
        public const string AlwaysBlod = "AlwaysBold";
    }
    public enum FontType
    {
        DefaultFont,
        LightFont,
        NumberFont,
        InputFont,

        DoNotChange = 10,

    }

    /// <summary>
    /// The number encodes the kind of effect: values under 100 are shadows and values of 100 or
    /// more are outlines.
    /// </summary>
    public enum TextEffectType
    {
        None,

        ShadowBlue = 51,
        ShadowYellow,
        ShadowRed = 54,

        ShadowCustom = 99,

        OutlineBrown = 101,
        OutlineGreen,
        OutlineOrange,
        OutlineBlue,
        OutlineRed = 106,
        OutlineWhite = 109,

        OutlineCustom = 10000,
    }

    /// <summary>
    /// Order matters: Initialize must fill the static font arrays before SetFont reads them, and
    /// SetFont needs text assigned first.
    /// </summary>
    void Awake()
    {
        Initialize();

        text = gameObject.GetComponent<Text>();

        SetFont(font);

        SetEffectType(effect);

        if (key != null)
        {
            key = key.Trim();
        }

        if (wrap)
        {
            text.horizontalOverflow = HorizontalWrapMode.Wrap;
            text.verticalOverflow = VerticalWrapMode.Overflow;
        }
        else if (!string.IsNullOrEmpty(key))
        {
            text.horizontalOverflow = HorizontalWrapMode.Overflow;
            text.verticalOverflow = VerticalWrapMode.Overflow;
        }

        if (!string.IsNullOrEmpty(key)) {
            
            string txt = GetText(key);
            // Text wrapped whole in a size tag also sets Text.fontSize. The tag itself stays in
            // the string for rich text.
            if(txt.StartsWith("<size=") && txt.EndsWith("</size>"))
            {
                // Reads the digits between "<size=" and the first ">", so "<size=36>" gives 36.
                int fontSize = Convert.ToInt32(txt.Substring(6, txt.IndexOf('>') - 6));
                text.fontSize = fontSize;
            }

            text.text = txt;
        }
    }

    /// <summary>
    /// The type is stored before the null check, so the value Awake later applies is the one last
    /// passed here.
    /// </summary>
    public void SetEffectType(TextEffectType type)
    {
        this.effect = type;

        if(this.text == null) {
            return;
        }

        // Outline scale comes from the font config. It stays 1 when the font index has no config
        // slot.
        float rate = 1f;
        int iF = (int)font;
        if (iF < fonts.Length && iF >= 0)
        {
            rate = outlineRates[iF];
        }

        if(effect != TextEffectType.None)
        {
            Color effectColor;

            switch(effect)
            {
                case TextEffectType.OutlineCustom:
                case TextEffectType.ShadowCustom:
                    effectColor = color;
                    break;
                default:
                    // For an unmapped type, effectColor keeps its default of all-zero colour,
                    // which is transparent black.
                    effectMap.TryGetValue(effect, out effectColor);
                    break;
            }
            
            int value = (int)effect;

            if (value < 100)
            {
                Vector2 shadowDistance = GetShadowDistance(this.text.fontSize);

                // An existing Shadow is reused, so repeated calls update one component instead of
                // stacking new ones.
                Shadow shadow = gameObject.GetComponent<Shadow>();
                if(shadow == null)
                {
                    shadow = gameObject.AddComponent<Shadow>();
                }

                shadow.effectColor = effectColor;
                shadow.effectDistance = shadowDistance;
            }
            else
            {
                Vector2 distance = GetOutlineDistance(this.text.fontSize, rate);

                // Likewise, an existing Outline is reused rather than a second one being added.
                Outline outline = gameObject.GetComponent<Outline>();
                if(outline == null)
                {
                    outline = gameObject.AddComponent<Outline>();
                }

                outline.effectColor = effectColor;
                outline.effectDistance = distance;
            }
        }
    }

    // Greys the shadow or outline of a disabled button's text; false restores the effect colour.
    public bool grey
    {
        set
        {
            SetEffectType(effect);
            Shadow shadow = GetComponent<Shadow>();
            if (value && shadow != null)
            {
                shadow.effectColor = Color.grey;
            }
        }
    }

    /// <summary>
    /// Precondition: Initialize has run and text is assigned, because fonts and text are read
    /// without null checks.
    /// </summary>
    public void SetFont(FontType type)
    {
        this.font = type;

        int iF = (int)font;
        if (iF < fonts.Length && iF >= 0)
        {
            // This scales the spacing rather than setting it: 1 × 1.2 gives 1.2, and a second call
            // with the same index gives 1.44.
            text.lineSpacing *= lineSpacingRates[iF];
            if (fonts[iF] != null)
            {
                this.text.font = fonts[iF];
            }

            string style = styleTypes[iF];
            switch (style)
            {
                case FontSytleType.AlwaysNormal:
                    text.fontStyle = UnityEngine.FontStyle.Normal;
                    break;
                case FontSytleType.AlwaysBlod:
                    text.fontStyle = UnityEngine.FontStyle.Bold;
                    break;
                case FontSytleType.DoNotChange:
                    break;
                default:
                    Debug.LogError(string.Format("[Language] Config.Font{0} is not correct.", iF));
                    break;
            }
        }
    }

    /// <summary>
    /// Reset only by the CurrentLanguage setter.
    /// </summary>
    static bool isInitialized = false;

    static string versionKey = "Language.version";
    public static void Initialize()
    {
        if (isInitialized)
        {
            return;
        }

        if (Debug.enabled)
        {
            Debug.Log("[Localization]：当前语言为:" + CurrentLanguage);
        }

        // The flag is set before loading, so a load that logs an error or throws is not retried
        // until the language changes.
        isInitialized = true;
        // The cached file sits at persistentDataPath/Localization/<language>/Language.txt.
        string path = Path.Combine(Application.persistentDataPath, "Localization");
        path = Path.Combine(path, CurrentLanguage);
        path = Path.Combine(path, "Language.txt");

        bool useAssetText = true;

        if (File.Exists(path))
        {
            string text = File.ReadAllText(path);
            text = SpecialLanguage.ReplaceTexts(text);
            TextParser.Parse(text, ref dictionary, false);

            // Platform and language overrides from SpecialLanguage are merged over the parsed
            // file.
            Utils.MergeDictionary(dictionary, SpecialLanguage.GetTexts(), true);

            string oldVersion = string.Empty;
            // A missing version entry counts as an empty string, which differs from any non-empty
            // Global.fullVersion.
            if (!dictionary.ContainsKey(versionKey))
            {
                oldVersion = string.Empty;
            }
            else
            {
                oldVersion = dictionary[versionKey];
            }

            string currentVersion = Global.fullVersion;
            if (oldVersion != currentVersion)
            {
                useAssetText = true;
                // A stale cache is deleted and the table emptied, so the built-in resource is
                // parsed into a clean table.
                File.Delete(path);
                dictionary.Clear();
            }
            else
            {
                useAssetText = false;
            }
        }

        if (useAssetText)
        {
            // The built-in resource lives at Resources path Localization/<language>/Language.
            TextAsset asset = Resources.Load<TextAsset>(string.Format("Localization/{0}/Language", CurrentLanguage));
            if (asset != null)
            {
                string text = asset.text;
                text = SpecialLanguage.ReplaceTexts(text);
                TextParser.Parse(text, ref dictionary, false);

                Utils.MergeDictionary(dictionary, SpecialLanguage.GetTexts(), true);
            }
            else
            {
                Debug.LogError("[Language] Read file failed.");
            }
            Resources.UnloadAsset(asset);
            asset = null;
        }

        // Both steps run after whichever source was loaded, so they read the final merged table.
        ParseFonts();
        CreatEffectMap();
    }

    /// <summary>
    /// Each Config.FontN value is JSON with name, style, outline and lineSpacing fields. A missing
    /// field defaults to an empty string or 0.
    /// </summary>
    static void ParseFonts()
    {
        string[] fontConfigs = GetArray("Config.Font");
        // With no Config.Font0 entry all four arrays are empty. SetFont then does nothing, and
        // SetEffectType uses a rate of 1.
        int lenght = fontConfigs.Length;

        fonts = new Font[lenght];
        styleTypes = new string[lenght];
        outlineRates = new float[lenght];
        lineSpacingRates = new float[lenght];
        for (int i = 0; i < lenght; i++)
        {
            JsonData jsonData = JsonMapper.ToObject(fontConfigs[i]);

            string fontName = JsonUtils.GetString(jsonData, "name", string.Empty);
            if (loadedFont.ContainsKey(fontName))
            {
                fonts[i] = loadedFont[fontName];
            }
            else
            {
                if (fontName == defaultFontName)
                {
                    fonts[i] = null;
                }
                else
                {
                    fonts[i] = loadedFont[fontName] = Resources.Load<Font>("Fonts/" + fontName);

                    if (fonts[i] == null)
                    {
                        Debug.LogError(string.Format("[Language] Font[{0}] doesn't exist.", fontName));
                    }
                }
            }

            styleTypes[i] = JsonUtils.GetString(jsonData, "style", string.Empty);

            outlineRates[i] = JsonUtils.GetFloat(jsonData, "outline", 0);

            lineSpacingRates[i] = JsonUtils.GetFloat(jsonData, "lineSpacing", 0);
        }
    }

    /// <summary>
    /// Never returns null: a missing or empty entry gives an empty string and a warning.
    /// </summary>
    public static string GetText(string key)
    {
        string text;
        if (!dictionary.TryGetValue(key, out text) || string.IsNullOrEmpty(text))
        {
            Debug.LogWarning("[Language]The key \"" + key + "\"doesn't exist or is empty.");
            text = string.Empty;
        }

        // On that platform, the [WX/QQ] placeholder becomes one of two literal names, chosen by
        // whether Global.loginType is 4.
        if(Global.platform == Platform.Tencent)
        {
            text = text.Replace("[WX/QQ]", Global.loginType == 4 ? "微信" : "QQ");
        }
        
        return text;
    }

    /// <summary>
    /// A key that is present but empty still returns true, with an empty string.
    /// </summary>
    public static bool TryGetText(string key, out string text)
    {
        if (ContainsKey(key))
        {
            text = GetText(key);
            return true;
        }
        text = null;
        return false;
    }

    /// <summary>
    /// Collects key0, key1 and so on, stopping at the first absent index. With Config.Font0,
    /// Config.Font1 and Config.Font3 present, only two entries are returned.
    /// </summary>
    public static string[] GetArray(string key)
    {
        List<string> temp = new List<string>();
        int index = 0;
        string subKey = key + index;
        while (ContainsKey(subKey))
        {
            temp.Add(GetText(subKey));
            index++;
            subKey = key + index;
        }
        return temp.ToArray();
    }

    public static bool ContainsKey(string key)
    {
        return dictionary.ContainsKey(key);
    }

    static string mCurrentLanauage;
    /// <summary>
    /// The language is resolved once and cached. The order is the saved "User.Language" preference,
    /// then the system language mapped through SupportedLanguages.SystemMap and present in
    /// SupportedLanguages.List, then a supported Chinese variant, then English if listed, else the
    /// first listed language.
    /// </summary>
    public static string CurrentLanguage
    {
        get
        {
            if (string.IsNullOrEmpty(mCurrentLanauage))
            {
                mCurrentLanauage = PlayerPrefs.GetString("User.Language", string.Empty);

                if (string.IsNullOrEmpty(mCurrentLanauage))
                {
                    SystemLanguage systemLanguage = Application.systemLanguage;
                    // When Unity reports Unknown, the language is asked of NativeInterface
                    // instead.
                    if (systemLanguage == SystemLanguage.Unknown)
                    {
                        systemLanguage = NativeInterface.GetSystemLanguage();
                    }

                    if(!SupportedLanguages.SystemMap.TryGetValue(systemLanguage, out mCurrentLanauage) || Array.IndexOf(SupportedLanguages.List, mCurrentLanauage) < 0)
                    {
                        SystemLanguage[] languages = new SystemLanguage[] { SystemLanguage.Chinese, SystemLanguage.ChineseSimplified, SystemLanguage.ChineseTraditional };

                        if(Array.IndexOf(languages, systemLanguage) >= 0)
                        {
                            foreach (var item in languages)
                            {
                                // Chinese variants are tried in order; the first supported match
                                // is used.
                                if(SupportedLanguages.SystemMap.TryGetValue(item, out mCurrentLanauage) && Array.IndexOf(SupportedLanguages.List, mCurrentLanauage) >= 0)
                                {
                                    return mCurrentLanauage;
                                }
                            }
                        }

                        if (Array.IndexOf(SupportedLanguages.List, "English") >= 0)
                        {
                            mCurrentLanauage = "English";
                        }
                        else
                        {
                            mCurrentLanauage = SupportedLanguages.List[0];
                        }
                    }
                }
            }
            return mCurrentLanauage;
        }
        // The setter drops the table and the init flag and saves the choice, but it does not
        // reload anything. Text already shown keeps its value until Initialize and GetText run
        // again.
        set
        {
            mCurrentLanauage = value;

            isInitialized = false;

            dictionary = new Dictionary<string, string>();

            PlayerPrefs.SetString("User.Language", mCurrentLanauage);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// The distance grows with font size, clamped from 1.5 to 4, then scaled by rate. For example,
    /// 40 / 20 = 2 gives (2, 2) at rate 1, and size 100 clamps to (4, 4).
    /// </summary>
    static Vector2 GetOutlineDistance(int fontSize, float rate)
    {
        return Vector2.one * Mathf.Clamp(fontSize / 20f, 1.5f, 4f) * rate;
    }

    /// <summary>
    /// The shadow falls down-left, scaled by size / 32 clamped from 0.5 to 1.5. For example, size
    /// 32 gives (-1, -1.5), and size 64 clamps to (-1.5, -2.25).
    /// </summary>
    static Vector2 GetShadowDistance(int fontSize)
    {
        return new Vector2(-1, -1.5f) * Mathf.Clamp(fontSize / 32f, 0.5f, 1.5f);
    }

    /// <summary>
    /// Rebuilt on every Initialize; the entries are only overwritten with the same colours.
    /// </summary>
    static void CreatEffectMap()
    {
        // Shadow
        effectMap[TextEffectType.ShadowBlue] = new Color32(0, 52, 96, 154);
        effectMap[TextEffectType.ShadowYellow] = new Color32(174, 97, 1, 154);
        effectMap[TextEffectType.ShadowRed] = new Color32(162, 69, 76, 154);

        // Outline
        effectMap[TextEffectType.OutlineBrown] = new Color32(185, 81, 0, 255);
        effectMap[TextEffectType.OutlineGreen] = new Color32(51, 151, 7, 255);
        effectMap[TextEffectType.OutlineOrange] = new Color32(226, 89, 6, 255);
        effectMap[TextEffectType.OutlineBlue] = new Color32(45, 92, 158, 255);
        effectMap[TextEffectType.OutlineRed] = new Color32(219, 64, 61, 255);
        effectMap[TextEffectType.OutlineWhite] = new Color32(255, 255, 255, 255);
    }
}
