/*
 * Drives a single popup that lists server messages and mail on two tabs. Static coroutines load
 * the popup prefab on demand and fetch both lists from msgcenter/get/ into lazily created shared
 * models. ShowInternal then waits on the requesting flag and fills the two virtual lists from
 * those models. Hide closes the popup and sends the mail IDs queued in mailIDs to the server in
 * one comma-joined request. The reward coroutines post claims, update user properties and report
 * the outcome through a GetRewardCallBack, and red points on both views are refreshed after each
 * successful server change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using XLua;

public class MessageController : MonoBehaviour
{
  [SerializeField]
  private UIMessage uiMessage;
  [SerializeField]
  private TabGroup tabGroup;
  [SerializeField]
  private UIMailView uiMailView;
  /// <summary>
  /// Kept after Initialize so that OnDestroy can unload the loaded prefab asset.
  /// </summary>
  static GameAssetRequest request;
  private static MessageModel _messageModel = null;
  public delegate void GetRewardCallBack( bool success );
  private static UIMailModel _mailModel = null;
  static MessageController mInstance;
  public Popup popup;
  /// <summary>
  /// Created on first access, so static coroutines can fill the model before any popup instance
  /// exists.
  /// </summary>
  public static MessageModel messageModel
  {
    get
    {
      if (_messageModel == null)
      {
        _messageModel = new MessageModel();
      }
      return _messageModel;
    }
  }

  public static UIMailModel mailModel
  {
    get
    {
      if (_mailModel == null)
      {
        _mailModel = new UIMailModel();
      }
      return _mailModel;
    }
  }

  /// <summary>
  /// IDs of mail waiting to have their status changed on the server; _readMail drains them in order
  /// when the popup hides.
  /// </summary>
  public static Queue<int> mailIDs = new Queue<int>();
  /// <summary>
  /// True while ReqeustData is in flight. ShowInternal and any second ReqeustData call poll it
  /// every frame to wait for the result.
  /// </summary>
  public bool requesting;

  /// <summary>
  /// Item rows call the static hideMessage delegates, which are pointed here at this instance's
  /// Hide.
  /// </summary>
  public void Awake()
  {
    UIMessageItem.hideMessage = HideAction;
    UIMailItem.hideMessage = HideAction;
    tabGroup.onChanged += OnTabChanged;
    tabGroup.SelectedIndex = 0;
  }

  void Update()
  {

  }


  void OnDestroy()
  {
    request.Unload();
  }

  /// <summary>
  /// Loads and instantiates the popup at most once. The null check is repeated after the
  /// asynchronous load because another caller may have created the instance while this one waited.
  /// </summary>
  public static IEnumerator Initialize()
  {
    if (MessageController.mInstance == null)
    {
      request = GameAssets.LoadAsync<GameObject>("Message/UI_Message");
      yield return request;
      if (MessageController.mInstance == null)
      {
        GameObject instance = Instantiate(request.asset as GameObject);
        instance.name = "UI_Message";
        MessageController.mInstance = instance.GetComponent<MessageController>();
      }
    }
  }

  /// <summary>
  /// Login path: it fetches auto messages and goes on only if at least one message entry came back.
  /// It then loads the popup, waits until the game is not busy and the camera is in play or island
  /// mode, and shows the popup without refetching. Nothing is shown on a completed island. The
  /// coroutine returns only once the popup is closed or destroyed, so a caller can chain steps
  /// after it.
  /// </summary>
  public static IEnumerator LoginCheck()
  {
    yield return RequestDataAuto();
    if (MessageController.messageModel.datas == null
    || MessageController.messageModel.datas.Count == 0)
    {
      yield break;
    }
    if (MessageController.mInstance == null)
    {
      yield return MessageController.Initialize();
    }

    while (Global.busy || !Global.camera.isPlayOrIsland)
    {
      yield return null;
    }

    if (Global.camera.status == CameraStatus.Island && Global.islandData.isCompleted)
    {
      yield break;
    }

    yield return MessageController.Show(false);
    while (MessageController.mInstance != null && MessageController.mInstance.popup.gameObject.activeSelf)
    {
      yield return null;
    }
  }

  /// <summary>
  /// Fetches with type=auto. Message datas is cleared first, so null afterwards means the request
  /// failed, while an empty list means success with nothing to show. Parsing is skipped once the
  /// popup has been opened.
  /// </summary>
  private static IEnumerator RequestDataAuto()
  {
    MessageController.messageModel.datas = null;
    WWWForm form = new WWWForm();
    form.AddField("type", "auto");
    HTTPOperation operation = HTTP.Submit("msgcenter/get/", form);
    yield return operation;
    LitJson.JsonData json = operation.GetJsonData();
    // ret defaults to int.MinValue, so a missing or unreadable response counts as a failure.
    if (JsonUtils.GetInt(json, "ret", int.MinValue) == 0)
    {
      MessageController.messageModel.datas = new List<Hashtable>();
      LitJson.JsonData data = JsonUtils.GetJson(json, "data");
      if (data != null && data.IsArray && data.Count > 0)
      {
        if (!MessageController.messageModel.opened)
        {
          MessageController.messageModel.ParseData(data);
        }
      }

      LitJson.JsonData mail = JsonUtils.GetJson(json, "mail");
      if (mail != null && mail.IsArray && mail.Count > 0)
      {
        if (!MessageController.messageModel.opened)
        {
          MessageController.mailModel.ParseData(mail);
        }
      }
    }
  }


  /// <summary>
  /// A second caller only waits for the running request to finish and then returns without fetching
  /// again. On success both models get fresh lists, so null datas afterwards tells ShowInternal
  /// that the fetch failed.
  /// </summary>
  public IEnumerator ReqeustData()
  {
    if (requesting)
    {
      while (requesting)
      {
        yield return null;
      }
      yield break;
    }
    requesting = true;
    MessageController.messageModel.datas = null;
    WWWForm form = new WWWForm();
    HTTPOperation operation = HTTP.Submit("msgcenter/get/", form);
    yield return operation;
    LitJson.JsonData json = operation.GetJsonData();
    if (JsonUtils.GetInt(json, "ret", int.MinValue) == 0)
    {
      MessageController.messageModel.datas = new List<Hashtable>();
      MessageController.mailModel.datas = new List<Hashtable>();
      LitJson.JsonData data = JsonUtils.GetJson(json, "data");
      if (data != null && data.IsArray && data.Count > 0)
      {
        MessageController.messageModel.ParseData(data);
      }

      LitJson.JsonData mail = JsonUtils.GetJson(json, "mail");
      if (mail != null && mail.IsArray && mail.Count > 0)
      {
        MessageController.mailModel.ParseData(mail);
      }

    }
    requesting = false;
  }

  /// <summary>
  /// Global.locked stays set across the whole load-and-show sequence and is cleared after
  /// ShowInternal finishes.
  /// </summary>
  public static IEnumerator Show( bool requestData = true )
  {
    Global.locked = true;
    if (MessageController.mInstance == null)
    {
      yield return MessageController.Initialize();
    }
    yield return MessageController.mInstance.ShowInternal( requestData );
    Global.locked = false;
  }

  /// <summary>
  /// Does nothing if the popup is already visible. Otherwise it starts the fetch alongside, clears
  /// and hides both lists, registers Hide as the back action and opens the popup. After requesting
  /// drops, it chooses for each tab between the bad-network notice (null data), the empty view
  /// (zero entries) or a rebuilt list.
  /// </summary>
  IEnumerator ShowInternal( bool requestData )
  {
    tabGroup.SelectedIndex = 0;
    if (!popup.visible)
    {
      if (requestData)
      {
        CoroutineProxy.Start( ReqeustData() );
      }
      this.uiMessage.virtualList.ClearList();
      this.uiMessage.loading.SetActive( false );
      this.uiMessage.list.SetActive( false );
      this.uiMessage.empty.SetActive( false );
      this.uiMailView.virtualList.ClearList();
      this.uiMailView.list.SetActive( false );
      this.uiMailView.empty.SetActive( false );
      BackInfo backInfo = new BackInfo( MessageController.mInstance.name );
      backInfo.close = Hide;
      EventCenter.Invoke( "WindowChange", backInfo );

      CoroutineProxy.Start( popup.Show() );
      // Once opened is set, RequestDataAuto no longer parses into the models.
      messageModel.opened = true;

      if (requesting)
      {
        this.uiMessage.loading.SetActive( true );
      }

      while (requesting)
      {
        yield return null;
      }
      uiMessage.loading.SetActive( false );

      if (MessageController.messageModel.datas == null)
      {
        NetUtils.BadNetwork();
      }
      else if (MessageController.messageModel.datas.Count == 0)
      {
        this.uiMessage.empty.SetActive( true );
      }
      else
      {
        // Resolves each entry's iconKey to a sprite and stores it under icon for the list items; a
        // key that does not resolve leaves no icon entry.
        foreach (Hashtable model in MessageController.messageModel.datas)
        {
          if (model.ContainsKey( "iconKey" ))
          {
            Sprite icon = UIMessage.GetSprite( (string)model[ "iconKey" ] );
            if (icon != null)
            {
              model[ "icon" ] = icon;
            }
          }
        }
        this.uiMessage.list.SetActive( true );

        uiMessage.virtualList.Rebuild( MessageController.messageModel.datas.Count );
        // The unread notice flag is cleared only when entries were actually listed.
        MessageController.messageModel.noticeVisible = false;
      }
      if (MessageController.mailModel.datas == null)
      {
        NetUtils.BadNetwork();
      }
      else if (MessageController.mailModel.datas.Count == 0)
      {
        this.uiMailView.empty.SetActive( true );
      }
      else
      {
        this.uiMailView.list.SetActive( true );

        uiMailView.virtualList.Rebuild( MessageController.mailModel.datas.Count );
        MessageController.mailModel.noticeVisible = false;
      }
      SetRedPoint();
    }
  }

  /// <summary>
  /// Closing always flushes the queued mail IDs through ReadMail, whichever tab was open.
  /// </summary>
  public void Hide()
  {
    BackInfo backInfo = new BackInfo( MessageController.mInstance.name );
    EventCenter.Invoke( "CloseWindow", backInfo );
    StartCoroutine( popup.Hide() );
    ReadMail();
  }

  public static void HidePanel()
  {
    if (mInstance == null)
    {
      return;
    }
    mInstance.Hide();
  }

  public void HideAction()
  {
    Hide();
  }

  /// <summary>
  /// Rebuilds the newly selected list from current data, then shows only that list's container.
  /// Index 0 is messages and 1 is mail.
  /// </summary>
  private void OnTabChanged( int tabIndex )
  {
    if (tabIndex == 0 && MessageController.messageModel.datas != null)
    {
      uiMessage.virtualList.Rebuild( MessageController.messageModel.datas.Count );
    }
    if (tabIndex == 1 && MessageController.mailModel.datas != null)
    {
      uiMailView.virtualList.Rebuild( MessageController.mailModel.datas.Count );
    }
    uiMessage.virtualList.transform.parent.gameObject.SetActive( tabIndex == 0 );
    uiMailView.virtualList.transform.parent.gameObject.SetActive( tabIndex == 1 );
  }

  /// <summary>
  /// Posts a claim for message id, and success needs ret 0 plus a data key. On success the data
  /// part updates user properties and plays the reward box before the callback gets true. On
  /// failure, ret -1 and -2 get their own log text, every failure shows the bad-network notice, and
  /// the callback gets false. The callback must not be null here.
  /// </summary>
  public static IEnumerator GetReward( int id, bool hideMainUI, MessageController.GetRewardCallBack callback )
  {
    WWWForm form = new WWWForm();
    form.AddField( "id", id );
    TencentRewardHelper.Report( ref form );
    // The loading flag covers only the HTTP wait.
    Global.loadingActive = true;
    HTTPOperation operation = HTTP.Submit( "msgcenter/reward", form );
    yield return operation;
    Global.loadingActive = false;
    LitJson.JsonData json = operation.GetJsonData();
    if (JsonUtils.GetInt( json, "ret", int.MinValue ) == 0 && json.Keys.Contains( "data" ))
    {
      if (mInstance != null && hideMainUI)
        mInstance.HideAction();
      json = json[ "data" ];
      UserProperty.Update( json ).PlayRewardsBox( string.Empty, "box3" );
      EventCenter.Invoke( "UpdateNoticeNum", null );
      callback( true );
      SetRedPoint();
    }
    else
    {
      switch (JsonUtils.GetInt( json, "ret", int.MinValue ))
      {
        case -1:
          Debug.LogError( "消息中心，没有数据:" + -1 );
          break;
        case -2:
          Debug.LogError( "消息中心，已经领过了,服务器错误:" + -2 );
          break;
        default:
          Debug.LogError( "消息中心，未知原因:" + JsonUtils.GetInt( json, "ret", int.MinValue ) );
          break;
      }
      NetUtils.BadNetwork();
      callback( false );
    }
  }

  /// <summary>
  /// Claims the invite reward for friend uid. On ret 0 the whole response updates user properties,
  /// SystemRewardCount drops by one, and a friendComing daily-task record is sent. The callback may
  /// be null.
  /// </summary>
  public static IEnumerator GetInviteReward( string uid, bool hideMainUI, MessageController.GetRewardCallBack callback )
  {
    WWWForm form = new WWWForm();
    form.AddField( "fuid", uid );
    TencentRewardHelper.Report( ref form );
    Global.loadingActive = true;
    HTTPOperation operation = HTTP.Submit( "userinvite/eachReward/", form );
    yield return operation;
    Global.loadingActive = false;
    LitJson.JsonData json = operation.GetJsonData();
    if (JsonUtils.GetInt( json, "ret", int.MinValue ) == 0)
    {
      if (mInstance != null && hideMainUI)
        mInstance.HideAction();
      UserProperty.Update( json );
      UIMessage.model.SystemRewardCount--;
      EventCenter.Invoke( "UpdateNoticeNum", null );
      EventCenter.Invoke( "DailyTaskRecord", Utils.Hash( "id", "friendComing", "record", 1 ) );
      if (callback != null)
        callback( true );
      SetRedPoint();
    }
    else
    {
      NetUtils.BadNetwork();
      if (callback != null)
        callback( false );
    }
  }

  void ReadMail()
  {
    CoroutineProxy.Start( _readMail() );
  }

  /// <summary>
  /// Drains the queue into a comma-separated string, so queued 4, 7, 9 becomes "4,7,9", and sends
  /// it in one request. IDs leave the queue before sending, so after a failed request only the ret
  /// value is logged and those IDs are not queued again.
  /// </summary>
  IEnumerator _readMail()
  {
    if (MessageController.mailIDs.Count > 0)
    {
      string msgids = string.Empty;
      while (true)
      {
        msgids += MessageController.mailIDs.Dequeue().ToString();
        if (MessageController.mailIDs.Count > 0)
        {
          msgids += ",";
        }
        else
          break;
      }
      WWWForm form = new WWWForm();
      form.AddField( "msgid", msgids );
      HTTPOperation operation = HTTP.Submit( "msgcenter/changeStatus", form );
      yield return operation;
      LitJson.JsonData json = operation.GetJsonData();
      if (JsonUtils.GetInt( json, "ret", int.MinValue ) == 0)
      {
        SetRedPoint();
      }
      else
      {
        int ret = JsonUtils.GetInt( json, "ret", int.MinValue );
        Debug.LogError( "set mail status errer:" + ret );
      }
    }
  }

  /// <summary>
  /// Does nothing when the popup has not been created.
  /// </summary>
  public static void SetRedPoint()
  {
    if (mInstance != null)
    {
      mInstance.uiMailView.SetRedPoint();
      mInstance.uiMessage.SetRedPoint();
    }
  }
}
