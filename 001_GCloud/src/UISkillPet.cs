/*
 * Button for one pet skill slot. SetPet looks up PetData with Pet.GetData, stores the click
 * callback, picks the icon by id and refreshes the mana image. A click on a pet whose status is
 * notOwn starts UIPetUnlockTip.Show; any other click passes the id to the stored callback.
 * UpdateMp can be called again later to refresh the mana fill.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using XLua;

[Hotfix]
public class UISkillPet : MonoBehaviour
{
    private PetData data;
    private Action<int> report;

    private Image icon;
    private Button btn;
    private Image mp;

    /// <summary>
    /// Falls back to 1 when no data exists, so the icon lookup uses icons[0].
    /// </summary>
    public int id { get { return data == null ? 1 : data.id; } }
    private RectTransform rectTransform { get { return transform as RectTransform; } }
    [SerializeField]
    private Sprite[] icons;

    void Awake()
    {
        btn = GetComponentInChildren<Button>();
        btn.onClick.AddListener(OnClick);
        btn.transition = Selectable.Transition.None;
        icon = btn.transform.FindChild("icon").GetComponent<Image>();
        mp = btn.transform.FindChild("mp").GetComponent<Image>();
    }

    void OnClick()
    {
        // When data is null, the click goes to report rather than to the unlock tip.
        if(data != null && data.status == PetStatus.notOwn)
        {
            StartCoroutine(UIPetUnlockTip.Show(id));
        }
        else
            report(id);
    }

    /// <summary>
    /// 设置宠物技能
    /// </summary>
    public void SetPet(int id, Action<int> OnClickReport)
    {
        data = Pet.GetData(id);
        report = OnClickReport;
        // Uses the data-derived id rather than the parameter; icons is indexed from id 1.
        icon.sprite = icons[this.id - 1];
        Utils.SetImageGreyStatus(icon, (data != null) && (data.status != PetStatus.notOwn));
        icon.SetNativeSize();
        UpdateMp();
    }

    /// <summary>
    /// 更新蓝量
    /// </summary>
    public void UpdateMp()
    {
        // Without data, the mana image is left unchanged.
        if (data == null)
            return;

        Utils.SetImageGreyStatus(mp, data.canUseSkill);
        mp.SetNativeSize();

        // An mpMax of 0 would divide by zero, so the fill is set to empty instead.
        if (data.mpMax == 0)
        {
            mp.fillAmount = 0;
            return;
        }
        // For example, mp 30 of mpMax 120 gives a fill of 0.25.
        mp.fillAmount = (float)data.mp / data.mpMax;
    }
}
