/*
 * Carries the details of one union membership action: the member's id and name, the union's id and
 * name, the member's position and the kind of action. It is filled either from a local member
 * record through PareMemberData or from a JSON message through PareJsonData, and the handle
 * classes read it afterwards.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class HandleData
{
    public int UId;                     //Id
    public int UnionId;                //公会Id
    public UnionHandleType HandleType;     //处理类型
    public UnionMemberType Position;       //职位
    public string UnionName;               //公会名
    public string MName;                   //成员姓名

    /// <summary>
    /// A null record leaves every field at its previous value. HandleType is never set here, so the
    /// caller must assign it.
    /// </summary>
    public void PareMemberData(UnionMemberData memberData)
    {
        if (memberData != null)
        {
            UId = memberData.Uid;
            MName = Utils.ShortenNick(memberData.Name, 6);
            Position = memberData.GetMemberType();
        }
    }

    /// <summary>
    /// Missing keys fall back to 0 or an empty string. The action type is worked out from the
    /// "type" and "typeposition" strings together.
    /// </summary>
    public void PareJsonData(JsonData json)
    {
        UnionId = JsonUtils.GetInt(json, "familyId", 0);
        UId = JsonUtils.GetInt(json, "memberId", 0);
        string type = JsonUtils.GetString(json, "type", string.Empty);
        string typePos = JsonUtils.GetString(json, "typeposition", string.Empty);
        SysHandType(type, typePos);
        MName = JsonUtils.GetString(json, "name", string.Empty);
        string _position = JsonUtils.GetString(json, "position", string.Empty);
        // An absent or empty "position" gives the enum value 4. Text that is not numeric makes
        // int.Parse throw a FormatException.
        Position = (UnionMemberType)(!string.IsNullOrEmpty(_position) ? int.Parse(_position) : 4);
        UnionName = JsonUtils.GetString(json, "familyName", string.Empty);
    }

    /// <summary>
    /// A type with no matching case, or "Appoint" with a TypePos other than "up" or "down", leaves
    /// HandleType at its current value.
    /// </summary>
    private void SysHandType(string sType, string TypePos)
    {
        switch (sType)
        {
            case "Kicking": HandleType = UnionHandleType.Fire; break;
            case "Appoint":
                {
                    if (TypePos == "up")
                    {
                        HandleType = UnionHandleType.Post;
                    }
                    else if (TypePos == "down")
                    {
                        HandleType = UnionHandleType.Demation;
                    }
                }
                break;
            case "AgreeJoin": HandleType = UnionHandleType.Join; break;
            case "quit": HandleType = UnionHandleType.Exit; break;
        }
    }
}
