/*
 * Runs a Christmas puzzle reward popup that is created on first use. Init loads and instantiates
 * the prefab once and keeps it in a static field, then Show fills the detail texts, the button
 * state and the date range and hands Hide to the window stack. Claim flips the static beClaim flag
 * and the button at once. ClaimCoroutine then posts the claim to the server and applies the reply
 * to the player's task flags and currency totals, reporting each total through Check. The asset
 * request is held statically so OnDestroy can unload it.
 */
using System.Collections;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

[XLua.Hotfix]
public class UIPuzzleSanta : MonoBehaviour
{
    /// <summary>
    /// 初始化
    /// </summary>
    /// <returns></returns>
    public static IEnumerator Init()
    {
        // The static instance outlives each call, so only the first Init loads the prefab and
        // later calls go straight to Show.
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Puzzle/UI_PuzzleSanta");
            yield return request;
            mInstance = Instantiate(request.asset as GameObject).GetComponent<UIPuzzleSanta>();
        }
        yield return mInstance.Show();
    }

    /// <summary>
    /// 展示
    /// </summary>
    /// <returns></returns>
    IEnumerator Show()
    {
        int i = 0;
        // Fills details from the keys Detail0, Detail1, ... in order until a key is missing or
        // every Text slot is used; for example, three keys and five slots set slots 0 to 2 and
        // leave 3 and 4 unchanged.
        while (Language.ContainsKey("UI.Puzzle.Santa.Detail" + i))
        {
            if (i < details.Length)
            {
                details[i].text = Language.GetText("UI.Puzzle.Santa.Detail" + i);
                i++;
            }
            else
            {
                break;
            }
        }

        // sp[0] is the claimed look and sp[1] the claimable one; disabling only the Button
        // component keeps the label visible but ignores clicks.
        btnImg.sprite = beClaim ? sp[0] : sp[1];
        btnText.text = Language.GetText(beClaim ? "Common.hasClaim" : "Common.claim");
        btnImg.GetComponent<Button>().enabled = !beClaim;
        date.text = Language.GetText("UI.Puzzle.Santa.Deadline") +
                    ActivityModule.instance.GetActivityData("christmas").start + "-" +
                    ActivityModule.instance.GetActivityData("christmas").end;
        // Hide is handed to the window stack so a back action closes this panel.
        BackInfo back = new BackInfo(mInstance.name);
        back.close = Hide;
        EventCenter.Invoke("WindowChange", back);

        yield return popup.Show();
        // Sent only after the popup animation finishes, and it clears the activity's notice flag.
        EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id", "christmas", "notice", false));
    }

    public void Hide()
    {
        StartCoroutine(HidePanel());
    }

    IEnumerator HidePanel()
    {
        BackInfo back = new BackInfo(mInstance.name);
        // isCleanList is set on close, unlike the BackInfo sent from Show.
        back.isCleanList = true;
        EventCenter.Invoke("CloseWindow", back);
        yield return popup.Hide();
    }

    public void Claim()
    {
        // The flag and the button change before the request starts, so a second tap during the
        // request does nothing; the flag is static, so it stays set for the next Show.
        if (!beClaim)
        {
            beClaim = true;
            btnImg.sprite = sp[0];
            btnText.text = Language.GetText("Common.hasClaim");
            btnImg.GetComponent<Button>().enabled = false;
            StartCoroutine(ClaimCoroutine());
        }
    }

    IEnumerator ClaimCoroutine()
    {
        WWWForm form = new WWWForm();
        form.AddField("user_id", App.my.userID);
        form.AddField("acname", "christmas");
        form.AddField("type", 1);
        HTTPOperation op = new HTTPOperation("api/ac/useract", form);
        yield return op;

        JsonData response = JsonMapper.ToObject(op.responseContent);

        // Each entry's sump is forced to the string 0 before the content is passed on with a zero
        // ratio_sum and an empty sign.
        JsonData content = response["content"];
        int hidx = 0;
        while (hidx < content.Count)
        {
            content[hidx]["sump"] = "0";
            hidx++;
        }

        Hashtable param = new Hashtable();
        param["data"] = content;
        param["ratio_sum"] = 0;
        param["sign"] = "";
        EventCenter.Invoke("Api/gConfirmGuild", param);


        JsonData datas = response["content"];

        int idx = 0;
        while (idx < datas.Count)
        {
            JsonData btg = datas[idx];
            // Each entry's type is 1-based: type 1 marks tasks[0] and type 3 marks tasks[2].
            App.my.player.tasks[(int)btg["type"] - 1] = true;
            idx++;
        }
        BackInfo back = new BackInfo(mInstance.name);
        EventCenter.Invoke("UpdateReward", back);
        EventCenter.Invoke("ShowNoticeWindow", "UISugguest");

        JsonData wbc = response["itemChange"];

        // itemChange is traced only when the reply carries it.
        if (wbc != null)
        {
            Container item = new Container(wbc);
            item.Trace(Utils.Hash("moduleName", "社区", "type", "功能", "reason", "领取圣诞节组队批发","value",0));
        }

        // Each field is read as text and parsed; a non-integer value makes int.Parse throw, which
        // ends the coroutine before the Check calls below.
        App.my.player.dailyMaxTimes = int.Parse(response["dailyMaxTimes"].ToString());
        App.my.player.gold = int.Parse(response["gold"].ToString());
        App.my.player.diamond = int.Parse(response["diamond"].ToString());
        App.my.player.runnerMedal = int.Parse(response["runnerMedal"].ToString());
        App.my.player.rideMedal = int.Parse(response["rideMedal"].ToString());
        App.my.player.relicCoin = int.Parse(response["relicCoin"].ToString());
        App.my.player.guildCoin = int.Parse(response["guildCoin"].ToString());
        App.my.player.friendsCoin = int.Parse(response["friendsCoin"].ToString());
        App.my.player.chocolateCoin = int.Parse(response["chocolateCoin"].ToString());
        App.my.player.birdScore = int.Parse(response["birdScore"].ToString());

        EventCenter.Invoke("UpdateReward", back);
        EventCenter.Invoke("ShowNoticeWindow", "UI_GetReward");

        // One Hashtable is reused for every Check call, and only name and status change while type
        // and value stay 0. The first entry, todayMaxTimes, carries status 0, and each later entry
        // carries the currency value just parsed.
        Hashtable tempHashTable = new Hashtable();
        tempHashTable["type"] = 0;
        tempHashTable["value"] = 0;
        tempHashTable["name"] = "todayMaxTimes";
        tempHashTable["status"] = 0;
        App.my.player.Check(tempHashTable);

        tempHashTable["name"] = "gold";
        tempHashTable["status"] = App.my.player.gold;
        App.my.player.Check(tempHashTable);

        tempHashTable["name"] = "diamond";
        tempHashTable["status"] = App.my.player.diamond;
        App.my.player.Check(tempHashTable);

        tempHashTable["name"] = "runnerMedal";
        tempHashTable["status"] = App.my.player.runnerMedal;
        App.my.player.Check(tempHashTable);

        tempHashTable["name"] = "rideMedal";
        tempHashTable["status"] = App.my.player.rideMedal;
        App.my.player.Check(tempHashTable);

        tempHashTable["name"] = "relicCoin";
        tempHashTable["status"] = App.my.player.relicCoin;
        App.my.player.Check(tempHashTable);

        tempHashTable["name"] = "guildCoin";
        tempHashTable["status"] = App.my.player.guildCoin;
        App.my.player.Check(tempHashTable);

        tempHashTable["name"] = "friendsCoin";
        tempHashTable["status"] = App.my.player.friendsCoin;
        App.my.player.Check(tempHashTable);

        tempHashTable["name"] = "chocolateCoin";
        tempHashTable["status"] = App.my.player.chocolateCoin;
        App.my.player.Check(tempHashTable);

        tempHashTable["name"] = "birdScore";
        tempHashTable["status"] = App.my.player.birdScore;
        App.my.player.Check(tempHashTable);

    }

    #region 单例
    /// <summary>
    /// 单例
    /// </summary>
    private static UIPuzzleSanta mInstance;
    #endregion

    /// <summary>
    /// 可调动画对象
    /// </summary>
    public Popup popup;

    /// <summary>
    /// 奖励详情列表
    /// </summary>
    public Text[] details;

    /// <summary>
    /// 活动日期文本
    /// </summary>
    public Text date;

    /// <summary>
    /// 按钮样式
    /// </summary>
    public Sprite[] sp;

    /// <summary>
    /// 按钮图片
    /// </summary>
    public Image btnImg;

    /// <summary>
    /// 按钮文字
    /// </summary>
    public Text btnText;

    private static GameAssetRequest request;
    /// <summary>
    /// Static and starting true, so until other code sets it false the button shows as claimed and
    /// disabled.
    /// </summary>
    public static bool beClaim = true;

    private void OnDestroy()
    {
        // request is static and is set only when Init loaded the prefab.
        request.Unload();
    }
}
