using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GainEffectModel : MonoBehaviour
{
    private static GainEffectModel mInstance;
    private static GameAssetRequest request_uieffct;
    private static GameAssetRequest request_rewardsBox;
    private GainEffect status = GainEffect.none;
    private UIEffect effect;
    private Text msg;
    private GameObject ui;
    private Button btnHide;
    private GameObject UIEffectPrefab;
    private GameObject UIEffectGO;
    private RewardsBoxController rewardsBoxController;
    private GameObject rewardsBoxPrefab;
    private GameObject rewardsBoxGO;

    /// <summary>
    /// 当前是否有获得礼盒UI激活（否定句易读性差）
    /// </summary>
	public static bool active
    {
        get
        {
            return Instance != null && Instance.ui != null && Instance.UI.activeInHierarchy;
        }
    }

    public GainEffect effectStatus
    {
        get { return status; }
    }

    public static GainEffectModel Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = Global.uiEffectCamera.gameObject.AddComponent<GainEffectModel>();
            }
            return mInstance;
        }
    }

    public IEnumerator Initialize()
    {
        if (UIEffectPrefab == null)
        {
			request_uieffct = GameAssets.LoadAsync<GameObject>("GainReward/RewardAnimation");
			yield return request_uieffct;
			UIEffectPrefab = request_uieffct.asset as GameObject;
        }
    }

    Text Msg
    {
        get
        {
            if (msg == null)
            {
                InitUIEffect();
            }
            return msg;
        }
    }

    public UIEffect uiEffect
    {
        get
        {
            if (effect == null)
            {
                InitUIEffect();
            }
            return effect;
        }
    }

    GameObject UI
    {
        get
        {
            if (ui == null)
            {
                InitUIEffect();
            }
            return ui;
        }
    }

    public Button BtnHide
    {
        get
        {
            if (btnHide == null)
            {
                InitUIEffect();
            }
            return btnHide;
        }
        set
        {
            btnHide = value;
        }
    }

    /// <summary>
    /// 当前是否有获得礼盒UI激活
    /// </summary>
    public bool isPlaying
    {
        get
        {
            return (ui != null && ui.activeSelf) || (rewardsBoxController != null && rewardsBoxController.gameObject.activeSelf);
        }
    }

    void OnDestroy()
    {
        if (request_uieffct != null)
            request_uieffct.Unload();
        if (request_rewardsBox != null)
            request_rewardsBox.Unload();
    }

	/// <summary>
	/// 播放获得礼盒界面
	/// </summary>
	/// <param name="ge">Ge.</param>
	/// <param name="num">Number.</param>
	public void Play(GainEffect ge, int num, object obj = null)
    {
        SetStatus(ge);

        Global.maskActive = true;
        uiEffect.mask.FadeIn();

        // 获得对象icon

        GetReward(status).SetActive(true);

		string msg = string.Empty;

		uiEffect.extraEnergy.SetActive (false);

        UI.SetActive(true);

        string format = "<size=32>{0} X {1}</size>\r\n\r\n{2}";
        switch (status)
        {
            case GainEffect.money:
                msg = string.Format("<size=40>" + Language.GetText("UI.actionBonus.money") + "</size>", num);
                break;
            case GainEffect.energy:
                msg = string.Format("<size=40>" + Language.GetText("UI.actionBonus.tili") + "</size>", num);
                break;
            case GainEffect.wanted:
                msg = string.Format(format, PropertyUtils.PropertyName("tongjiling"), num, PropertyUtils.GetDescribe4Pay("tongjiling"));
                break;
            case GainEffect.heart:
                msg = string.Format(format, PropertyUtils.PropertyName("heart"), num, PropertyUtils.GetDescribe4Pay("heart"));
                break;
            case GainEffect.fish:
                msg = string.Format(format, PropertyUtils.PropertyName("fish"), num, PropertyUtils.GetDescribe4Pay("fish"));
                break;
            case GainEffect.vip:
                //若num == 0 ，则加extraEnergy的数量
                if (obj == null)
                {
                    Debug.LogError("vip must add hashtable");
                    return;
                }
                Hashtable hs_para = (Hashtable)obj;
                bool isVipLoginReward = (bool)hs_para["isVipLoginReward"];
                int energyNum = (int)hs_para["energyNum"];
                if (isVipLoginReward)
                {
                    msg = string.Format(PropertyUtils.GetDescribe4Pay("vip"), num);
                }
                else
                {
                    msg = string.Format(Language.GetText("RewardsBox.GetVip"), Utils.FormatNum(num));
                }
                uiEffect.SetExtraEnergyNum(energyNum);
                break;
            case GainEffect.speaker:
                msg = string.Format(format, PropertyUtils.PropertyName("speaker"), num, PropertyUtils.GetDescribe4Pay("speaker"));
                break;
			case GainEffect.summon:
				msg = string.Format(format, PropertyUtils.PropertyName("summon"), num, PropertyUtils.GetDescribe4Pay("summon"));
				break;
			case GainEffect.shell:
				msg = string.Format(format, PropertyUtils.PropertyName("dungeongun"), num, PropertyUtils.GetDescribe4Pay("dungeongun"));
				break;
			case GainEffect.diamond:
				msg = string.Format(format, PropertyUtils.PropertyName("diamond"), num, PropertyUtils.GetDescribe4Pay("diamond"));
				break;
            case GainEffect.background:
            default:
                break;
        }

        if (status != GainEffect.money && status != GainEffect.none && status != GainEffect.background)
        {
			AudioPlayer.Play ("GainReward.mp3");
#if UNITY_EDITOR
            Debug.LogWarning(AudioPlayer.audioClips["GainReward.mp3"].audioType);
#endif
        }

        if (status == GainEffect.money)
            msg = num.ShortenMoney(false);
        else if (status != GainEffect.vip)
            msg = Utils.FormatNum(num);

        SetMsg(msg, status == GainEffect.energy);

        UI.transform.SetAsLastSibling();
        Global.maskActive = false;
    }

    IEnumerator Hide(UserPropertyType type = UserPropertyType.Default)
    {
        Global.locked = true;
        RewardsUtilsManager.ShowTopTip4GetReward();
        yield return uiEffect.HideAnimation();
        //触发点击事件 新手引导使用
        BtnHide.gameObject.SetActive(false);
        BtnHide.gameObject.SetActive(true);

        Global.locked = false;
        uiEffect.gameObject.SetActive(false);
        uiEffect.mask.FadeOut();
        yield return new WaitForSeconds(uiEffect.mask.duration);
        UI.SetActive(false);
    }

    /// <summary>
    /// 设置获奖物
    /// </summary>
    /// <param name="ge"></param>
    public void SetStatus(GainEffect ge)
    {
        status = ge;
#if UNITY_EDITOR
        Debug.Log("GainEffect:" + status);
#endif
    }

    public void Btn_Hide()
    {
        CoroutineProxy.Start(Hide());
    }
    
    void SetMsg(string str, bool isEnergy)
    {
        Msg.text = str;
        uiEffect.SetRewardNum(str, isEnergy);
    }

    void InitUIEffect()
    {
        if (UIEffectGO == null)
        {
            UIEffectGO = Instantiate(UIEffectPrefab);
        }

        if (effect == null)
        {
            effect = UIEffectGO.GetComponent<UIEffect>();
        }
        if (msg == null)
        {
            msg = effect.msg;
        }
        if (ui == null)
        {
            ui = effect.UI;
        }
        if (btnHide == null)
        {
            btnHide = effect.btnHide;
            btnHide.onClick.AddListener(Btn_Hide);
        }
    }


    //--------礼包界面--------
    IEnumerator InitRewardsBox()
    {
        if (rewardsBoxPrefab == null)
        {
			request_rewardsBox = GameAssets.LoadAsync<GameObject>("GainReward/RewardsBoxAnimation");
			yield return request_rewardsBox;
			rewardsBoxPrefab = request_rewardsBox.asset as GameObject;
        }

        if (rewardsBoxGO == null)
        {
			rewardsBoxGO = Instantiate(rewardsBoxPrefab);
        }
        rewardsBoxController = rewardsBoxGO.GetComponent<RewardsBoxController>();
    }

	public GameObject GetReward(GainEffect ge) {
		string spineFile = string.Empty;
		switch (ge) {
		case GainEffect.money:
			{
				spineFile = "money";
			}
			break;
		case GainEffect.energy:
			{
				spineFile = "tili";
			}
			break;
		case GainEffect.wanted:
			{
				spineFile = "tongjiling";
			}
			break;
		case GainEffect.heart:
			{
				spineFile = "heart";
			}
			break;
		case GainEffect.fish:
			{
				spineFile = "fish";
			}
			break;
		case GainEffect.vip:
			{
				spineFile = "vip";
			}
			break;
		case GainEffect.summon:
			{
				spineFile = "summon";
			}
			break;
		case GainEffect.shell:
			{
				spineFile = "dungeongun";
			}
			break;
		case GainEffect.speaker:
			{
				spineFile = "speaker";
			}
			break;
		case GainEffect.diamond:
			{
				spineFile = "diamond";
			}
			break;
        case GainEffect.piece:
            {
                spineFile = "piece";
            }
            break;
        case GainEffect.background:
        default:
			{
			}
			break;
		}


		uiEffect.SetReward (spineFile);

		return uiEffect.gameObject;
	}

    /// <summary>
    /// 播放礼包界面
    /// </summary>
    /// <param name="hs_rewards"></param>
    /// <param name="titleContent"></param>
    /// <param name="boxName"></param>
    /// <returns></returns>
	public static IEnumerator ShowRewardsBox(Hashtable hs_rewards,string titleContent = "",string boxName = "box3")
    {
        if (Instance == null)
        {
            Debug.LogError("GainEffectModel has not Init!");
            yield break;
        }
        if (mInstance.rewardsBoxController == null)
        {
            yield return mInstance.InitRewardsBox();
        }
        yield return mInstance.rewardsBoxController.Show(hs_rewards, titleContent, boxName);
    }
}
