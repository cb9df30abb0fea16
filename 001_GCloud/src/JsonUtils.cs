/*
 * Lenient readers for LitJson JsonData values. The To methods turn one node into a number, string
 * or bool: they use the node's own type when it matches, and otherwise they parse its text and log
 * on failure. The Get methods return the caller's default when the node is null, is not an object
 * or lacks the key; otherwise they pass the value to the matching To method. So a value that is
 * present but unparseable gives 0 or false, not the default. Array and object lookups return an
 * empty array or null instead of throwing.
 */
using System;
using UnityEngine;
using LitJson;

public class JsonUtils {


    /// <summary>
    /// JsonData转化为整数
    /// 没有转化出整型会打印错误信息
    /// </summary>
    /// <returns>如果转化出为int类型返回该值如果转化失败返回0</returns>
    public static int ToInt(JsonData json)
    {
        if (json == null)
            return 0;
        // A node already holding an int is cast directly; any other kind is parsed from its text,
        // so the string "42" gives 42, while a long beyond int range or a fraction like 3.5 fails
        // the parse.
        if (json.IsInt)
            return (int)json;
        string str = json.ToString();
        int result = 0;
        if (string.IsNullOrEmpty(str))
        {
            Debug.LogError("Parse long fail. Json is empty.");
            return result;
        }
        // TryParse sets result to 0 on failure, and that 0 is what gets returned after the log.
        if (int.TryParse(str, out result) == false)
        {
            Debug.LogError("Parse int fail.:" + str);
            return result;
        }
        return result;
    }

    /// <summary>
    /// 从Json字典中以键获取值并转化为整数 (如果没有找到键需要自定义一个转化出错的defaultValue)
    /// </summary>
    /// <returns>If find the key return the value tranform to <see cref="int"/> else return defaultValue</returns>
    public static int GetInt(JsonData json, string key, int defaultValue = 0)
    {
        if (json == null)
            return defaultValue;
        if (json.GetJsonType() == JsonType.Object)
        {
            if (json.Keys.Contains(key) == true)
            {
                return ToInt(json[key]);
            }
        }
        return defaultValue;
    }

    /// <summary>
    /// 把json中的一个数当做长整数
    /// </summary>
    /// <returns>返回长整数</returns>
    /// <param name="json">Json.</param>
    public static long ToLong(JsonData json)
    {
        if (json == null)
            return 0;

        // Only a node stored as a long is cast; an int node goes through its text, which still
        // parses, e.g. 7 gives 7.
        if (json.IsLong)
            return (long)json;

        long result = 0;
        string str = json.ToString();
        if (string.IsNullOrEmpty(str))
        {
            Debug.LogError("Parse long fail. Json is empty.");
            return result;
        }
        if (long.TryParse( str, out result) == false)
        {
            double d = 0;
            // Text that isn't a whole number is tried as a double and truncated toward zero, so
            // "12.9" gives 12 and "-12.9" gives -12.
            if (double.TryParse(str, out d))
            {
                result = (long)d;
            }
            else Debug.LogError("Parse long fail.: " + json.ToString());
        }
        return result;
    }

    /// <summary>
    /// Gets the long.
    /// </summary>
    /// <returns>The long.</returns>
    /// <param name="json">Json.</param>
    /// <param name="key">Key.</param>
    /// <param name="defaultValue">Default value.</param>
    public static long GetLong(JsonData json, string key, long defaultValue = 0)
    {
        if (json == null)
            return defaultValue;
        if (json.GetJsonType() == JsonType.Object)
        {
            if (json.Keys.Contains(key))
            {
                return ToLong(json[key]);
            }
        }
        return defaultValue;
    }

    /// <summary>
    /// 把json中的一个数当做字符串，json类型不变
    /// </summary>
    /// <returns>返回字符串</returns>
    public static string ToString(JsonData json)
    {
        // A null node gives an empty string rather than null.
        return json != null ? json.ToString() : string.Empty;
    }

    /// <summary>
    /// 从Json字典中以键获取值并转化为字符串 (如果没有找到键需要自定义一个转化出错的defaultValue)
    /// </summary>
    /// <returns>If find the key return the value tranform to string else return defaultValue</returns>
    public static string GetString(JsonData json, string key, string defaultValue = "")
    {
        if (json == null)
            return defaultValue;
        if (json.GetJsonType() == JsonType.Object)
        {
            if (json.Keys.Contains(key)) {
                return ToString(json[key]);
            }
        }
        return defaultValue;
    }

    /// <summary>
    /// 把Json的一个数当做布尔型
    /// </summary>
    /// <param name="json"></param>
    /// <returns></returns>
    public static bool ToBool(JsonData json)
    {
        if (json == null)
            return false;
        // A bool node is cast; anything else compares its text case-insensitively with "true", so
        // the string "True" gives true and the number 1 gives false.
        return !json.IsBoolean ? ToString(json).ToLower() == "true" : (bool)json;
    }

