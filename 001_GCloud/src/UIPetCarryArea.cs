/*
 * Owns the three carry slots of the first pet page. Awake clones them under the "sockets" child,
 * and ShowCarries fills them from Pet data or from ids cached by HideCarries. Clicks from the
 * slots come back to OnCarryClick, which forwards them to UIPet1st.
 */
using UnityEngine;

public class UIPetCarryArea : MonoBehaviour
{
	[SerializeField]
	private UIPet1st ui1st;

    [SerializeField]
    private GameObject carryPre;

    private UIPetCarry[] carrys = new UIPetCarry[3];

    private int[] showIDs;

    private void Awake()
    {
        for (int i = 0; i < 3; i++)
        {
            carrys[i] = Instantiate(carryPre).GetComponent<UIPetCarry>();
            carrys[i].transform.SetParent(transform.FindChild("sockets"), false);
            carrys[i].Hide();
        }
    }

    public void ShowCarries()
    {
        // Ids saved by HideCarries are replayed while UIPet2nd.isHiding, instead of being read
        // from Pet again.
        if (UIPet2nd.isHiding && showIDs != null)
        {
            for (int i = 0 ; i < 3; i++)
            {
                carrys[i].Init(showIDs[i], this);
	            carrys[i].Show();
            }
            return;
        }
        // Filled slots come first, then empty sockets (id 0) up to socketCount; both counts must
        // stay within the three slots.
        int count = Pet.CarryListCount;
        for (int i = 0; i < count; i++)
        {
            carrys[i].Init(Pet.GetCarryIDByIndex(i), this);
            carrys[i].Show();
        }
        for (int i = count; i < Pet.socketCount; i++)
        {
            carrys[i].Init(0, this);
            carrys[i].Show();
        }
        // Unused slots get negative ids starting from the right end: with socketCount 1, slot 2
        // gets -2 and slot 1 gets -1.
        int lockID = -2;
        for (int i = 2; i >= Pet.socketCount; i--)
        {
            carrys[i].Init(lockID, this);
            carrys[i].Show();
            lockID++;
        }
    }

    public void HideCarries()
    {
        if (showIDs == null)
        {
            showIDs = new int[3];
        }
        for(int i = 0 ; i < 3 ; i++)
        {
            carrys[i].Hide();
            showIDs[i] = carrys[i].id;
        }
    }

    public void CleanEffects()
	{
        if (carrys == null)
        {
            return;
        }
        foreach (UIPetCarry carry in carrys)
        {
            if (carry == null)
            {
                continue;
            }

            carry.CleanEffect();
        }
    }

    /// <summary>
    /// Returns the transform of the first empty socket, or null when no socket is empty.
    /// </summary>
    public Transform Get1stSocket()
    {
        foreach(UIPetCarry carry in carrys)
        {
            if (carry.id == 0)
                return carry.transform;
        }
        return null;
    }

    public void OnCarryClick(UIPetCarry carry)
    {
        if (carry.id < 0 && GuideMgr.Instance.IsGuideingById(GuideID.Pet))
        {
           return;
        }

        // A locked id becomes the tip value 3 × -id, so -2 gives 6; any other id is stored as the
        // replacement target.
        if(carry.id < 0)
        {
	        TopTip.Show(string.Format(Language.GetText("UI.Pet.SocketUnlok"),3 * -carry.id), 2.0f);
        }
        else
        {
	        ui1st.SetReplaceCache(carry);
        }
        ui1st.OnSocketClick(carry.id >= 0);
        // Only a clicked non-locked slot is enlarged; all other slots, and every slot after a
        // locked click, reset to scale one.
        for (int i = 0; i < 3; i++)
        {
            carrys[i].SetScale(carry.id >= 0 && carrys[i] == carry);
        }
    }

    public void ScaleBackAll()
    {
        for (int i = 0; i < 3 ; i++)
        {
            carrys[i].SetScale(false);
        }
    }
}
