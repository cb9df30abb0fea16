/*
 * Shows union back-reward progress from the JSON passed as args[0] to InitData. Its dnLevel and
 * level split the slots into finished, claimable and not reached, and its rewards object lists the
 * icons for three rows of reward slots. The sure button asks UnionManager for the reward, and both
 * the close button and the back action hide the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class UIUnionBackRewardPanel : UnionUIBase {
    public Button SureBtn;
    public Button CloseBtn;

    //道高的顯示 10個 未達到的時候道高顯示 ，未達到的時候蓋子
    public Image[] DaoGaoArray;
	public Image[] GaiziArray;
	
    //目標的狀態圖標 10個 【完成，未完成，未完成但是道高完成了，手動領取的】
    public Image[] StateArray;

    public Sprite finishSprite;
    public Sprite CanRewardPrite;
    public Sprite NoSprite;
    public Sprite MiSprite;
    //獎勵順序顯示 ，三格
    public GameObject[] RewardOnes;
    public GameObject[] RewardTwos;
    public GameObject[] RewardThrees;

    public Text[] StarteTexts;

    public override void Awake()
    {
        base.Awake();

		SureBtn.onClick.AddListener(OnGetReward);
		CloseBtn.onClick.AddListener(OnCloseBtn);
    }

    public override void InitData(params object[] args)
    {
        base.InitData(args);
		
        SetBackInfo(OnCloseBtn);
		// args[0] must be a JsonData; a missing or different argument throws.
		JsonData backRewardData = (JsonData)args[0];
        //更新数据
        UpdateInfo(backRewardData);
        base.StopAllCoroutines();

    }

    private void OnGetReward()
    {
		GetReward();
    }

    private void GetReward() {
        UnionManager.Instance._GetBackRewardNum = 1;
		UnionManager.Instance.GetBackReward();
    }

    /// <summary>
    /// 初始化页面
    /// </summary>
    private void InitData() {
        // Resets every slot to the not-reached look: progress images hidden, lids shown, state
        // icons set to NoSprite and all reward slots hidden.
        for (int i = 0; i < DaoGaoArray.Length; i++) {
            DaoGaoArray[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < GaiziArray.Length; i++) {
            GaiziArray[i].gameObject.SetActive(true);
        }

        for (int i = 0; i < StateArray.Length; i++) {
            StateArray[i].sprite = NoSprite;
        }
        for (int i = 0; i < RewardOnes.Length; i++) {
            RewardOnes[i].SetActive(false);
        }
        for (int i = 0; i < RewardTwos.Length; i++) {
            RewardTwos[i].SetActive(false);
        }
        for (int i = 0; i < RewardThrees.Length; i++) {
            RewardThrees[i].SetActive(false);
        }

    }

    /// <summary>
    /// 更新数据
    /// </summary>
    private void UpdateInfo(JsonData json) {
        // Both levels default to 0, which puts every slot in the not-reached state.
        int dnLevel = JsonUtils.GetInt(json, "dnLevel", 0);
        int level = JsonUtils.GetInt(json, "level", 0);
        // Progress images and lids are complementary: slot i shows its progress image when i <
        // dnLevel and its lid otherwise.
        for (int i = 0; i < DaoGaoArray.Length; i++) {
            DaoGaoArray[i].gameObject.SetActive(i<dnLevel);
        }

        for (int i = 0; i < GaiziArray.Length; i++) {
            GaiziArray[i].gameObject.SetActive(i >= dnLevel);
        }

        // Slots below level or below dnLevel get grey status true and the rest get false, so the
        // first branch covers every slot under level even when level exceeds dnLevel.
        for (int i = 0; i < StateArray.Length; i++) {
            if (i < level) {
				Utils.SetGreyStatusRecursively(StateArray[i].gameObject, true);
            }
            else if (i < dnLevel) {
				Utils.SetGreyStatusRecursively(StateArray[i].gameObject, true);
            }
            else {
				Utils.SetGreyStatusRecursively(StateArray[i].gameObject, false);
            }
        }

        // Text for each slot: e.g. level 2 and dnLevel 5 give slots 0–1 finished, slots 2–4
        // claimable and slot 5 onward not finished.
        for (int i = 0; i < StarteTexts.Length; i++) {
            if (i < level) {
                StarteTexts[i].text = Language.GetText("ui.union.backreward.finish");
            }
            else if (i < dnLevel) {
                StarteTexts[i].text = Language.GetText("ui.union.backreward.canreward");
            }
            else {
				StarteTexts[i].text = Language.GetText("ui.union.backreward.nofinish");
            }
        }

			// rewards holds three arrays under the keys "1", "2" and "3", one per row of slots;
			// each entry is a property id whose icon is looked up in the user's data.
			JsonData rewardsJson = JsonUtils.GetJson(json, "rewards");
			JsonData[] vouchers = JsonUtils.GetArray(rewardsJson, "1");
			JsonData[] prop = JsonUtils.GetArray(rewardsJson, "2");
			JsonData[] prop2 = JsonUtils.GetArray(rewardsJson, "3");
            // Slots beyond the array length are hidden, and array entries beyond the number of
            // slots are ignored.
            for (int i = 0; i < RewardOnes.Length; i++) {
                if (i < vouchers.Length) {
                    RewardOnes[i].SetActive(true);
                    // The icon sits at the child path GameObject/Icon; if that path is missing,
                    // Transform.Find returns null and this line throws.
                    Image image = RewardOnes[i].transform.Find("GameObject/Icon").gameObject.GetComponent<Image>();
					image.sprite = Global.userData.GetUserPropertyData(JsonUtils.ToString(vouchers[i])).IconSprite;
                    image.SetNativeSize();
                }
                else {
                    RewardOnes[i].SetActive(false);
                }
            }
            
            for (int i = 0; i < RewardTwos.Length; i++) {
                if (i < prop.Length) {
                    RewardTwos[i].SetActive(true);
                    Image image = RewardTwos[i].transform.Find("GameObject/Icon").gameObject.GetComponent<Image>();
					image.sprite = Global.userData.GetUserPropertyData(JsonUtils.ToString(prop[i])).IconSprite;
                    image.SetNativeSize();
                }
                else {
                    RewardTwos[i].SetActive(false);
                }
            }

			for (int i = 0; i < RewardThrees.Length; i++) {
				if (i < prop2.Length) {
					RewardThrees[i].SetActive(true);
					Image image = RewardThrees[i].transform.Find ("GameObject/Icon").gameObject.GetComponent<Image> ();
					string type = JsonUtils.ToString(prop2[i]);
					// In the third row an entry of "prop" uses MiSprite with the icon's parent
					// scaled to 1.5, while any other entry is looked up as a property icon at 0.7
					// scale.
					if (type.Equals("prop")) {
						image.sprite = MiSprite;
						image.transform.parent.localScale = Vector3.one*1.5f;
					} else {
						image.sprite = Global.userData.GetUserPropertyData (JsonUtils.ToString (prop2 [i])).IconSprite;
						image.transform.parent.localScale = Vector3.one*0.7f;
					}
					image.SetNativeSize ();
				} else {
					RewardThrees [i].SetActive (false);
				}
			}
    }

    private void OnCloseBtn()
    {
        // Both the close button and the back action registered in InitData end here.
        Hiding();
    }

    
}
