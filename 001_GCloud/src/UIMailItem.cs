/*
 * Shows one mail as a row in the mail list that can expand and collapse. SetData fills the texts,
 * the read marker and up to three reward slots from a Hashtable built by UIMailModel.ParseData. A
 * click on the header starts HOTween tweens on the row's LayoutElement height and on the panel
 * position, and every tween frame raises "UpdateUIMessageSize" so UIMailView can re-lay out its
 * VirtualList. The static CurrentOpenItem closes the previously open row when a different one
 * opens. Opening marks the mail as read, and the reward button asks MessageController for the
 * reward; both lower the shared mailCount.
 */
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIMailItem : MonoBehaviour {

    [SerializeField]
    private GameObject readHead;
    [SerializeField]
    private GameObject notReadHead;
    [SerializeField]
    private RectTransform mailRectT;
    [SerializeField]
    private Button botton;
    [SerializeField]
    private Button buttonGetReward;
    
    private int type = -1;
    private int id;
    private int status;
    private int isReward;

    [SerializeField]
    private Text mainTitleText;
    [SerializeField]
    private Text subTitleText;
    [SerializeField]
    private Text contentText;
    //内容大小，用于开启描述框
    private RectTransform contentRectT;
    [SerializeField]
    private Text startTimeText;
    [SerializeField]
    private Text endTimeText;

    /// <summary>
    /// Number of reward slots filled so far, which is also the index of the next free slot;
    /// SetRewardRootStatus hides every slot from this index on.
    /// </summary>
    private int rewardIndex;
    [SerializeField]
    private Image[] rewardImg;
    [SerializeField]
    private Text[] rewardNumText;
    [SerializeField]
    private GameObject[] rewardRoots;
    [SerializeField]
    private GameObject lines;
    [SerializeField]
    private GameObject rewards;
    
    [SerializeField]
    private RectTransform mask2dRectT;
    private static UIMailItem mCurrentOpenItem;
    //新信展开Y坐标
    private Vector3 openPosition = Vector3.zero;
    //新信关闭Y坐标
    private Vector3 closePosition = Vector3.zero;
    //打开时候的整个Hight
    private float openHeight = 330.6174f;
    //关闭时候的整个Hight
    private float closeHeight = 124;
    //描述框的Hight
    private float m_BackGroundHight = 226.155f;
    //领取Rewards的Content的Hight
    private float m_RewardsContentHight = 0f;

    //更新UIMessage信息的事件
    public static UnityAction hideMessage = null;
    

    public static UIMailItem CurrentOpenItem {
        get {
            return mCurrentOpenItem;
        }
        // Rows are compared by GameObject name, which UIMailView sets to index+1, so assigning the
        // same row again does not close it.
        set {
            if (mCurrentOpenItem != null && mCurrentOpenItem.name != value.name) {
                mCurrentOpenItem.Close();
            }
            mCurrentOpenItem = value;
        }
    }

    // Use this for initialization
    void Start() {
        // Listeners are added here and removed in OnDestroy, so each row holds exactly one handler
        // per button while it exists.
        botton.onClick.AddListener(OnClick);
        buttonGetReward.onClick.AddListener(GetReward);
    }

    void OnDestroy() {
        botton.onClick.RemoveListener(OnClick);
        buttonGetReward.onClick.RemoveListener(GetReward);
    }

    // Update is called once per frame
    void Update() {
    }

	/// <summary>
	/// 始终只能开启一个新信
	/// </summary>
	private void OnClick()
    {
        //如果动画没有执行完成再点击小心Bug,所以每次点击的时候先杀掉动画
        HOTween.Kill(mailRectT);
        //为了不让玩家恶意点击的时候出现Bug，所以点击后让动画执行完成后再次开启Botton
        botton.enabled = false;

        // openPosition stays at zero, so only a panel resting exactly at y 0 counts as open; a
        // tween that a click cuts short leaves y in between, and Open runs.
        if (mailRectT.anchoredPosition3D.y != openPosition.y)
        {
            Open();
        }
        else
        {
            Close();
        }
    }

    //开启显示
    private void Open()
    {
		// Runs before the height is computed so the read marker and mailCount are updated on the
		// first expand.
		ReadMail();
		// Cached on first open because the field is not serialized.
		if (contentRectT == null)
			contentRectT = contentText.GetComponent<RectTransform>();
		// An active lines object means the reward is still unclaimed and its area stays in the
		// height; once claimed, the lines height is subtracted. Example: content 100 and a hidden
		// lines object 80 tall give a mask height of 226.155+100-80 = 246.155 and a row height of
		// 330.6174+100-80 = 350.6174.
		if (lines.activeSelf)
			m_RewardsContentHight = 0;
		else
			m_RewardsContentHight = lines.GetComponent<RectTransform>().sizeDelta.y;

		mask2dRectT.sizeDelta = new Vector2(mask2dRectT.sizeDelta.x, m_BackGroundHight + contentRectT.sizeDelta.y - m_RewardsContentHight);
        mailRectT.sizeDelta = new Vector2(mailRectT.sizeDelta.x, m_BackGroundHight + contentRectT.sizeDelta.y - m_RewardsContentHight);

        // The layout height is tweened rather than set, so the list grows in step with the panel
        // sliding to openPosition.
        HOTween.To(transform.GetComponent<LayoutElement>(), 0.2f, new TweenParms().Prop("preferredHeight", openHeight + contentRectT.sizeDelta.y - m_RewardsContentHight));
        HOTween.To(mailRectT, 0.2f, new TweenParms().Prop("anchoredPosition3D", openPosition)
            .OnComplete(delegate { botton.enabled = true; })
            .OnUpdate(delegate {
                        // Sends this row's transform each frame; UIMailView.UpdateVirtualList
                        // passes it to VirtualList.OnItemSizeChanged.
                        EventCenter.Invoke("UpdateUIMessageSize", transform);
                }));


		// Set last; the setter closes whichever other row was open before this one.
		CurrentOpenItem = this;
	}

	//关闭显示
	private void Close()
    {        
        // Shrinks the row back to the header height and zeroes the mask only after the tween ends,
        // so the content stays visible while it collapses.
        HOTween.To(transform.GetComponent<LayoutElement>(), 0.2f, new TweenParms().Prop("preferredHeight", closeHeight)
            .OnComplete(delegate { mask2dRectT.sizeDelta = Vector3.zero; }));
        // The collapsed position is offset by the panel's current full height, so it is taken
        // fresh on each close after Open has resized the panel.
        closePosition.y = mailRectT.sizeDelta.y;
        HOTween.To(mailRectT, 0.2f, new TweenParms().Prop("anchoredPosition3D", closePosition)
            .OnComplete(delegate { botton.enabled = true; }).OnUpdate( delegate
                {
                    EventCenter.Invoke("UpdateUIMessageSize", transform);
                }));
    }

    private void SetMailBackGroundHight()
    {

    }

    /// <summary>
    /// 设置新信的数据
    /// </summary>
    public void SetData(Hashtable ht)
    {
        // The casts assume the boxed ints that ParseData stores; any type other than 800 is still
        // shown and only logged.
        type = (int)ht["type"];
        if(type != 800)
        {
            Debug.LogWarning("[UIMailModel]:mail type is : "+ht["type"]);
        }
        startTimeText.text = ht["beginDate"].ToString();

        id = (int)ht["id"];
        status = (int)ht["status"];
        // status 1 means read, and isReward 1 means the reward has already been collected, which
        // hides the button and reward area.
        SetMailReadStatus(status == 1);

        isReward = (int)ht["isReward"];
        SetRewardStatus(isReward == 1);

        endTimeText.text = ht["endDate"].ToString();
        mainTitleText.text = ht["mainTitle"].ToString();
        subTitleText.text = ht["subTitle"].ToString();
        contentText.text = ht["content"].ToString();
        // ParseData leaves out "reward" when the mail has none; the call then returns without
        // resetting rewardIndex, so the slots are hidden from its current value.
        SetRewardSpriteAndNum((Hashtable)ht["reward"]);
        SetRewardRootStatus();
    }

    private void SetRewardSpriteAndNum(Hashtable hashReward)
    {
        if(hashReward == null)
        {
            return;
        }
        // Each name returned by PropertyNames with a positive amount takes the next slot, in the
        // order of that list.
        rewardIndex = 0;
        string[] PropertyName = PropertyNames.GetPropertyNames();
        for (int i = 0; i < PropertyName.Length; i++)
        {
            _setRewardSpriteAndNum(PropertyName[i], hashReward);
        }
    }

    private void _setRewardSpriteAndNum(string PropertyName, Hashtable hashReward)
    {
        int num = 0;
        // "piece" holds counts under the keys "1" to "9" that are summed; for example
        // {"2":3,"5":1} gives 4.
        if (PropertyName.Equals("piece"))
        {
            LitJson.JsonData rewardValue = (LitJson.JsonData)hashReward["piece"];
            for (int i = 1; i <= 9; i++)
            {
                int pieceCount = JsonUtils.GetInt(rewardValue, i.ToString(), 0);
                if (pieceCount != 0)
                {
                    num += pieceCount;
                }
            }
        }
        else
        {
            num = (int)hashReward[PropertyName];
        }

        if (num > 0)
        {
            rewardImg[rewardIndex].transform.parent.gameObject.SetActive(true);
            Sprite tmpSprite = PropertyUtils.GetSprite(PropertyName);
            // The height is fixed at 58 and the width follows the sprite's aspect ratio. Example:
            // a 128x64 sprite gives width 116, over the limit, so the height becomes 64/116*58 =
            // 32 and the width 64; a square sprite stays at 58x58.
            float spriteHeight = 58.0f;
            //所有的RewardImage的longest是64，设置为64为parent节点的高，如果图片设置后大于64就等比例缩小
            float spriteWidth = ((float)tmpSprite.rect.width / (float)tmpSprite.rect.height) * spriteHeight;
            if (spriteWidth > 64f)
            {
                //等比例运算
                spriteHeight = 64f / spriteWidth * 58;
                spriteWidth = 64f;
            }
            rewardImg[rewardIndex].sprite = tmpSprite;
            rewardImg[rewardIndex].rectTransform.sizeDelta = new Vector2(spriteWidth, spriteHeight);

            // Money is shortened and centred; every other amount is formatted and aligned right.
            if (PropertyName.Equals("money"))
            {
                rewardNumText[rewardIndex].text = Utils.ShortenMoney(num);
                rewardNumText[rewardIndex].alignment = TextAnchor.MiddleCenter;
            }
            else
            {
                rewardNumText[rewardIndex].text = Utils.FormatNum(num);
                rewardNumText[rewardIndex].alignment = TextAnchor.MiddleRight;
            }
            // Overflow lets long numbers run past the text box instead of wrapping.
            rewardNumText[rewardIndex].horizontalOverflow = HorizontalWrapMode.Overflow;
            rewardIndex++;
        }
    }

    private void SetRewardRootStatus()
    {
        // Assumes three slots. With rewardIndex 1, slots 1 and 2 are hidden.
        for (int i = rewardIndex; i < 3; i++)
        {
            rewardRoots[i].SetActive(false);
        }
    }

    void GetReward()
    {
        // 通过与服务器交互获取奖励
        if (id == 0)
        {
            Debug.LogError("id = 0,pleas check!");
            return;
        }
        StartCoroutine(_getReward());
    }

    IEnumerator _getReward()
    {
        // The coroutine waits on MessageController.GetReward, which reports back through
        // GetRewardBack.
        yield return MessageController.GetReward(id, false,GetRewardBack);
    }

    void GetRewardBack(bool success)
    {
        if (success)
        {
            //读取邮箱，邮箱数减少一封。
            UIMailView.model.mailCount -= 1;
            // Hides the button, reward icons and lines; on the next Open, the hidden lines make
            // the expanded height smaller.
            SetRewardStatus(true);
        }
    }

    void ReadMail()
    {
        // Returns early so reading a mail twice never counts down twice.
        if (status == 1)
        {
            return;
        }
        SetMailReadStatus(true);

        status = 1;
        // ParseData counted a mail if it was unread or its reward was unclaimed. An unread mail
        // whose reward was already claimed leaves the count when it is read; an unclaimed one
        // stays counted until GetRewardBack.
        if (isReward == 1)
        {
            UIMailView.model.mailCount -= 1;
        }
        MessageController.SetRedPoint();
        // The id is queued in MessageController.mailIDs after the red point is refreshed.
        MessageController.mailIDs.Enqueue(id);
    }

    private void SetMailReadStatus(bool read)
    {
        notReadHead.SetActive(!read);
        readHead.SetActive(read);
    }

    private void SetRewardStatus(bool hasGot)
    {
        buttonGetReward.gameObject.SetActive(!hasGot);
        rewards.SetActive(!hasGot);
        lines.SetActive(!hasGot);
    }

}
