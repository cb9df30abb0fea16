/*
 * Shows an update prompt. On open it fills the current and new version texts and up to three lines
 * of update notes, and for a forced update it hides Later and centers Upgrade horizontally. Either
 * button closes the window through UIWin.Close, passing false for Later and true for Upgrade on to
 * the close callback given to UIManager.OpenWin. Child components are found by fixed paths in
 * OnInit, which UIWin.Awake runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using XLua;

/// <summary>
/// 游戏在线更新提示界面
/// </summary>
[Hotfix]
public class UIUpgrade : UIWin
{
    /// <summary>
    /// Matches the three children Text1 to Text3 that InitWhatsNewUI adds.
    /// </summary>
    private const int MaxWhatIsNewCount = 3;

    private Text           _curVersionText;  //客户端当前版本号
    private Text           _newVersionText;  //新版本号
    private List<Text>     _whatsNewTextList;//更新内容
    private Button         _laterButton;     //关闭界面或直接进入游戏按钮
    private Button         _upgradeButton;   //升级版本按钮

    public UIUpgrade() : base()
    {
        _whatsNewTextList = new List<Text>(MaxWhatIsNewCount);
    }

    protected override void OnInit()
    {
        base.OnInit();

        InitUI();
        _popup = _gameObject.GetComponent<Popup>();
    }

    /// <summary>
    /// 初始化界面各组件
    /// </summary>
    private void InitUI()
    {
        InitVersionUI(_transform.Find("Container/Content/VersionInfo"));
        InitWhatsNewUI(_transform.Find("Container/Content/WhatsNew"));
        InitButtons(_transform.Find("Container/Buttons"));
    }
    /// <summary>
    /// 初始化版本号UI
    /// </summary>
    /// <param name="t"></param>
    private void InitVersionUI(Transform t)
    {
        _curVersionText = t.Find("Current").GetComponent<Text>();
        _newVersionText = t.Find("New").GetComponent<Text>();
    }

    /// <summary>
    /// 初始化更新内容UI
    /// </summary>
    /// <param name="t"></param>
    private void InitWhatsNewUI(Transform t)
    {
        // Cleared first so that running init again still leaves exactly three entries.
        _whatsNewTextList.Clear();
        _whatsNewTextList.Add(t.Find("Text1").GetComponent<Text>());
        _whatsNewTextList.Add(t.Find("Text2").GetComponent<Text>());
        _whatsNewTextList.Add(t.Find("Text3").GetComponent<Text>());
    }

    private void InitButtons(Transform t)
    {
        _laterButton = t.Find("Later").GetComponent<Button>();
        _laterButton.onClick.AddListener(OnLater);

        _upgradeButton = t.Find("Upgrade").GetComponent<Button>();
        _upgradeButton.onClick.AddListener(OnUpgrade);
    }

    /// <summary>
    /// 当界面打开时
    /// </summary>
    /// <param name="obj">版本更新信息</param>
    protected override void OnOpen(object obj)
    {
        // obj is the openParams given to Open; an object of any other type makes this cast throw.
        VersionInfoOfUpdate versionInfo = (VersionInfoOfUpdate)obj;
        _curVersionText.text = Utils.AddVersionFlag(Global.fullVersion);
        _newVersionText.text = Utils.AddVersionFlag(versionInfo.version);
        // Example: "Fix A|Fix B" gives two parts, so Text1 and Text2 show them and Text3 is
        // hidden; parts after the third are not shown.
        string[] texts = versionInfo.newVersionDesc.Split('|');

        for(int i = 0; i < _whatsNewTextList.Count; ++ i)
        {
            if (null == _whatsNewTextList[i]) continue;

            // True when no part exists for index i.
            if (texts.Length < i +1)
            {
                _whatsNewTextList[i].gameObject.SetActive(false);
            }
            else
            {
                _whatsNewTextList[i].gameObject.SetActive(true);
                _whatsNewTextList[i].text = texts[i];
            }
        }

        //强制更新
        if(versionInfo.isForce)
        {
            _laterButton.gameObject.SetActive(false);
            // Only x is set to 0, so the button keeps its height and depth but sits centered
            // within its parent.
            Vector3 pos = _upgradeButton.transform.localPosition;
            _upgradeButton.transform.localPosition = new Vector3(0f, pos.y, pos.z);
        }
    }

    private void OnLater()
    {
        // false reaches the close callback as msg, telling the caller not to upgrade; OnUpgrade
        // sends true.
        Close(false);
    }

    private void OnUpgrade()
    {
        Close(true);
    }
}
