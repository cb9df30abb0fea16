/*
 * Turns a click on an invisible raycast area into the back action. The Button's listener is added
 * on enable and removed on disable. A click calls AndroidBtnBack.OnClick only on Android or in the
 * editor, and only when no guide is running, input is unlocked and interactable, no new island is
 * being found and the pet guide is not active.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(EmptyForRaycast))]
[RequireComponent(typeof(Button))]
public class BackAreaClick : MonoBehaviour
{
    private Button btn
    {
        get
        {
            var b = GetComponent<Button>();
            if (b == null)
            {
                b = this.gameObject.AddComponent<Button>();
            }
            return b;
        }
    }
    private void OnEnable()
    {
        AddListener();
    }

    private void AddListener()
    {
        btn.onClick.AddListener(OnClickArea);
    }

    private void OnDisable()
    {
        btn.onClick.RemoveListener(OnClickArea);
    }

    /// <summary>
    /// 点击附近区域关闭
    /// </summary>
    private void OnClickArea()
    {
        if(Utils.IsAndroid() || Application.isEditor)
        {
            if(Global.userData.guide == 0 && !Global.locked && Global.interactable && !Global.isFindingNewIsland && !GuideMgr.Instance.IsGuideingById(GuideID.Pet))
            {
                AndroidBtnBack.OnClick();
            }
        }
       
    }

}
