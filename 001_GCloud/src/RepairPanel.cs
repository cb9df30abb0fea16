/*
 * Drives the repair buttons. Every LateUpdate while the panel is visible, it shows the button for
 * each slot whose building value is positive and whose status is Damage, and hides the rest. No
 * button shows during guide step 8. The Animator runs only while at least one button is shown, and
 * hiding the panel hides all buttons at once.
 */
using UnityEngine;

public class RepairPanel : MonoBehaviour
{
    public RepairButton[] buttons = new RepairButton[5];

    private bool mVisible;
    private IslandData islandData;
    private Animator animator;

    void Start()
    {
        animator = GetComponent<Animator>();
        animator.enabled = false;
        islandData = Global.islandData;
        for (int i = 0; i < buttons.Length; ++i)
        {
            // Array order sets each button's index, which also picks its islandData.buildings
            // entry in LateUpdate.
            buttons[i].index = i;
        }
        GuideMgr.Instance.SetTarget("RepairButton", buttons[2].transform, Vector2.one * 2.0f);
    }

    void LateUpdate()
    {
        bool repare = false;
        if (mVisible)
        {
            int len = buttons.Length;
            for (int i = 0; i < len; ++i)
            {
                if (islandData.buildings[i] > 0 && islandData.GetBuildingStatus(i) == BuildingStatus.Damage && Global.userData.guide != 8)
                {
                    repare = true;
                    buttons[i].Show();
                }
                else
                {
                    buttons[i].Hide();
                }
            }
        }
        animator.enabled = repare;
    }

    public bool visible
    {
        get { return mVisible; }
        set
        {
            if (mVisible == value)
            {
                return;
            }
            mVisible = value;
            if (!mVisible)
            {
                for (int i = 0; i < buttons.Length; ++i)
                {
                    buttons[i].Hide();
                }
            }
        }
    }

    public void Sort()
    {
        int tmp;
        // Bubble-sorts the five slot indices by ascending local z. Each is then made first sibling
        // in turn, so the largest z ends first and the smallest z ends last, drawn on top. For
        // example, z values 3, -1, 0 give sibling order 3, 0, -1.
        int[] indices = new int[] { 0, 1, 2, 3, 4 };
        for (int i = 0; i < 5; ++i)
        {
            for (int j = 4; j > i; --j)
            {
                Vector3 pos = buttons[indices[j]].transform.localPosition;
                if (pos.z < buttons[indices[j - 1]].transform.localPosition.z)
                {
                    tmp = indices[j];
                    indices[j] = indices[j - 1];
                    indices[j - 1] = tmp;
                }
            }
        }
        for (int i = 0; i < 5; ++i)
        {
            buttons[indices[i]].transform.SetAsFirstSibling();
        }
    }
}
