/*
 * Fills the task center's main-mission panel: name, description, target, progress bar, reward
 * list, and a button that either claims the reward or jumps to where the mission is played.
 * SetupContent is the entry point. It can run before Awake because InitUI is built lazily, and it
 * reads DailyTaskModule.MainMissionData every time rather than keeping its own copy. Reward slots
 * are cloned from the first slot in the group and reused across missions. OnDisable undoes any
 * name-swap tween left half done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MainMissionUI : MonoBehaviour
{
    [SerializeField] private Sprite _getButtonSprite;

    [SerializeField] private Sprite _goButtonSprite;

    private Transform _transform;

    private GameObject _contentGO;

    private GameObject _noMissionGO;

    private Text _nameText;

    private Text _descriptionText;

    private Text _targetText;

    private Text _progressText;

    private Button _button;

    private Image _buttonImage;
    private Language _buttonLanguage;

    private Text _buttonText;

    private RectTransform _progressRectTrans;

    private Transform _rewardRootTrans;

    private GameObject _changeEffectGO;

    private GameObject _rewardPrefab;

    /// <summary>
    /// Starts holding the slot already in the prefab; LoadRewardItem appends clones.
    /// </summary>
    private List<Transform> _rewardItemTransList = new List<Transform>();

    private void Awake()
    {
        InitUI();
    }

    private void InitUI()
    {
        // InitUI can be reached from both Awake and SetupContent; this guard stops the lookups and
        // the click listener from being added twice.
        if (null != _transform)
            return;

        _transform = transform;
        _noMissionGO = _transform.Find("NoMissionTips").gameObject;

        var contentTrans = _transform.Find("Content");
        _contentGO = contentTrans.gameObject;

        var childCount = contentTrans.childCount;
        for (int i = 0; i < childCount; i++) {
            var child = contentTrans.GetChild(i);

            switch (child.name) {
                case "Title":
                    _nameText = child.Find("NameMask/Name").GetComponent<Text>();
                    _changeEffectGO = child.Find("Shuaxin_effect").gameObject;
                    break;

                case "Description":
                    _descriptionText = child.GetComponent<Text>();
                    break;

                case "Target":
                    _targetText = child.Find("Tips").GetComponent<Text>();
                    var progressTrans = child.Find("Progress");
                    _progressRectTrans = progressTrans.Find("Foreground").GetComponent<RectTransform>();
                    _progressText = progressTrans.Find("Value").GetComponent<Text>();
                    break;

                case "Rewards":
                    _rewardRootTrans = child.Find("Group");
                    // The first slot serves as slot 0 and also as the template for extra slots.
                    var rewardItemTrans = _rewardRootTrans.GetChild(0);
                    _rewardItemTransList.Add(rewardItemTrans);
                    _rewardPrefab = rewardItemTrans.gameObject;
                    break;

                case "Button":
                    _button = child.GetComponent<Button>();
                    _button.onClick.AddListener(OnClickButton);
                    _buttonImage = child.GetComponent<Image>();
                    _buttonText = child.GetComponentInChildren<Text>();
                    _buttonLanguage = child.GetComponentInChildren<Language>();
                    break;
            }
        }
    }

    /// <summary>
    /// Closing the panel mid-swap would leave the name shifted or faded, so the tweens are killed
    /// and the position and alpha put back.
    /// </summary>
    void OnDisable()
    {
        _changeEffectGO.SetActive(false);
        _nameText.rectTransform.DOKill();
        _nameText.DOKill();
        _nameText.rectTransform.anchoredPosition = Vector2.zero;
        var nameColor = _nameText.color;
        nameColor.a = 1f;
        _nameText.color = nameColor;
    }

    private void OnClickButton()
    {
        MainMissionData data = DailyTaskModule.MainMissionData;
        if (null == data)
            return;

        if (data.IsDone()) {
            // The button is disabled so the reward cannot be claimed twice; SetButton turns it
            // back on when the status is next set up.
            _button.enabled = false;
            DailyTaskModule.GetMainMissionReward();
            return;
        }

        // An unfinished mission closes the task center and jumps using the mission's jumpType and
        // key.
        MonoSingleton<UIManager>.Instance.CloseWin(WinID.UITaskCenter, null);
        CoroutineProxy.Start(JumpInfoHelper.Jump(data.jumpType, JumpFormType.DailyTask, data.key));
    }

    public IEnumerator SetupContent(bool showTween = false)
    {
        if (null == _transform) {
            InitUI();
        }

        MainMissionData data = DailyTaskModule.MainMissionData;
        // Exactly one of the empty-state tip and the content is shown.
        _noMissionGO.SetActive(null == data);
        _contentGO.SetActive(null != data);
        if (null == data)
            yield break;

        _descriptionText.text = data.Description;
        // Rewards fill in their own coroutine, so the name tween below does not wait for icons to
        // load.
        StartCoroutine(SetReward(data.reward));
        SetupStatus(data);

        float t = 0.6f;
        RectTransform rect = _nameText.rectTransform;
        // The swap slides the old name 100 right while fading it out over 0.6s, then swaps the
        // text and slides the new name back in over another 0.6s, 1.2s in all. Without the tween
        // the text changes at once.
        if (showTween) {
            _changeEffectGO.SetActive(true);
            rect.DOAnchorPos(new Vector2(100f, 0f), t);
            _nameText.DOFade(0f, t);
            AudioPlayer.Play("StarGain.mp3");
            yield return new WaitForSeconds(t);
        }
        _nameText.text = data.Name;
        if (showTween) {
            rect.DOAnchorPos(new Vector2(0f, 0f), t);
            _nameText.DOFade(1f, t);
            yield return new WaitForSeconds(t);
            _changeEffectGO.SetActive(false);
        }

        GuideMgr.Instance.SetTarget("MainTaskRewardBtn", _button.transform, Vector2.one * 2);
        GuideMgr.Instance.SetTarget("MainTaskInfo",_transform, Vector2.one * 1.1f);
    }

    public void SetupStatus(MainMissionData data)
    {
        _targetText.text = data.Target;
        _progressText.text = data.ProgressText;
        // Same clamped mapping as the tip but with a range of 13 to 148; Progress 0.5 gives 80.5.
        float width = data.current <= 0 ? 0 : Mathf.Lerp(13, 148, data.Progress);
        _progressRectTrans.sizeDelta = new Vector2(width, 13);
        SetButton();
    }

    private IEnumerator SetReward(RewardData reward)
    {
        // reward.Show is handed ShowRewardItemCoroutine to fill each reward's slot.
        yield return reward.Show(ShowRewardItemCoroutine);

        var rewardCount = reward.RewardCount;
        // Hides slots left over from an earlier, larger reward; if 4 slots exist and RewardCount
        // is 2, slots 2 and 3 are hidden.
        for (int i = rewardCount, max = _rewardItemTransList.Count; i < max; i++) {
            _rewardItemTransList[i].gameObject.SetActive(false);
        }
    }

    private IEnumerator ShowRewardItemCoroutine(int index, string propertyKey, long num, int subItemKey)
    {
        // Adds just one slot, so an index is expected to be at most one past the current list.
        if (index >= _rewardItemTransList.Count) {
            LoadRewardItem();
        }

        var item = _rewardItemTransList[index];
        item.gameObject.SetActive(true);
        StartCoroutine(PropertyUtils.SetPropertyIcon(item.Find("Icon").GetComponent<Image>(), propertyKey, subItemKey));
        // The amount is written as "x" and then the shortened number.
        item.Find("Num").GetComponent<Text>().text = string.Format("x{0}", Utils.ShortenMoney(num, false));
        yield break;
    }

    private void LoadRewardItem()
    {
        var item = Instantiate(_rewardPrefab).transform;
        item.SetParent(_rewardRootTrans, false);
        _rewardItemTransList.Add(item);
    }

    private void SetButton()
    {
        _button.enabled = true;
        // Reads the module's current mission data, not the data passed to SetupStatus.
        if (DailyTaskModule.MainMissionData.IsDone()) {
            _buttonImage.sprite = _getButtonSprite;
            _buttonText.text = Language.GetText("UI.DailyTask.claim");
            _buttonLanguage.SetEffectType(Language.TextEffectType.ShadowYellow);
        }
        else {
            _buttonImage.sprite = _goButtonSprite;
            _buttonText.text = Language.GetText("UI.DailyTask.btnGo");
            _buttonLanguage.SetEffectType(Language.TextEffectType.ShadowBlue);
        }
    }
}
