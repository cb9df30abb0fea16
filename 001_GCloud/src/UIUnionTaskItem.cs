/*
 * Drives one union-task row in a list. SetData passes the task to InitInfo, which stores it in
 * _data, writes the localized description with a shortened "(done/target)" count and sets SkipType
 * from the task's Scene. SetData then shows either the finished marker or the skip button.
 * DOScaleIcon, Finish and DoNickTween animate or toggle that same pair of marker and button. A
 * click on the skip button reaches ToSkip, which checks unlock gates and then runs the jump,
 * hiding or restoring UnionPanel around it according to SkipType. Whenever a method's static XLua
 * delegate field is non-null, the method forwards its arguments to that delegate and returns
 * without running its own body.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class UIUnionTaskItem : UnityEngine.MonoBehaviour {
    public UnityEngine.UI.Text DescLabel;
    public UnityEngine.UI.Image BgImage;
    public UnityEngine.UI.Image FinishImage;
    public UnityEngine.UI.Image[] RewardIcons;
    public UnityEngine.CanvasGroup canvasGroup;
    public UnityEngine.CanvasGroup FinishGroup;
    public UnityEngine.CanvasGroup ButtonGroup;
    /// <summary>
    /// Starts as AngryBird in the constructor and is overwritten from data.Scene by InitInfo. It
    /// chooses the gate checks in ToSkip, the panel handling in ToSkipRoutine and the jump target.
    /// </summary>
    public JumpType SkipType;
    public UnityEngine.UI.Button SkipBtn;
    /// <summary>
    /// Null until InitInfo first runs. NickTweenRoutine falls back to it when given null data, and
    /// ToSkipRoutine reads type and condition from it.
    /// </summary>
    private UnionTaskInfoData _data;
    /// <summary>
    /// Entry i stands for a factor of 10000^(i+1), so the array length caps how many times
    /// ShortenMoney divides.
    /// </summary>
    private string[] moneyUnitsChinese = new string[] { "万", "亿", "兆" };
    private static XLua.__Gen_Hotfix_Delegate6 _c__Hitfix0_ctor;
    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_Awake;
    private static XLua.__Gen_Hotfix_Delegate132 __Hitfix0_SetData;
    private static XLua.__Gen_Hotfix_Delegate12 __Hitfix0_InitInfo;
    private static XLua.__Gen_Hotfix_Delegate262 __Hitfix0_ShortenMoney;
    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_DOScaleIcon;
    private static XLua.__Gen_Hotfix_Delegate20 __Hitfix0_ScaleIcon;
    private static XLua.__Gen_Hotfix_Delegate34 __Hitfix0_Finish;
    private static XLua.__Gen_Hotfix_Delegate12 __Hitfix0_DoNickTween;
    private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_NickTween;
    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_ToSkip;
    private static XLua.__Gen_Hotfix_Delegate20 __Hitfix0_ToSkipIEnumerator;
    private static XLua.__Gen_Hotfix_Delegate1 __Hitfix0_IsPetPanel;
    private static XLua.__Gen_Hotfix_Delegate1 __Hitfix0_IsToUnionPanel;
    private static XLua.__Gen_Hotfix_Delegate1 __Hitfix0_IsNeedCloudPanel;
    public UIUnionTaskItem() {
        SkipType = JumpType.AngryBird;
        if (_c__Hitfix0_ctor != null) {
            _c__Hitfix0_ctor.Invoke(this);
        }
    }
    private void Awake() {
        if (__Hitfix0_Awake != null) {
            __Hitfix0_Awake.Invoke(this);
            return;
        }
        // The marker stays hidden until SetData, Finish or a tween decides it should show.
        FinishImage.gameObject.SetActive(false);
        SkipBtn.onClick.AddListener(ToSkip);
    }
    public void SetData(UnionTaskInfoData data, bool isBeginShow = false) {
        if (__Hitfix0_SetData != null) {
            __Hitfix0_SetData.Invoke(this, data, isBeginShow);
            return;
        }
        InitInfo(data);
        // Shows the marker only when the task is done and isBeginShow is false; with isBeginShow
        // true, neither marker nor button is shown. For example, RealTimes 3 and Times 5 show the
        // skip button.
        FinishImage.gameObject.SetActive(data.RealTimes >= data.Times && !isBeginShow);
        SkipBtn.gameObject.SetActive(data.RealTimes < data.Times && !isBeginShow);
    }
    private void InitInfo(UnionTaskInfoData data) {
        if (__Hitfix0_InitInfo != null) {
            __Hitfix0_InitInfo.Invoke(this, data);
            return;
        }
        _data = data;
        // The localization key ends with TaskDesc, and the text it returns is itself a format
        // string whose {0} receives the shortened target.
        var nameFormat = Language.GetText(string.Format("ui.uniontask.taskname.{0}", data.TaskDesc));
        var desc = string.Format(nameFormat, ShortenMoney(data.Times));
        // Appends the progress in orange rich text. For example, RealTimes 12000 and Times 25000
        // give "(1万/2万)", because each value is truncated after division.
        desc = string.Format("{0}<color=#ec7413>({1}/{2})</color>", desc, ShortenMoney(data.RealTimes), ShortenMoney(data.Times));
        DescLabel.text = desc;
        // The cast does not check that Scene is a defined JumpType value.
        SkipType = (JumpType)data.Scene;
    }

    private string ShortenMoney(int num) {
        if (__Hitfix0_ShortenMoney != null) {
            return __Hitfix0_ShortenMoney.Invoke(this, num);
        }
        // Repeatedly divides by 10000 until the value is at most 10000, then truncates and adds
        // the unit: 25000 gives 2.5 and so "2万"; 123456789 gives 12345.6789, then 1.23456789, and
        // so "1亿". Exactly 10000 stays "10000".
        int index = -1;
        float val = num;
        // The second condition stops the loop at the last unit, so index never leaves the array.
        while (val > 10000 && index < moneyUnitsChinese.Length - 1)
        {
            index++;
            val /= 10000;
        }
        // Truncates toward zero instead of rounding, so 1.99 becomes 1.
        val = (int)val;

        return val.ToString() + (index < 0 ? "" : moneyUnitsChinese[index]);
    }

    public void DOScaleIcon() {
        if (__Hitfix0_DOScaleIcon != null) {
            __Hitfix0_DOScaleIcon.Invoke(this);
            return;
        }
        StartCoroutine(ScaleIcon());
    }

    private IEnumerator ScaleIcon() {
        if (__Hitfix0_ScaleIcon != null) {
            return __Hitfix0_ScaleIcon.Invoke(this);
        }
        // The delegate check sits outside the iterator so it runs when the method is called, not
        // lazily on the first MoveNext.
        return ScaleIconRoutine();
    }

    private IEnumerator ScaleIconRoutine() {
        for (var i = 0; i < RewardIcons.Length; i++)
        {
            // Every reward icon pops from 0.3 to full size with a bounce over 0.35 s. These tweens
            // are not awaited.
            RewardIcons[i].transform.localScale = Vector3.one * 0.3f;
            RewardIcons[i].transform.DOScale(Vector3.one, 0.35f).SetEase(Ease.OutBounce);
        }

        SkipBtn.gameObject.SetActive(false);
        // The finished group starts transparent at 1.5 scale and fades in over 0.2 s, while the
        // skip button is hidden for good.
        FinishGroup.transform.localScale = Vector3.one * 1.5f;
        FinishGroup.alpha = 0;
        FinishImage.gameObject.SetActive(true);
        FinishImage.transform.DOScale(1, 0.2f);
        FinishGroup.DOFade(1, 0.2f);
        // The wait matches the 0.2 s fade, so the coroutine ends once the marker is fully shown.
        yield return new WaitForSeconds(0.2f);
    }

    public void Finish(bool isShow = true) {
        if (__Hitfix0_Finish != null) {
            __Hitfix0_Finish.Invoke(this, isShow);
            return;
        }
        // Always shows exactly one of marker and button, with no reference to the task counts.
        FinishImage.gameObject.SetActive(isShow);
        SkipBtn.gameObject.SetActive(!isShow);
    }

    public void DoNickTween(UnionTaskInfoData data) {
        if (__Hitfix0_DoNickTween != null) {
            __Hitfix0_DoNickTween.Invoke(this, data);
            return;
        }
        StartCoroutine(NickTween(data));
    }

    private IEnumerator NickTween(UnionTaskInfoData data) {
        if (__Hitfix0_NickTween != null) {
            return __Hitfix0_NickTween.Invoke(this, data);
        }
        return NickTweenRoutine(data);
    }

    private IEnumerator NickTweenRoutine(UnionTaskInfoData data) {
        // A null argument replays the row with the task it already holds.
        if (data == null)
            data = _data;
        var rectTransform = (RectTransform)DescLabel.transform;
        // Slides the label to x=150 while the whole row fades out, both over 0.3 s.
        rectTransform.DOAnchorPos(new Vector3(150, 0, 0), 0.3f);
        canvasGroup.DOFade(0, 0.3f);
        // In this branch the visible marker grows and fades out. The button's parent collapses to
        // zero and scales back in after 0.2 s, so both branches wait 0.3 s in total.
        if (FinishImage.gameObject.activeSelf)
        {
            FinishImage.transform.DOScale(1.5f, 0.3f);
            FinishGroup.DOFade(0, 0.3f);
            SkipBtn.transform.parent.localScale = Vector3.zero;
            yield return new WaitForSeconds(0.2f);

            SkipBtn.transform.parent.DOScale(1, 0.2f);

            yield return new WaitForSeconds(0.1f);
            FinishImage.gameObject.SetActive(data.RealTimes >= data.Times);
            SkipBtn.gameObject.SetActive(data.RealTimes < data.Times);
            // Resets the group's scale and alpha so a later ScaleIconRoutine or SetData starts
            // from a visible, unscaled marker.
            FinishGroup.transform.localScale = Vector3.one;
            FinishGroup.alpha = 1;
        }
        else
        {
            FinishImage.gameObject.SetActive(data.RealTimes >= data.Times);
            SkipBtn.gameObject.SetActive(data.RealTimes < data.Times);
            yield return new WaitForSeconds(0.3f);
        }

        // Refreshes the text and SkipType before the return slide: the label snaps to x=0, then
        // moves to x=29 as the row fades back in.
        InitInfo(data);
        rectTransform.anchoredPosition = Vector3.zero;
        rectTransform.DOAnchorPos(new Vector3(29, 0, 0), 0.3f);
        canvasGroup.DOFade(1, 0.3f);
    }

    private void ToSkip() {
        if (__Hitfix0_ToSkip != null) {
            __Hitfix0_ToSkip.Invoke(this);
            return;
        }
        // If the "slingshot" feature is locked, shows a tip built with the star count from its
        // unlock data and does not jump.
        if (SkipType == JumpType.AngryBird && !MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("slingshot", false))
        {
            TopTip.Show(string.Format(Language.GetText("UI.AngryBird.notopen"), MonoSingleton<FucUnlockMgr>.Instance.GetUnlockDataById("slingshot").star), 2);
            return;
        }
        // For SendEnergy, gives up with a tip when no union energy can be claimed.
        if (SkipType == JumpType.SendEnergy && !FriendSendEnergyMgr.Instance.HasEnergyCanClaim(FriendType.union))
        {
            TopTip.Show(Language.GetText("uniontask.sendtili.no"), 2);
            return;
        }
        CoroutineProxy.Start(ToSkipIEnumerator());
    }

    private IEnumerator ToSkipIEnumerator() {
        if (__Hitfix0_ToSkipIEnumerator != null) {
            return __Hitfix0_ToSkipIEnumerator.Invoke(this);
        }
        return ToSkipRoutine();
    }

    private IEnumerator ToSkipRoutine() {
        // There are three cases. Union targets jump without touching UnionPanel. Cloud targets
        // jump first and then call Hide with false after 0.8 s. Every other target calls Hide with
        // true, waits 0.8 s, then jumps.
        if (!IsToUnionPanel() && !IsNeedCloudPanel())
        {
            UnionUIManager.GetInstance().Hide(UnionUIName.UnionPanel, true);
            yield return new WaitForSeconds(0.8f);
        }

        // The jump argument concatenates _data.type and _data.condition, so InitInfo must have run
        // before a skip click.
        CoroutineProxy.Start(JumpInfoHelper.Jump(SkipType, JumpFormType.UnionTask, string.Concat(_data.type, _data.condition)));
        if (IsNeedCloudPanel())
        {
            yield return new WaitForSeconds(0.8f);
            UnionUIManager.GetInstance().Hide(UnionUIName.UnionPanel, false);
        }
    }

    private bool IsPetPanel() {
        if (__Hitfix0_IsPetPanel != null) {
            return __Hitfix0_IsPetPanel.Invoke(this);
        }
        return SkipType == JumpType.Pet;
    }

    private bool IsToUnionPanel() {
        if (__Hitfix0_IsToUnionPanel != null) {
            return __Hitfix0_IsToUnionPanel.Invoke(this);
        }
        // This set shares no member with IsNeedCloudPanel's set, so the first branch of
        // ToSkipRoutine and the second never both apply.
        return SkipType == JumpType.UnionTask || SkipType == JumpType.Union || SkipType == JumpType.UnionInfo;
    }

    private bool IsNeedCloudPanel() {
        if (__Hitfix0_IsNeedCloudPanel != null) {
            return __Hitfix0_IsNeedCloudPanel.Invoke(this);
        }
        return SkipType == JumpType.AngryBird || SkipType == JumpType.Dungeon || SkipType == JumpType.DungeonFriendList ||
               SkipType == JumpType.Map || SkipType == JumpType.HandBook;
    }
}
