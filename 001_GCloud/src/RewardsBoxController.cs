/*
 * Shows a popup for a hashtable of rewards. Show first runs Parse, which fills up to imgs.Length
 * slots with a sprite and a formatted amount and stores the number of filled slots in
 * rewardsCount. Only when that count is 1 to 3 does it fade in the mask, reset the page, open the
 * popup and start the box spine. The spine's callback then calls PlayAniamtion. The OK button
 * later calls Hide, which plays the matching disappear trigger and tears down the reward root,
 * popup and mask, so rewardsCount must keep its value between showing and hiding.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;

public class RewardsBoxController : MonoBehaviour {
	[SerializeField]
	private Spine.Unity.SkeletonGraphic spineForBackground;
	[SerializeField]
	private RewardsBoxSpineController rewardsBoxSpineController;
	[SerializeField]
	private GameObject m_LightEffect;
	//! 奖励的图片
	[SerializeField]
	private Image[] imgs;
	[SerializeField]
	private Transform[] imgsRoots;
	[SerializeField]
	private GameObject rewardsRoot;
	//! 动画组件
	[SerializeField]
	private Animator animator;
	//! 按钮
	[SerializeField]
	private Button btn_ok;
	//! 弹窗
	[SerializeField]
	private Popup popup;
	//! 遮罩
	[SerializeField]
	private FadeImage mask;
	//! 标题文本
	[SerializeField]
	private Text title;
	[SerializeField]
	private Text title_shader;
	//! 得到的奖励的数量
	[SerializeField]
	private Text[] numTxts;
	[SerializeField]
	private Font fontGreen;
	[SerializeField]
	private Font fontYellow;
	[SerializeField]
	private Material fontGreenMaterial;
    [SerializeField]
    private Material fontYellowMaterial;
	//! 开了几个奖励
	int rewardsCount = 0;
	/// <summary>
	/// Running slot index shared by Parse and SetImageAndNum4Pieces; Parse copies it into
	/// rewardsCount when it finishes.
	/// </summary>
	int count;

	void Awake(){
		popup.independent = true;
		// Resetting here leaves the title, reward root, button and light effect hidden until Show
		// reveals them.
		Resert ();
	}

	void Start(){
		if(btn_ok != null){
			btn_ok.onClick.AddListener (Hide);
		}
	}

	void OnDestroy(){
		if(btn_ok != null){
			btn_ok.onClick.RemoveListener (Hide);
		}
	}

	/// <summary>
	/// 重置页面
	/// </summary>
	void Resert(){
		if (title != null) {
			title.gameObject.SetActive (false);
		}
        if (title_shader != null)
        {
            title_shader.gameObject.SetActive(false);
        }
		rewardsRoot.SetActive(false);
        if (btn_ok != null) {
            btn_ok.gameObject.SetActive(false);
        }
        m_LightEffect.SetActive(false);
        if (spineForBackground != null)
        {
            // The colour is copied, its alpha changed, and the copy assigned back, because
            // assigning only the alpha field of the returned value would not update the graphic.
            var color = spineForBackground.color;
            color.a = 1;
            spineForBackground.color = color;
            spineForBackground.transform.localScale = Vector3.one;
        }
        // Moving to the last sibling makes Unity UI draw this popup over its siblings.
        transform.SetAsLastSibling();
    }

    private enum AniType
    {
        show1,
        show2,
        show3,
        xiaoshi1,
        xiaoshi2,
        xiaoshi3
    }

    /// <summary>
    /// An empty titleContent keeps the title hidden; boxName is passed on to the spine controller.
    /// </summary>
    public IEnumerator Show(Hashtable hs_rewards, string titleContent = "", string boxName ="box3")
    {
        yield return Parse(hs_rewards);
        // Parse runs before any reset, so with zero rewards, or more than three when imgs has more
        // slots, only the error is logged and nothing opens.
        if (rewardsCount < 1 || rewardsCount > 3)
        {
            Debug.LogError("rewards count must be 1 or 2 or 3 ! rewardsCount = " + rewardsCount);
        }
        else
        {
            mask.FadeIn();
            Resert();
            SetTitleContent(titleContent);
            yield return popup.Show();
            AudioPlayer.Play("RewardsBox_OpenBox.mp3");
            PlayLightEffect();
            if (rewardsBoxSpineController != null)
            {
                rewardsBoxSpineController.PlayWithBack(boxName, delegate (bool show) { this.PlayAniamtion(show); });
            }
        }
    }

	/// <summary>
	/// 解析返回的消息
	/// </summary>
	IEnumerator Parse(Hashtable hs_rewards){
        // Rewards are read in the order PropertyNames gives, and reading stops once every image
        // slot is filled; the Hashtable indexer returns null for a missing key, so absent rewards
        // are skipped.
        string[] propertyNames = PropertyNames.GetPropertyNames();

		count = 0;
		for (int i = 0; i < propertyNames.Length && count < imgs.Length; i++) {
			if(hs_rewards[propertyNames[i]] == null){
				continue;
			}

			long propNum;
			// money and vip must hold boxed longs and other types boxed ints; unboxing to a
			// different type throws InvalidCastException.
			if(propertyNames[i].Equals("money") || propertyNames[i].Equals("vip")){
				propNum = (long)hs_rewards[propertyNames[i]];
			}else if(propertyNames[i].Equals("piece")){
				Hashtable hs = (Hashtable)hs_rewards[propertyNames[i]];
				// For pieces this count of kinds only decides whether any piece slots are added.
				propNum = GetPieceKinds(hs);
			}else{
				propNum = (int)hs_rewards[propertyNames[i]];
			}

			if(propNum > 0){
				if(propertyNames[i].Equals("piece")){
					// Each piece kind takes its own slot, and count is advanced inside the call.
					yield return SetImageAndNum4Pieces((Hashtable)hs_rewards[propertyNames[i]]);
				}else{
					yield return SetImage(count , propertyNames[i] , null);
					SetPropNum(count , propertyNames[i] , propNum);
					count++;
				}
			}
		}
		rewardsCount = count;
	}

    /// <summary>
    /// Counts which of the int keys 0 to 8 are present, for example keys 0, 3 and 8 give 3; other
    /// keys are ignored.
    /// </summary>
    int GetPieceKinds(Hashtable hs_pieces)
    {
        int num = 0;
        for (int i = 0; i < 9; i++)
        {
            if (hs_pieces.Contains(i))
                num++;
        }
        return num;
    }

    /// <summary>
    /// 设置碎片
    /// </summary>
    IEnumerator SetImageAndNum4Pieces(Hashtable hs_pieces){
        // Key i is also the index into the puzzle sprite list, and its value is unboxed as an int
        // amount.
        for (int i = 0; i < 9 && count < imgs.Length; i++)
        {
            if (hs_pieces.Contains(i))
            {
                yield return SetImage(count, "piece", i);
                SetPropNum(count, "piece", (int)hs_pieces[i]);
                count++;
            }
        }
	}

	void SetPropNum(int index , string propType , long num){
		if(propType.Equals("money")){
			numTxts[index].text = Utils.ShortenMoney(num , false);
		}else if(propType.Equals("vip")){
			// vip is treated as seconds and shown as whole days rounded up, so 90000 gives 90000 /
			// 86400 = 1.04 and then 2.
			numTxts[index].text = string.Format(Language.GetText("RewardsBox.GetVip") , Mathf.Ceil(num / 86400f).ToString());
		}else{
			numTxts[index].text = Utils.FormatNum(num);
		}

		// Only tili uses the green font and material; every other type, pieces included, uses
		// yellow.
		if(propType.Equals("tili")){
			numTxts[index].font = fontGreen;
			numTxts[index].material = fontGreenMaterial;
		}else{
			numTxts[index].font = fontYellow;
			numTxts[index].material = fontYellowMaterial;
		}
	}

	IEnumerator SetImage(int imgIndex , string propName , object obj){
		SetImgSize(imgIndex , propName);

		if(propName.Equals("piece")){
			// Puzzle assets are loaded only when not yet present, then the sprite is picked by
			// piece index.
			if(Global.assets.puzzle == null){
				yield return PuzzleAssets.LoadPuzzleAssets();
			}
			imgs[imgIndex].sprite = Global.assets.puzzle.Sprites[(int)obj];
		}else{
			yield return RewardImgLoader.Load (propName);
			// If the loader leaves SpriteLoaded null, the slot keeps whatever sprite it already
			// had.
			if(RewardImgLoader.SpriteLoaded != null){
				imgs [imgIndex].sprite = RewardImgLoader.SpriteLoaded;
			}
		}
	}

    void SetImgSize(int imgIndex , string propName){
		if(propName.Equals("piece")){
			// Piece images are scaled to 0.7, all other rewards to 0.85.
			imgsRoots[imgIndex].localScale = Vector3.one * 0.7f;
		}else{
			imgsRoots[imgIndex].localScale = Vector3.one * 0.85f;
		}
	}

	void SetTitleContent(string titleContent){
		// Returning early leaves both texts hidden, as Resert set them.
		if(titleContent.Equals(string.Empty)){
			return;
		}
		title.text = titleContent;
		// title_shader receives the same text as title.
		title_shader.text = titleContent;
		title.gameObject.SetActive (true);
		title_shader.gameObject.SetActive (true);
    }

	void _playAnimation(AniType aniType){
        switch (aniType)
        {
            case AniType.show1:
                animator.SetTrigger("show1");
                break;
            case AniType.show2:
                animator.SetTrigger("show2");
                break;
            case AniType.show3:
                animator.SetTrigger("show3");
                break;
            // The disappear cases also start the teardown in UIShow(false).
            case AniType.xiaoshi1:
                animator.SetTrigger("xiaoshi1");
                StartCoroutine(UIShow(false));
                break;
            case AniType.xiaoshi2:
                animator.SetTrigger("xiaoshi2");
                StartCoroutine(UIShow(false));
                break;
            case AniType.xiaoshi3:
                animator.SetTrigger("xiaoshi3");
                StartCoroutine(UIShow(false));
                break;
        }
    }

    /// <summary>
    /// show reveals the rewards and button and fires the show trigger that matches rewardsCount; in
    /// both directions a count outside 1 to 3 fires no trigger.
    /// </summary>
    public void PlayAniamtion(bool show)
    {
        if (show)
        {
            StartCoroutine(UIShow(true));
            switch (rewardsCount)
            {
                case 1:
                    _playAnimation(AniType.show1);
                    break;
                case 2:
                    _playAnimation(AniType.show2);
                    break;
                case 3:
                    _playAnimation(AniType.show3);
                    break;
            }
        }
        else
        {
            switch (rewardsCount)
            {
                case 1:
                    _playAnimation(AniType.xiaoshi1);
                    break;
                case 2:
                    _playAnimation(AniType.xiaoshi2);
                    break;
                case 3:
                    _playAnimation(AniType.xiaoshi3);
                    break;
            }
        }
    }

    public void Hide(){
		// Global.locked stays set until _UIHide clears it.
		Global.locked = true;
		// The hide coroutine runs through CoroutineProxy rather than this component's
		// StartCoroutine.
		CoroutineProxy.Start(_hide());

        // 在顶部显示奖励获得面板
        RewardsUtilsManager.ShowTopTip4GetReward();
    }

	IEnumerator _hide(){
		PlayAniamtion(false);
		yield return 0;
    }

    IEnumerator UIShow(bool isShow)
    {
        if (isShow)
        {
            _UIShow();
        }
        else
        {
            yield return _UIHide();
        }
    }

    void _UIShow()
    {
        rewardsRoot.SetActive(true);
        if (btn_ok != null)
        {
            btn_ok.gameObject.SetActive(true);
        }
    }

    IEnumerator _UIHide()
    {
        // The lock is cleared at the start of teardown, before the delay.
        Global.locked = false;
        if (btn_ok != null)
        {
            btn_ok.gameObject.SetActive(false);
        }
        // The 0.7 second wait comes before the reward root is deactivated, then the popup closes
        // and the mask fades out.
        yield return new WaitForSeconds(0.7f);
        rewardsRoot.SetActive(false);
        yield return popup.Hide();
        mask.FadeOut();
    }

    void PlayLightEffect()
    {
        // Deactivating first means the next activation is a fresh enable even if the effect was
        // already active.
        m_LightEffect.SetActive(false);
        m_LightEffect.SetActive(true);
    }

}
