/*
 * Stands in for the game server while the newbie guide runs. When guide is non-zero,
 * IsGuideRequest picks out requests whose path, after FormatURL strips the CGI base, is one of the
 * scripted ones, and Respond builds the reply from the script entry for the current step,
 * datas[guide - 1], and hands it to the callback. Money, tili, star, shield and buildings are
 * mirrored into localData, which SaveToLocal writes to PlayerPrefs under a per-uid key so a
 * restart resumes the same step. Initialize must run first. StepChanged advances guide; at guide
 * 11 Report posts the final state, and GuideFinish sets guide to 0, which ends all interception.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public static class GuideServer
{
  /// <summary>
  /// Scripted replies, one per guide step, read as datas[guide - 1]; entries 5, 6 and 9 are also
  /// read by fixed index.
  /// </summary>
  private static LitJson.JsonData[] datas;
  /// <summary>
  /// Paths always answered locally. Only Initialize fills it, so IsGuideRequest returns false until
  /// then.
  /// </summary>
  private static string[] urls;
  /// <summary>
  /// Player state mirrored for the guide and persisted by SaveToLocal; null before Initialize and
  /// after GuideFinish.
  /// </summary>
  private static LitJson.JsonData localData = null;
  /// <summary>
  /// The guide value at the moment SkipGuide ran, sent with the final report; stays 0 if the guide
  /// was not skipped.
  /// </summary>
  private static int skipStep = 0;
  /// <summary>
  /// Comma list of id_level pairs for the starting buildings, e.g. "1_2,3_1"; a later Initialize
  /// with an empty string keeps the earlier value.
  /// </summary>
  private static string initBuildings = string.Empty;
  /// <summary>
  /// Starting level of building ids 1 to 5, stored at index id - 1.
  /// </summary>
  private static int[] initBuildingsLevel;
  private static Dictionary<string, int> stealCounts;
  private static Dictionary<string, int> strongerCounts;

  public static void Initialize(LitJson.JsonData json, string buildings)
  {
    // Returns when the guide is over, leaving urls null so no request is intercepted.
    if (guide == 0)
    {
      return;
    }
    urls = new string[] {
      "zhuanpan/play/",
      "userplanet/buy/",
      "userweapon/attack/",
      "userweapon/steal/",
      "userplanet/get/",
      "guideNew/conn/",
      "guideLocal/freeEnergy/",
    };
    datas = JsonUtils.ToArray(json);
    localData = null;
    skipStep = 0;
    if (!string.IsNullOrEmpty(buildings))
    {
      initBuildings = buildings;
    }
    initBuildingsLevel = new int[5];
    int initStar = 0;
    if (!string.IsNullOrEmpty(initBuildings))
    {
      // Each entry must be id_level with an id from 1 to 5, or the indexing below throws. With
      // "2_3", building 2 gets level 3 and initStar grows by 3.
      string[] strs = initBuildings.Split(new char[] { ',' });
      foreach (string str in strs)
      {
        string[] buildStat = str.Trim().Split(new char[] { '_' });
        int buildID = 1;
        int buildLevel = 0;
        int.TryParse(buildStat[0].Trim(), out buildID);
        int.TryParse(buildStat[1].Trim(), out buildLevel);
        initBuildingsLevel[buildID - 1] = buildLevel;
        initStar += buildLevel;
      }
    }
    // Saved progress wins over the defaults below; a parse failure is only logged and falls
    // through to fresh defaults.
    if (PlayerPrefs.HasKey(prefsKey))
    {
      try
      {
        localData = LitJson.JsonMapper.ToObject(PlayerPrefs.GetString(prefsKey));
      }
      catch (System.Exception e)
      {
        Debug.LogError(e.StackTrace);
      }
    }
    // Fresh state: fixed starting money and tili, stars equal to the sum of starting levels, guide
    // at step 1, and five buildings at their starting levels.
    if (localData == null || !localData.Keys.Contains("guide"))
    {
      localData = new LitJson.JsonData();
      localData["money"] = 50000;
      localData["tili"] = 8;
      localData["star"] = initStar;
      localData["shild"] = 0;
      localData["guide"] = 1;
      var buildsJson = new LitJson.JsonData();
      buildsJson.SetJsonType(JsonType.Array);
      for (int i = 0, length = 5; i < length; ++i)
      {
        var octopus = new LitJson.JsonData();
        octopus["lv"] = initBuildingsLevel[i];
        octopus["st"] = 0;
        octopus["hp"] = 1;
        buildsJson.Add(octopus);
      }
      localData["building"] = buildsJson;
    }
    // Reading guide from the saved data is what resumes the guide at its saved step.
    guide = JsonUtils.GetInt(localData, "guide", 0);
    Global.userData.Money.Value = JsonUtils.GetLong(localData, "money", 0);
    Global.userData.stars = JsonUtils.GetInt(localData, "star", 0);
    Global.wheelData.energy = JsonUtils.GetInt(localData, "tili", 0);
    // Pushes the saved building levels into the shared island, which userplanet/buy/ later reads
    // back.
    islandData.ParseBuildings(localData);
    islandData.islandId = 1;
  }

  private static IslandData islandData
  {
    get { return Global.islandData; }
  }

  private static string prefsKey
  {
    get { return "NewbieGuide.data_" + Global.userData.uid; }
  }

  public static bool isFinalStep
  {
    // Step 11 is terminal: StepChanged stops advancing there and Report sends the full final form.
    get { return guide == 11; }
  }

  public static void Respond(string url, WWWForm form, HTTPCallback callback)
  {
    if (guide == 0)
    {
      return;
    }
    url = FormatURL(url);
    // Turns "userweapon/attack/" into "userweapon_attack", the key under which a step entry holds
    // its canned reply.
    string modact = GetModAct(url);
    LitJson.JsonData json = null;
    LitJson.JsonData jsd = datas[guide - 1];
    // petNew/list/ always reads entry 6, whatever the step, and answers with a null json.
    if (url == "petNew/list/")
    {
      jsd = datas[6];
    }
    // Stays -1 unless a case sets it. 0 completes the current step and advances guide; 1 reports a
    // substep without advancing.
    int step = -1;
    bool clearCache = false;
    switch (url)
    {
      case "zhuanpan/play/":
        json = new LitJson.JsonData();
        json["ret"] = 0;
        json["data"] = jsd["d"];
        // The wheel item whose id matches rewardId decides the outcome. A money item credits its
        // value and completes the step, steal or fire report substep 1, and with no matching item
        // nothing is reported.
        int rewardId = JsonUtils.GetInt(jsd["d"], "rewardId", 0);
        int length = Global.wheelData.items.Length;
        for (int i = 0; i < length; ++i)
        {
          WheelItem item = Global.wheelData.items[i];
          if (item.id == rewardId)
          {
            switch (item.type)
            {
              case "money":
                json["data"]["money"] = localData["money"] = Global.userData.Money.Value + item.value;
                step = 0;
                break;
              case "steal":
              case "fire":
                step = 1;
                break;
              default:
                step = 0;
                break;
            }
            break;
          }
        }
        if (jsd["d"].Keys.Contains("tili"))
        {
          json["data"]["tili"] = localData["tili"] = (int)jsd["d"]["tili"];
        }
        if (jsd["d"].Keys.Contains("shield"))
        {
          localData["shield"] = (int)jsd["d"]["shield"];
        }
        break;
      case "zhuanpan/reward/":
        json = new LitJson.JsonData();
        json["ret"] = 0;
        // Both values come from the script; only tili is copied into localData.
        json["tili"] = localData["tili"] = (int)jsd["d"]["tili"];
        json["money"] = (int)jsd["d"]["money"];
        step = 0;
        break;
      case "guideLocal/freeEnergy/":
        json = new LitJson.JsonData();
        json["ret"] = 0;
        json["data"] = jsd["d"];
        localData["tili"] = jsd["d"]["tili"];
        // Guests read the "vis" block of guideReward and others read "fb". That block's tili
        // replaces the script's tili and is 0 when missing.
        string from = Global.isGuest ? "vis" : "fb";
        long money = JsonUtils.GetLong(JsonUtils.GetJson(Global.userData.guideReward, from), "money", 0L);
        int tili = JsonUtils.GetInt(JsonUtils.GetJson(Global.userData.guideReward, from), "tili", 0);
        json["data"]["money"] = localData["money"] = Global.userData.Money.Value + money;
        json["data"]["tili"] = localData["tili"] = tili;
        step = 0;
        break;
      case "userplanet/get/":
        // Answered with the step's canned reply stored under userplanet_get.
        json = jsd[modact];
        if (multiRevenge)
        {
          int puid = System.Convert.ToInt32(GetFormField(form, "puid"));
          if (revengeIslands.ContainsKey(puid))
          {
            json = revengeIslands[puid];
          }
          else
          {
            json = new LitJson.JsonData();
            var planet = new LitJson.JsonData();
            var planetBuilds = new LitJson.JsonData();
            planetBuilds.SetJsonType(JsonType.Array);
            int planetId = Random.Range(1, 3);
            int totalStar = (planetId - 1) * 25;
            for (int i = 0; i < islandData.buildings.Length; i++)
            {
              int level = Random.Range(1, 5);
              totalStar += level;
              var buildJson = new LitJson.JsonData();
              buildJson["lv"] = level;
              buildJson["st"] = 0;
              buildJson["hp"] = 1;
              planetBuilds.Add(buildJson);
            }
            planet["cur_planet"] = planetId;
            planet["star"] = totalStar;
            planet["building"] = planetBuilds;
            json["planet"] = planet;
            json["ret"] = 0;
            revengeIslands[puid] = json;
          }
        }
        break;
      case "userplanet/buy/":
        // Echoes the client's current island back as the purchase result and snapshots stars,
        // buildings and money into localData. Only at step 1 does this complete the step.
        json = new LitJson.JsonData();
        var data = new LitJson.JsonData();
        var builds = new LitJson.JsonData();
        builds.SetJsonType(JsonType.Array);
        for (int i = 0; i < islandData.buildings.Length; i++)
        {
          var octopus = new LitJson.JsonData();
          octopus["lv"] = islandData.buildings[i];
          octopus["hp"] = islandData.buildingHps[i];
          octopus["st"] = islandData.GetBuildingStatus(i);
          builds.Add(octopus);
        }
        data["cur_planet"] = islandData.islandId;
        data["star"] = localData["star"] = Global.userData.__stars;
        data["building"] = localData["building"] = builds;
        json["planet"] = data;
        json["money"] = localData["money"] = Global.userData.Money.Value;
        json["ret"] = 0;
        if (guide == 1)
        {
          step = 0;
        }
        clearCache = true;
        break;
      case "userweapon/attack/":
        json = jsd[modact];
        // Credits the scripted reward on top of the current money.
        json["money"] = localData["money"] = Global.userData.Money.Value + JsonUtils.ToLong(json["reward"]);
        break;
      case "userweapon/steal/":
        json = jsd[modact];
        // Slot chosen by the player, read from the posted form. stealInfo is reordered so the
        // scripted second entry lands in that slot: choosing 0 swaps entries 0 and 1, choosing 2
        // swaps 1 and 2, and choosing 1 leaves them. The player is then credited that entry's
        // money.
        int stole = System.Convert.ToInt32(GetFormField(form, "id"));
        JsonData data2 = json["data"]["stealInfo"];
        if (stole != 1)
        {
          JsonData first = data2[0];
          JsonData second = data2[1];
          JsonData third = data2[2];
          if (stole == 0)
          {
            data2[0] = second;
            data2[1] = first;
            data2[2] = third;
          }
          else if (stole == 2)
          {
            data2[0] = first;
            data2[1] = third;
            data2[2] = second;
          }
        }
        json["money"] = localData["money"] = Global.userData.Money.Value + JsonUtils.ToLong(data2[stole]["money"]);
        json["data"]["money"] = json["money"];
        // Applies the guide's cash-king value and raises CashKingChange with false, where
        // SkipGuide passes true.
        Global.wheelData.cashKing = Global.wheelData.guideCashking;
        EventCenter.Invoke("CashKingChange", false);
        break;
      case "petNew/list/":
        break;
      default:
        // Unknown paths are logged, and the callback receives null.
        Debug.LogError("Invalid guide reqeust: " + url);
        break;
    }
    // The callback runs before the step advances, so its handlers still see the old guide value.
    callback(json);
    if (step >= 0)
    {
      StepChanged(step);
    }
    // When step is 0, StepChanged has already saved, so this saves only when the step did not
    // advance.
    if (clearCache && step != 0)
    {
      SaveToLocal();
    }
  }

  public static bool IsGuideRequest(string url)
  {
    if (guide == 0 || urls == null)
    {
      return false;
    }
    url = FormatURL(url);
    // These three paths are intercepted only on steps whose entry holds their modact key. Any
    // other path is intercepted only when it is listed in urls.
    if (url == "userweapon/attack/" || url == "userweapon/steal/" || url == "userplanet/get/")
    {
      string modact = GetModAct(url);
      JsonData jsd = datas[guide - 1];
      return jsd.Keys.Contains(modact);
    }
    return System.Array.IndexOf<string>(urls, url) >= 0;
  }

  public static bool IsAttacker(string nick)
  {
    if (guide == 0 || datas == null)
    {
      return false;
    }
    // Reads entry 5, the same entry SelfBeAttacked uses at guide 6.
    return JsonUtils.GetString(JsonUtils.GetJson(datas[5], "d"), "name", string.Empty) == nick;
  }

  public static IEnumerator SkipGuide()
  {
    // Blocks input, then waits frame by frame until the wheel stops and the guide is off step 6.
    Global.locked = true;
    while (Wheel.playing || guide == 6)
    {
      yield return 0;
    }
    LitJson.JsonData priceData = datas[9]["d"];
    long toMinus = JsonUtils.GetLong(priceData, "money", JsonUtils.GetLong(localData, "money", 0));
    // Starts from the scripted money, or the saved money if the script has none. It then takes off
    // the value built so far beyond the starting buildings, less one fixed price entry: the tutorial's
    // guided purchase, which the scripted money has already paid.
    toMinus -= islandData.GetTotalPrice(null, null) - islandData.GetTotalPrice(initBuildingsLevel, new float[] { 1, 1, 1, 1, 1 }) - islandData.prices[2, 0];
    // Worked case: scripted money 40000, built value 30000, starting value 10000 and prices[2,0]
    // 5000 give 40000 - (30000 - 10000 - 5000) = 25000.
    localData["money"] = Global.userData.Money.Value = toMinus;
    localData["energy"] = 0;
    EventCenter.Invoke("AddEnergy", Utils.Hash("energy", 0));
    // Only a skip at step 9 or earlier sets the cash-king to the guide value.
    if (guide <= 9)
    {
      Global.wheelData.cashKing = Global.wheelData.guideCashking;
      EventCenter.Invoke("CashKingChange", true);
    }
    // An active shield loses one charge, floored at 0, as in SelfBeAttacked.
    if (Global.islandData.shield > 0)
    {
      localData["shield"] = Mathf.Max(JsonUtils.GetInt(localData, "shield", 0) - 1, 0);
      EventCenter.Invoke("ShieldAttacked");
    }
    yield return new WaitForSeconds(1);
    Global.locked = false;
    // guide jumps to 11 so isFinalStep holds, and any later StepChanged sends the final report
    // without advancing.
    skipStep = guide;
    guide = 11;
    SaveToLocal();
    NewbieGuide.InvokeEvent(GuideEvent.SkipGuide, new object[] { });
  }

  public static void StepChanged(int subStep = 0)
  {
    // Without Initialize nothing is reported.
    if (datas == null)
    {
      return;
    }
    CoroutineProxy.Start(Report(guide, subStep, isFinalStep));
    // Substep 0 completes the step: guide advances and is saved, except at step 11, where it
    // stays.
    if (!isFinalStep && subStep == 0)
    {
      ++guide;
      SaveToLocal();
    }
  }

  public static void ReportForLogin(int subStep)
  {
    // Reports only at step 1 and never advances.
    if (datas == null || guide != 1)
    {
      return;
    }
    CoroutineProxy.Start(Report(guide, subStep, isFinalStep));
  }

  private static IEnumerator Report(int step, int subStep, bool isFinalStep)
  {
    WWWForm form = new WWWForm();
    form.AddField("step", GuideServer.guide);
    form.AddField("subStep", subStep);
    // finish is 1 only for subStep 0.
    form.AddField("finish", subStep == 0 ? 1 : 0);
    // Before the final step a single post is made, and its reply is not checked.
    if (!isFinalStep)
    {
      HTTPOperation httpo = HTTP.Submit("guideNew/process/", form);
      yield return httpo;
      yield break;
    }
    form.AddField("name", Global.userData.mNick);
    form.AddField("cur_pic", Global.userData.head);
    form.AddField("money", JsonUtils.GetString(GuideServer.localData, "money", string.Empty));
    form.AddField("tili", JsonUtils.GetString(GuideServer.localData, "tili", string.Empty));
    form.AddField("skipStep", skipStep);
    form.AddField("deviceToken", Global.userData.UserDeviceToken);

    form.AddField("deviceModel", SystemInfo.deviceModel);
    form.AddField("openudid", NativeInterface.deviceUniqueIdentifier);
    form.AddField("assetBundlesFolder", Utils.GetPlatformFolder());
    if (Global.platform == Platform.Tencent)
    {
      form.AddField("RegChannel", Msdk.WGPlatform.Instance.WGGetRegisterChannelId());
      form.AddField("LoginChannel", Msdk.WGPlatform.Instance.WGGetChannelId());
      form.AddField("TelecomOper", AndroidNative.GetOperatorName());
      form.AddField("Network", AndroidNative.GetNetworkType());
    }

    if (!string.IsNullOrEmpty(initBuildings))
    {
      form.AddField("guidePlanet", initBuildings);
    }
    // Comma list of 0_id_level for each built building; levels {2,0,1,0,0} give "0_1_2,0_3_1".
    string buildes = string.Empty;
    int n = GuideServer.islandData.buildings.Length;
    for (int i = 0; i < n; i++)
    {
      if (GuideServer.islandData.buildings[i] > 0)
      {
        if (!string.IsNullOrEmpty(buildes))
        {
          buildes = buildes + ",";
        }
        buildes = buildes + 0 + "_" + (i + 1) + "_" + GuideServer.islandData.buildings[i];
      }
    }
    form.AddField("build", buildes);
    Global.locked = true;

    // Retries until ret is 0, waiting 1 s, then 1.25 s, 1.5625 s and so on, capped at 10 s. The
    // third failure shows loading and each failure from the sixth on calls BadNetwork, but the
    // loop never gives up.
    float interval = 1f;
    int attempts = 0;
    while (true)
    {
      HTTPOperation httpo = HTTP.Submit("guideNew/process/", form);
      yield return httpo;
      LitJson.JsonData json = httpo.GetJsonData();
      if (JsonUtils.GetInt(json, "ret", int.MinValue) == 0)
      {
        json = JsonUtils.GetJson(json, "data");
        if (json != null)
        {
          // A success may carry final stars and planet, which replace the local ones before
          // GuideFinish.
          Global.userData.stars = JsonUtils.GetInt(json, "star", Global.userData.stars);
          Global.islandData.ParseBuildings(JsonUtils.GetJson(json, "planet"));
        }
        GuideFinish();
        break;
      }
      ++attempts;
      if (attempts > 5)
      {
        NetUtils.BadNetwork();
      }
      if (attempts == 3)
      {
        Global.loadingActive = true;
      }
      yield return new WaitForSeconds(interval);
      interval = Mathf.Min(interval * 1.25f, 10f);
    }
    // Hides the loading view shown from the third failure on.
    if (attempts >= 3)
    {
      Global.loadingActive = false;
    }
    Global.locked = false;
  }

  private static void GuideFinish()
  {
    // guide 0 turns off Respond and IsGuideRequest, and deleting the key discards the saved state.
    guide = 0;
    localData = null;
    PlayerPrefs.DeleteKey(prefsKey);
    EventCenter.Invoke("NewbieGuideFinish");
  }

  private static string FormatURL(string url)
  {
    return url.Replace(Global.CgiBaseUrl, string.Empty);
  }

  private static string GetModAct(string url)
  {
    // "userweapon/steal/" splits into userweapon, steal and an empty part, giving
    // "userweapon_steal"; a path with no '/' comes back unchanged.
    string[] strs = url.Split(new char[] { '/' });
    if (strs.Length >= 2)
    {
      return strs[0] + "_" + strs[1];
    }
    return url;
  }

  private static string GetFormField(WWWForm form, string fieldName)
  {
    string reval = string.Empty;
    // Scans the raw form body as name=value pairs split on '&' and returns the first match's
    // value. It returns an empty string when the field is absent or has no '='. Values are not
    // URL-decoded.
    string formStr = System.Text.Encoding.Default.GetString(form.data);
    string[] strs = formStr.Split(new char[] { '&' });
    foreach (string s in strs)
    {
      string[] kv = s.Split(new char[] { '=' });
      if (kv[0] == fieldName)
      {
        if (kv.Length > 1)
        {
          reval = kv[1];
        }
        break;
      }
    }
    return reval;
  }

  private static readonly bool multiRevenge = false;
  private static Dictionary<int, JsonData> revengeIslands = new Dictionary<int, JsonData>();

  public static void SelfBeAttacked()
  {
    // Acts only at step 6.
    if (guide != 6)
    {
      return;
    }

    JsonData data = datas[guide - 1]["d"];
    // The first built building by id is reported as hit, or id 1 if none is built.
    int weakestId = 1;
    for (int i = 0; i < 5; ++i)
    {
      if (Global.islandData.buildings[i] > 0)
      {
        weakestId = i + 1;
        break;
      }
    }
    JsonData json = new JsonData();
    json["result"] = "defense";
    json["id"] = weakestId;
    json["name"] = data["name"];
    // Removes one shield charge, not below 0, in both localData and the island.
    localData["shield"] =
      Global.islandData.shield = Mathf.Max(JsonUtils.GetInt(localData, "shield", 0) - 1, 0);
    WebSocketClient.OnSelfBeAttacked(json);
    // Then completes step 6.
    StepChanged();
  }

  private static void SaveToLocal()
  {
    // Needs localData to be non-null, so it is valid only between Initialize and GuideFinish.
    PlayerPrefs.SetString(prefsKey, localData.ToJson());
    PlayerPrefs.Save();
  }

  public static int guide
  {
    // Backed by Global.userData.guide, so the value lives outside this class. The setter copies
    // positive values into localData so saves keep the step; setting 0 leaves localData's guide as
    // it was.
    get { return Global.userData.guide; }
    set
    {
      Global.userData.guide = value;
      Debug.Log("Set Guide:" + value);
      if (guide > 0 && localData != null)
      {
        localData["guide"] = guide;
      }
    }
  }
}
