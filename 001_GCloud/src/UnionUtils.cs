/*
 * Collects union display helpers. The constructor fills lookup tables for approval types and
 * member name colors, and other methods map enums to localized text, star requirement steps to
 * star counts, and members or unions to descending sort orders. It also converts second-based
 * timestamps to local dates, searches transform hierarchies by name and loads a JSON config from
 * Resources. Each table is filled only in the constructor and only read afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LitJson;
using XLua;

[Hotfix]
public class UnionUtils
{
    public UnionUtils()
    {
        SetMemberNameColor();
        SetMemberNameColorLabel();
        SetApproveTypeList();
    }

    /// <summary>
    /// 列入公会需要的星级
    /// </summary>
    private readonly int[] _unionNeedStars = { 0, 100, 150, 200, 250, 300, 350, 400, 500, 600, 700, 800 };

    private readonly Dictionary<UnionMemberType, Color> _memberNameColorDic = new Dictionary<UnionMemberType, Color>();

    private readonly Dictionary<UnionMemberType, string> _memberNameColorLabelDic = new Dictionary<UnionMemberType, string>();

    private readonly Dictionary<UnionApproveType, int> _approveTypeList = new Dictionary<UnionApproveType, int>();

    /// <summary>
    /// Gives each approval type a fixed index, and GetArrpoveType reverses the mapping.
    /// </summary>
    private void SetApproveTypeList()
    {
        _approveTypeList.Add(UnionApproveType.AnyOne, 0);
        _approveTypeList.Add(UnionApproveType.NeedApprove, 1);
        _approveTypeList.Add(UnionApproveType.NotAllow, 2);
    }

    public int GetArrpoveTypeIndex(UnionApproveType type)
    {
        // An unknown type falls back to 0, which is the same index as AnyOne.
        if (_approveTypeList.ContainsKey(type) == false)
        {
            return 0;
        }
        return _approveTypeList[type];
    }

    public UnionApproveType GetArrpoveType(int index)
    {
        // Linear search over the entries. An index with no match, such as 5, returns
        // UnionDefine.UnionDefaultApprove.
        foreach (var item in _approveTypeList)
        {
            if (item.Value == index)
            {
                return item.Key;
            }
        }
        return UnionDefine.UnionDefaultApprove;
    }

    public int GetApproveTypeListCount()
    {
        return _approveTypeList.Count;
    }

    private void SetMemberNameColor()
    {
        // Default gets the same color as Member, so GetMemberNameColor has a fallback for any type
        // without its own entry.
        _memberNameColorDic[UnionMemberType.Chief] = new Color32(198, 26, 195, 255);//C61AC3
        _memberNameColorDic[UnionMemberType.Deputy] = new Color32(52, 99, 187, 255);
        _memberNameColorDic[UnionMemberType.Elder] = new Color32(255, 102, 17, 255);
        _memberNameColorDic[UnionMemberType.Member] = new Color32(189, 87, 11, 255); //BD570B
        _memberNameColorDic[UnionMemberType.Default] = new Color32(189, 87, 11, 255); //BD570B
    }

    public string GetUnionMemberTypeDesc(UnionMemberType type)
    {
        string key = string.Empty;
        switch (type)
        {
            case UnionMemberType.Chief:
                key = "union.MemberType.Chief";
                break;
            case UnionMemberType.Deputy:
                key = "union.MemberType.Deputy";
                break;
            case UnionMemberType.Elder:
                key = "union.MemberType.Elder";
                break;
            case UnionMemberType.Member:
                key = "union.MemberType.Member";
                break;
            // None leaves the key empty, so the method returns an empty string without a language
            // lookup. Default and any other unlisted value reach the default branch and throw.
            case UnionMemberType.None:
                break;
            default:
                throw new ArgumentOutOfRangeException("type", type, null);
        }
        return !string.IsNullOrEmpty(key) ? Language.GetText(key) : string.Empty;
    }

    public Color GetMemberNameColor(UnionMemberType memberType)
    {
        if (_memberNameColorDic.ContainsKey(memberType) == false)
        {
            // Types missing from the table, such as None, get the Default color instead of causing
            // a KeyNotFoundException.
            return _memberNameColorDic[UnionMemberType.Default];
        }
        return _memberNameColorDic[memberType];
    }

    /// <summary>
    /// 时间戳转换成时间
    /// </summary>
    public DateTime StampToDateTime(string timeStamp)
    {
        // The epoch start is shifted into local time first, so the returned value is a local time.
        DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        // Appending seven zeros multiplies the seconds by 10^7, which turns them into
        // 100-nanosecond ticks. For example, "60" becomes 600000000 ticks, which is one minute.
        // Input that is not digits makes long.Parse throw a FormatException.
        long lTime = long.Parse(timeStamp + "0000000");
        TimeSpan toNow = new TimeSpan(lTime);
        return dateTimeStart.Add(toNow);
    }

    /// <summary>
    /// 查看公会信息的成员名称颜色
    /// </summary>
    public string GetMemberNameLabelColor(UnionMemberType memberType)
    {
        if (_memberNameColorLabelDic.ContainsKey(memberType) == false)
        {
            // Default and None have no hex entry here, so they get an empty string instead of a
            // fallback color.
            return string.Empty;
        }
        return _memberNameColorLabelDic[memberType];
    }

    /// <summary>
    /// 查看成员信息颜色
    /// </summary>
    private void SetMemberNameColorLabel()
    {
        // Hex strings with no leading '#'. This table is kept separately from the Color table
        // above.
        _memberNameColorLabelDic.Add(UnionMemberType.Chief, "C927C5");
        _memberNameColorLabelDic.Add(UnionMemberType.Deputy, "3665BC");
        _memberNameColorLabelDic.Add(UnionMemberType.Elder, "FF6611");
        _memberNameColorLabelDic.Add(UnionMemberType.Member, "BE5A0E");
    }

    public string GetUnionApproveTypeDesc(UnionApproveType type)
    {
        string key = string.Empty;
        switch (type)
        {
            case UnionApproveType.AnyOne:
                key = "union.ApproveType.AnyOne";
                break;
            case UnionApproveType.NeedApprove:
                key = "union.ApproveType.NeedApprove";
                break;
            case UnionApproveType.NotAllow:
                key = "union.ApproveType.NotAllow";
                break;
            default:
                throw new ArgumentOutOfRangeException("type", type, null);
        }
        return Language.GetText(key);
    }

    public int GetUnionNeedStarDesc(int index)
    {
        if (index >= 0 && index < _unionNeedStars.Length)
        {
            return _unionNeedStars[index];
        }
        // Indices outside the table, such as -1 or 12, return int.MaxValue instead of throwing.
        return int.MaxValue;
    }

    public int GetMaxUnionNeedStarIndex()
    {
        // With 12 entries this returns 11, the last valid index for GetUnionNeedStarDesc.
        return _unionNeedStars.Length - 1;
    }

    public int GetUnionNeedStarIndex(int star)
    {
        // Only exact matches count. For example, 200 gives 3, while 175 gives 0, the same result
        // as a requirement of 0 stars.
        for (int i = 0; i < _unionNeedStars.Length; i++)
        {
            if (star == _unionNeedStars[i])
            {
                return i;
            }
        }
        return 0;
    }

    public int GetStartTimeDay()
    {
        return UnionDefine.StartTime.RemainTimeDay;
    }

    public Sprite GetUnionFlage(int flag)
    {
        // Zero and negative flags are clamped to 1 before the lookup.
        if (flag <= 0)
        {
            flag = 1;
        }
        return Global.GetUnionFlag(flag);
    }

    //查找子物体（包括隐藏的）
    public Transform FindHideChildGameObject(Transform parent, string childName)
    {
        // The parent itself is checked first, so searching for the root's own name returns the
        // root.
        if (parent.name == childName)
        {
            return parent;
        }
        if (parent.transform.childCount < 1)
        {
            return null;
        }
        Transform trans = null;
        // Searches depth-first: each child's whole subtree is searched before the next child, and
        // the first match is returned. GetChild includes inactive children, so hidden objects are
        // found at any depth.
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            Transform child = parent.transform.GetChild(i);
            trans = FindHideChildGameObject(child, childName);
            if (trans != null)
            {
                break;
            }
        }
        return trans;
    }

    public int GetRandomTime(int min, int Max)
    {
        // The integer overload excludes Max. For example, (1, 5) gives 1 to 4, and equal bounds
        // return min.
        return UnityEngine.Random.Range(min, Max);
    }

    /// <summary>
    /// These comparers put larger values first by returning -1 when data1 is greater, for use with
    /// List.Sort. Equal values return 0, and List.Sort does not keep the original order of ties.
    /// </summary>
    public int SortDay(UnionMemberData data1, UnionMemberData data2)
    {
        if (data1.ContributeDay > data2.ContributeDay)
        {
            return -1;
        }
        else if (data1.ContributeDay < data2.ContributeDay)
        {
            return 1;
        }
        return 0;
    }

    public int SortUnionContri(UnionInfoData data1, UnionInfoData data2)
    {
        if (data1.Contribution > data2.Contribution)
        {
            return -1;
        }
        else if (data1.Contribution < data2.Contribution)
        {
            return 1;
        }
        return 0;
    }

    public int SortUnionStar(UnionInfoData data1, UnionInfoData data2)
    {
        if (data1.TotalStars > data2.TotalStars)
        {
            return -1;
        }
        else if (data1.TotalStars < data2.TotalStars)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// 星级降序
    /// </summary>
    public int SortStar(UnionMemberData data1, UnionMemberData data2)
    {
        if (data1.Star > data2.Star)
        {
            return -1;
        }
        else if (data1.Star < data2.Star)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// 每周捐献降序
    /// </summary>
    public int SortWeek(UnionMemberData data1, UnionMemberData data2)
    {
        if (data1.ContributeWeeky > data2.ContributeWeeky)
        {
            return -1;
        }
        else if (data1.ContributeWeeky < data2.ContributeWeeky)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// 会长挑战对话随机一句话
    /// </summary>
    public string GetCheifDialog()
    {
        string[] strs = Language.GetArray("UI.task.cheif.dialog");
        // The array is used only for its length. For example, index 2 from a three-line array
        // builds the key "UI.task.cheif.dialog2". An empty array gives Range(0, 0) = 0, so the key
        // ending in dialog0 is still requested.
        int index = UnityEngine.Random.Range(0, strs.Length);
        string desc = Language.GetText(string.Format("UI.task.cheif.dialog{0}", index));
        return desc;
    }

    /// <summary>
    /// 公会信件的message
    /// </summary>
    public string GetMessageAboutUnion(string type, string position)
    {
        string msg = string.Empty;
        // Matching is case-sensitive, and "quit" is lowercase while the others are not. Unknown
        // types return an empty string, and position is used only as the {0} argument for Appoint.
        switch (type)
        {
            case "Kicking":
                msg = Language.GetText("UI.union.message.kicking");
                break;
            case "AgreeJoin":
                msg = Language.GetText("UI.union.message.agreeJoin");
                break;
            case "Appoint":
                msg = string.Format(Language.GetText("UI.union.message.appoint"), position);
                break;
            case "quit":
                msg = Language.GetText("UI.union.message.quit");
                break;

            default:
                break;
        }
        return msg;
    }

    public JsonData ReadData()
    {
        JsonData evtRoot = null;
        string text = null;
        // GetFileNameWithoutExtension("test") is just "test", so this loads the Resources path
        // "Config/test".
        TextAsset textAsset = Resources.Load<TextAsset>("Config/" + System.IO.Path.GetFileNameWithoutExtension("test"));
        if (textAsset != null && string.IsNullOrEmpty(textAsset.text) == false)
        {
            text = textAsset.text;
        }
        if (string.IsNullOrEmpty(text) == false)
        {
            try
            {
                evtRoot = JsonMapper.ToObject(text);
            }
            catch (Exception ex)
            {
                // A parse failure logs only the stack trace and leaves evtRoot null, so the method
                // returns null.
                Debug.LogError(ex.StackTrace);
            }
        }

        if (evtRoot != null)
        {
            // Only the "_d" node of the parsed document is returned.
            JsonData js = JsonUtils.GetJson(evtRoot, "_d");
            return js;
        }
        return null;
    }
}