    /// <summary>
    /// 从一个Json中获取Key对应的布尔型数据
    /// </summary>
    /// <param name="json"></param>
    /// <param name="key"></param>
    /// <param name="defaultvalue"></param>
    /// <returns></returns>
    public static bool GetBool(JsonData json, string key, bool defaultvalue = false)
    {
        if (json == null)
            return defaultvalue;
        if (json.GetJsonType() == JsonType.Object)
        {
            if (json.Keys.Contains(key))
            {
                return ToBool(json[key]);
            }
        }
        return defaultvalue;
    }

    /// <summary>
    /// 把json中这个数当做Double
    /// </summary>
    /// <param name="json"></param>
    /// <returns></returns>
    public static double ToDouble(JsonData json)
    {
        if (json == null)
            return 0;

        if (json.IsDouble)
            return (double)json;

        // Double and int nodes convert without going through text; a long node is parsed from its
        // text.
        if (json.IsInt)
            return Convert.ToDouble((int)json);

        double result = 0;
        string str = json.ToString();
        if (string.IsNullOrEmpty(str))
        {
            Debug.LogError("Parse long fail. Json is empty.");
        }
        // A failed parse leaves result at 0, and that is the value returned.
        if (double.TryParse(str, out result) == false)
        {
            Debug.LogError("Double parse fail.: " + str);
        }
        return result;
    }

    /// <summary>
    /// 从一个Json中获取一个值并转化为double
    /// </summary>
    /// <param name="json"></param>
    /// <param name="key"></param>
    /// <param name="defaultValue"></param>
    /// <returns></returns>
    public static double GetDouble(JsonData json, string key, double defaultValue = 0)
    {
        if (json == null)
            return defaultValue;
        if (json.GetJsonType() == JsonType.Object)
        {
            if (json.Keys.Contains(key))
            {
                return ToDouble(json[key]);
            }
        }
        return defaultValue;
    }

    /// <summary>
    /// 把JSON值当做浮点类型返回
    /// </summary>
    /// <param name="json"></param>
    /// <returns> Float value </returns>
    public static float ToFloat(JsonData json)
    {
        return (float)ToDouble(json);
    }

    /// <summary>
    /// 从一个Json中获取一个值并转化为float
    /// </summary>
    /// <param name="json"></param>
    /// <param name="key"></param>
    /// <param name="defaultValue"></param>
    /// <returns></returns>
    public static float GetFloat(JsonData json, string key, float defaultValue = 0)
    {
        if (json == null)
            return defaultValue;
        if (json.GetJsonType() == JsonType.Object)
        {
            if (json.Keys.Contains(key))
            {
                return ToFloat(json[key]);
            }
        }
        return defaultValue;
    }

    /// <summary>
    /// 以当前Json为根Json，把其中的第一层数据当做数组返回(每个元素都是Json)
    /// 
    /// </summary>
    /// <returns>The array.</returns>
    /// <param name="json">Json.</param>
    public static JsonData[] ToArray(JsonData json)
    {
        if(json == null)
        {
            return new JsonData[0];
        }
        // A non-array node logs a warning and, like null, yields an empty array, so callers can
        // loop over the result without a null check.
        if(json.IsArray == false)
        {
            Debug.LogWarning("This json is not a array.");
            return new JsonData[0];
        }
        JsonData[] target = new JsonData[json.Count];
        for(int index = 0; index < json.Count; index ++)
        {
            target[index] = json[index];
        }
        return target;
    }

    /// <summary>
    /// 获取Json为数组类型的表(没有返回空数组)
    /// </summary>
    /// <returns></returns>
    public static JsonData[] GetArray(JsonData json, string key)
    {
        if(json == null)
        {
            return new JsonData[0];
        }
        if (json.GetJsonType() == JsonType.Object)
        {
            if (json.Keys.Contains(key))
            {
                return ToArray(json[key]);
            }
        }
        // Returns an empty array, never null, when the node is null, is not an object or lacks the
        // key.
        return new JsonData[0];
    }

    /// <summary>
    /// 从一个Json中获取一个值类型为Json的对象
    /// </summary>
    /// <param name="json"></param>
    /// <param name="key"></param>
    /// <returns></returns>
    public static JsonData GetJson(JsonData json, string key)
    {
        if (json == null)
            return null;
        if (json.GetJsonType() == JsonType.Object)
        {
            if (json.Keys.Contains(key))
            {
                return json[key];
            }
        }
        return null;
    }

    public static bool IsIncludeKey(JsonData json, string key)
    {
        // Short-circuits, so a null node or a non-object never reaches Keys.
        return json != null && json.IsObject && json.Keys.Contains(key);
    }

    public static bool IsArray(JsonData json, string key)
    {
        // True only when the key exists and its value is a non-null array node.
        return IsIncludeKey(json, key) && json[key] != null && json[key].IsArray;
    }

    /// <summary>
    /// An attribute read as a whole number, 0 when missing.
    /// </summary>
    public static int GetAttr(JsonData json, string key)
    {
        return GetInt(json, key, 0);
    }

    /// <summary>
    /// 获取网络访问是否成功的结果
    /// </summary>
    /// <param name="json"></param>
    /// <returns>数值越小越成功</returns>
    public static int GetRequestRet(JsonData json)
    {
        // int.MinValue marks a null json or a missing "ret" key, which differs from the 0 that
        // ToInt returns for a value that is present but unparseable.
        return GetInt(json, "ret", int.MinValue);
    }

}
