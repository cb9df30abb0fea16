//FilePath : projectCSharp/Assets/GameScripts/Script/Module/ActivityModule/ActBtnBase.cs
//FileName : ActBtnBase.cs
//Created  :	2014/8/12 17:15
//Desc     :	活动单个按钮脚本

using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

/// <summary>
/// Drives one activity-center button. Awake looks up its child widgets by fixed paths. Init stores
/// an ActivityData, rebuilds the id-to-name table and picks the icon and label, and Show makes the
/// button appear through the animator's "show" trigger. While the root is at full scale, Update
/// ticks about once per second to refresh the countdown and, in the Notice state, to play a short
/// reward animation. A click runs a coroutine that opens the panel matching the data id, then
/// clears the notice flag and calls OnButtonClickCallback. EventCenter messages, subscribed from
/// OnEnable to OnDisable, keep the attaching-point marker and the unlock layout in step with
/// outside changes.
/// </summary>
public class ActBtnBase : MonoBehaviour,ActBtnRedPointUpdate {
	public Action OnButtonClickCallback { get; set; }
	private RectTransform _content;
	private RectTransform _button;
	private Text _time;
	private Text _contentText;
	private float _updateTime;
	private Transform _trans;
	private Image img;
	protected RectTransform _redPoint;
	private Animator animator;
	private ActButtonAnimatonType animType;
	/// <summary>
	/// Counts whole one-second ticks spent in the Notice state and goes back to zero each time the
	/// reward animation fires.
	/// </summary>
	private float flagTime = 0;
	/// <summary>
	/// Chosen once per button in Awake, between 1 and 6. Because flagTime rises by 1 per tick, the
	/// effective period is rounded up: with 3.4, the reward animation fires on every fourth tick.
	/// </summary>
	private float RandomTime;
	/// <summary>
	/// Maps an activity id, or "task", to its localized name. BoxUpdateRemainTime reads it to get
	/// the box label.
	/// </summary>
	private Hashtable actBtnConent = new Hashtable();
    
	private GameObject _unlockBtnEffect;
	private GameObject _unlockGo;
	private Text _unlockStar;
	private Text _unlockText;
	// ============================================ //
	void Awake() {
		_trans = transform;
		// The prefab must contain every child path looked up in Awake; a missing one leaves a null
		// that throws on the next access.
		_content = _trans.Find("content") as RectTransform;
		_button = _content.Find("Button") as RectTransform;
		_time = _trans.FindChild("time").GetComponent<Text>();
		_time.text = string.Empty;
		_contentText = _trans.FindChild("content/contentText").GetComponent<Text>();
		_contentText.text = string.Empty;
		img = _trans.FindChild("content/Button/Icon").GetComponent<Image>();
		img.transform.localPosition = Vector3.zero;
		animator = _trans.FindChild("content").gameObject.GetComponent<Animator>();
		_redPoint = transform.FindChild("content/redPoint") as RectTransform;
		_redPoint.gameObject.SetActive(false);
		_updateTime = 0f;
		if(animator != null){
			// Starts at zero scale so the button stays invisible until ShowIcon fires the show
			// trigger.
			animator.transform.localScale = Vector3.zero;
		}
		RandomTime = UnityEngine.Random.Range(1f,6f);
		transform.FindChild("content/Button").GetComponent<Button>().onClick.AddListener(OnBtnClick);

		_unlockBtnEffect = _trans.FindChild("content/effect").gameObject;
		_unlockGo = _trans.FindChild("content/Unlock").gameObject;
		_unlockStar = _unlockGo.transform.Find("StarNum").GetComponent<Text>();
		_unlockText = _unlockGo.transform.Find("StarText").GetComponent<Text>();

		IsActivingAttachingPoint = false;
		_attachingPointTrans = _trans.Find("AttachingPoint");
		// ActivityCenter.mInstance must already exist when this Awake runs.
		SetupAttachingPointVisible(ActivityCenter.mInstance.Visible);
	}

	void OnEnable()
	{
		EventCenter.AddListener("OnActivityCenterVisiableChange", SetupAttachingPointVisible);
		EventCenter.AddListener("UnlockIconUpdate", UpdateUnlockBtn);
	}

	void OnDisable()
	{
		// Stops BtnClick, the attaching-point activation and NoticeOnce. ShowIcon runs on
		// CoroutineProxy, so it is not stopped here.
		StopAllCoroutines();
		
		EventCenter.RemoveListener("OnActivityCenterVisiableChange", SetupAttachingPointVisible);
		EventCenter.RemoveListener("UnlockIconUpdate", UpdateUnlockBtn);
	}

	/// <summary>
	/// 设置活动引导图标是否可见
	/// </summary>
	/// <param name="args"></param>
	public void SetupAttachingPointVisible(object args)
	{
		// The event payload must be a boxed bool; any other type throws InvalidCastException.
		bool visible = (bool)args;

		if (null != _attachingPointTrans) 
		{
			if (!visible) 
			{
				// Stops a pending activation so the marker is not shown again one second after
				// being hidden. The flag is reset here because the stopped coroutine never reaches
				// its own reset.
				if(_activeAttachingPointCoroutine != null)
				{
					this.StopCoroutine(_activeAttachingPointCoroutine);
					IsActivingAttachingPoint = false;
				}
				_attachingPointTrans.gameObject.SetActive(false);
			}
			else
			{
				// Each visible notification starts a coroutine; while one is already waiting, the
				// IsActivingAttachingPoint guard makes later ones exit at once.
				_activeAttachingPointCoroutine = this.StartCoroutine(ToActiveAttachingPoint());
			}
		}
	}

	protected ActivityData _data;
	public Transform AttachingPointTrans
	{
		get{return _attachingPointTrans;}
	}
	private Transform _attachingPointTrans;
	private Coroutine _activeAttachingPointCoroutine;
	public bool IsActivingAttachingPoint{ get; private set;}
	/// <summary>
	/// Waits one second, shows the marker and grows its width from 0 to full over 0.3 s, then tells
	/// any child MainMissionTips. The flag is cleared as soon as the tween starts, not when it
	/// ends.
	/// </summary>
	IEnumerator ToActiveAttachingPoint()
	{
		if(IsActivingAttachingPoint)
		{
			yield break;
		}
		
		IsActivingAttachingPoint = true;
		
		yield return new WaitForSeconds(1);

		_attachingPointTrans.gameObject.SetActive(true);
		// Stops any scale tween left from an earlier activation so the new one starts from the
		// reset scale.
		DOTween.Kill(_attachingPointTrans);
		_attachingPointTrans.localScale = new Vector3(0,1,0);
		
		_attachingPointTrans.DOScale(Vector3.one, 0.3f);
		
		MainMissionTips tips = _attachingPointTrans.GetComponentInChildren<MainMissionTips>();
		if(null != tips)
		{
			tips.OnAttachingPointActive();
		}

		IsActivingAttachingPoint = false;
	}

		// ============================================ //
	private void SetBtnText()
	{
		// Reads four data lists in turn, so a later list overwrites an earlier one for the same
		// id. Ids without a Language key are skipped, and entries from earlier Init calls are
		// kept.
		foreach(ActivityData d in ActivityModule.instance.GetActDataList())
		{
			string key = "ActivityName.Name." + d.id;
			if(Language.ContainsKey(key))
			{
				actBtnConent[d.id] = Language.GetText(key);
			}
		}
		foreach(ActivityData d in ActivityModule.instance.GetExtDataList())
		{
			string key = "ActivityName.Name." + d.id;
			if(Language.ContainsKey(key))
			{
				actBtnConent[d.id] = Language.GetText(key);
			}
		}
		foreach(ActivityData d in ActivityModule.instance.GetPayServerDataList())
		{
			string key = "ActivityName.Name." + d.id;
			if(Language.ContainsKey(key))
			{
				actBtnConent[d.id] = Language.GetText(key);
			}
		}
		foreach(ActivityData d in ActivityModule.instance.GetActServerDataList())
		{
			string key = "ActivityName.Name." + d.id;
			if(Language.ContainsKey(key))
			{
				actBtnConent[d.id] = Language.GetText(key);
			}
		}
		actBtnConent["task"] = Language.GetText("ActivityName.Name.task");
	}

	public int Order
	{
		// Reads _data directly, so it may only be used after Init.
		get{return _data.order;}
	}

	public void Init(ActivityData data)
	{
		_data = data;
		SetBtnText();
		ChangeIconAndContent();
		// Visibility follows isShow right away; Show is what plays the entrance animation.
		this.gameObject.SetActive(_data.isShow);
	}

	void ChangeIconAndContent(){
		string id = _data.id;
		// The privilege icon is looked up with the login type appended, for example "privilege_2"
		// when Global.loginType is 2.
		if(_data.id.Equals("privilege"))
		{
			//vip大礼包
			id = string.Format("{0}_{1}" , id , Global.loginType);
		}
		Sprite sp = Global.assets.activeIcon.GetSprite(id);
		// When no sprite matches, the icon the prefab already holds stays in place.
		if(sp != null){
			img.sprite = sp;
			img.SetNativeSize();
		}

		// The box label comes from BoxUpdateRemainTime and the unlock label from
		// SetUnlockIconConetent.
		if(!_data.id.Equals("box") && !_data.id.Equals("unlock"))
			_contentText.text = Language.GetText("ActivityName.Name." + _data.id);
		if(_data.id.Equals("unlock")){
			SetUnlockIconConetent();
		}

		//firstPay 活动按钮文字顺移
		if(_data.id.Equals("firstPay") && MonoSingleton<FucUnlockMgr>.Instance.curUnlockData != null)
		{
			// This 20-unit downward shift applies only while an unlock is pending; UpdateUnlockBtn
			// moves the parts back once curUnlockData becomes null.
			_content.localPosition = new Vector2(0,-20f);
			_contentText.rectTransform.localPosition = new Vector2(0,-20f);
			_button.localPosition = new Vector2(0,-20f);
			_time.rectTransform.localPosition = new Vector2(0f,-50f);
		}
	}

	public void SetUnlockIconConetent()
	{
		var curUnlockData = MonoSingleton<FucUnlockMgr>.Instance.curUnlockData;
		if(curUnlockData == null)
		{
			// With nothing to unlock, the whole button is hidden.
			gameObject.SetActive(false);
			return;
		}
		if(curUnlockData.id == "bet" || curUnlockData.id == "superWheel")
		{
			// These two ids get a label scaled to 0.85; every other id gets scale 1.
			_contentText.transform.localScale = Vector3.one * 0.85f;
		}
		else
		{
			_contentText.transform.localScale = Vector3.one;
		}
		_contentText.text = Language.GetText("ActivityName.Name." + curUnlockData.id);
		_unlockStar.text = curUnlockData.star.ToString();
		_unlockGo.SetActive(true);
        //实现宠物返回转盘的解锁 但不播放气球变大动画  播放3D模型的升级动画
        _unlockBtnEffect.SetActive(MonoSingleton<FucUnlockMgr>.Instance.IsCanUnlock() && !MonoSingleton<FucUnlockMgr>.Instance.PetUnlockOnSuperWheel());
	}

	/// <summary>
	/// Handles "UnlockIconUpdate". The firstPay branch only restores the default layout; it never
	/// applies the shifted one again.
	/// </summary>
	void UpdateUnlockBtn(object obj)
	{
		if(_data.id.Equals("unlock")){
			SetUnlockIconConetent();
		}

		//firstPay更改按钮面板
		if(_data.id.Equals("firstPay"))
		{
			var curUnlockData = MonoSingleton<FucUnlockMgr>.Instance.curUnlockData;
			if (curUnlockData == null)
			{
				_content.localPosition = new Vector2(0,0f);
				_contentText.rectTransform.localPosition = new Vector2(0,0f);
				_button.localPosition = new Vector2(0,0f);
				_time.rectTransform.localPosition = new Vector2(0f,-25f);
				_redPoint.localPosition = new Vector2(32f, 32f);
			}
		}
	}

	private void OnBtnClick(){
		// Clicks are ignored unless the camera state allows it and Global.activityVisible is set.
		// BtnClick clears that flag while it runs, so these checks block every button during that
		// time.
		if(!Global.camera.isPlayOrIsland)
			return;
		if (!Global.activityVisible)
			return;
		// While Global.busy is set, only the pet button gets through, and only during the pet
		// guide.
		if(Global.busy){
			if(GuideMgr.Instance.IsGuideingById(GuideID.Pet)&& _data.id.Equals("pet")){
				StartCoroutine(BtnClick());
			}	
			return;
		}
		StartCoroutine(BtnClick());
	}

	private IEnumerator BtnClick(){
		// The box path locks input globally during the reward request. It returns before the
		// switch and before OnButtonClickCallback.
		if(_data.id.Equals("box")){
			Global.locked = true;
			yield return OnlineBoxData.Instance.GetReward();
			Global.locked = false;
			this._data.notice = false;
			Global.activityVisible = true;
			yield break;
		}

		Global.activityVisible = false;

		// Ids not listed in the switch fall through and only clear the notice flag and restore
		// visibility.
		switch(_data.id){
		case "dungeon":
				yield return DungeonSceneManager.EnterDungeon(0);
				break;
		case "pic":
				yield return UIPuzzle.Show();
				GuideAudioPlayer.Instance.PlayActAudio(_data.id, 0.5f);
				break;
		case "slingshot":
                EventCenter.Invoke("AngryBirdEnter");
			break;
		case "olTime":
				yield return UIOnline.Show();
				GuideAudioPlayer.Instance.PlayActAudio(_data.id, 0.5f);
				break;
		case "vip":
				VIPMgr.ShowPanel(VIPMgr.Source.none);
				break;
		case "starUp":
				SevenDaysStarPanel.Show();
				break;
		case "task":
				yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UITaskCenter);
				break;
		case "pet":
				UIPet.Show();
				break;
		case "family":
				yield return UnionUIManager.GetInstance().ShowUnionPanel(0);
				break;
		case "privilege":
				//vip大礼包面板选择
				if(Global.loginType == (int)LoginType.QQ)
				{
					UIBenefitQQ.Show();
				}
				else if(Global.loginType == (int)LoginType.WX)
				{
					UIBenefitWC.Show();
				}
				else
				{
					TopTip.Show("未知状态，请勿调试", 2f);
				}
				break;
		case "unlock":
				yield return MonoSingleton<FucUnlockMgr>.Instance.OnUnlockBtnClick();
				break;
		case "firstPay":
				if(UIFirstPay.model.needShow)
				{
					yield return UIFirstPay.Show(ShopType.None, true);
				}
				break;
		case "CumuReward":
		case "loginReward":
				GuideAudioPlayer.Instance.PlayActAudio( "CumuReward.mp3" , 0.5f);
				break;
		case "discount":
				// 打开充值 Tab
				UIShop.Show(3);
				break;
		};

		this._data.notice = false;
		Global.activityVisible = true;

		if(this.OnButtonClickCallback != null)
		{
			this.OnButtonClickCallback();
		}
	}
	// ============================================ //
	public void Show() {
		// ShowIcon may start on an inactive object, and MonoBehaviour.StartCoroutine will not run
		// on an inactive object, so CoroutineProxy runs it instead.
		CoroutineProxy.Start(ShowIcon());
	}

	private IEnumerator ShowIcon() {
		this.gameObject.SetActive(_data.isShow);
		if(_data.isShow){
			// Waits until the end of the frame so the activation takes effect before the animator
			// is driven.
			yield return new WaitForEndOfFrame();
			if(this.gameObject.activeSelf){
				SetupAttachingPointVisible(ActivityCenter.mInstance.Visible);
				if(animator != null && this.gameObject.activeSelf){
					animator.transform.localScale = Vector3.zero;
					animator.enabled = true;
					animator.SetTrigger("show");
					animType = ActButtonAnimatonType.Show;
				}
			}
			// After 0.65 s the button either enters the Notice loop or has its animator turned off
			// with full scale restored.
			yield return new WaitForSeconds(0.65f);
			if(_data.notice){
				StartNoticeAnimation();
			}else{
				DisableAnimator();
				//隐藏
				yield break;
			}
		}
	}

	private void StartNoticeAnimation() {
		// Changes only the state and resets the tick count; Update then plays the animation
		// through NoticeOnce.
		if(animator != null &&animType != ActButtonAnimatonType.Notice){
			animType = ActButtonAnimatonType.Notice;
			flagTime = 0f;
		}
	}

	public void DisableAnimator() {
		if(animator != null &&animType != ActButtonAnimatonType.Disable){
			// Scale and rotation are restored because the animator or NoticeOnce may have left
			// them changed. The state guard makes repeated calls do nothing.
			animator.transform.localScale = Vector3.one;
			animator.transform.localPosition = Vector3.zero;
			animator.enabled = false;
			animType = ActButtonAnimatonType.Disable;
			transform.localRotation = Quaternion.identity;
		}
	}

	public void HideContent() {
		// Hides the button by setting scale to zero without deactivating it; the content animator
		// must be present.
		animator.transform.localScale = Vector3.zero;
		SetupAttachingPointVisible(false);
		
	}

	// Refreshes the button from its data; false when it has none.
	public virtual bool updateData() { return _data != null; }

    /// <summary>
    /// Updates the red point.
    /// </summary>
	public void UpdateRedPoint() {
		if(_data == null)
			return;
		if(!_data.isShow){
			// Deactivates the button when its data says it should be hidden.
			this.gameObject.SetActive(_data.isShow);
			return;
		}
		// A hidden button whose data is now visible comes back through Show, with its entrance
		// animation.
		if(!this.gameObject.activeSelf && _data.isShow){
			this.Show();
		}

		//邀请好友活动UI处理
		if(_data.id.Equals("invite")){
			// Sets notice when PlayerPrefs has no InviteActionData, or when its value is below
			// Convert.ToInt32 of Utils.GetDate().
			if(!PlayerPrefs.HasKey("InviteActionData") || PlayerPrefs.GetInt("InviteActionData") < Convert.ToInt32(Utils.GetDate()))
				_data.notice = true;
		}

		ActiveNoticeEvent();

		// The box button's animation is driven by BoxUpdateRemainTime instead.
		if (_data.id != "box")
		{
			if (_data.notice) {
				StartNoticeAnimation();
			} else {
				DisableAnimator();
			}
		}
	}

	/// <summary>
	/// Actives the notice event.
	/// </summary>
	private void ActiveNoticeEvent(){
		_redPoint.gameObject.SetActive(_data.notice);
		switch (_data.id) {
		case "dungeon":
			// needRefresh works as a one-shot flag, so DungeonBeInvite fires once per refresh; the
			// dungeon data must carry a non-null dungeonInviteData.
			if(_data.dungeonInviteData.needRefresh){
				_data.dungeonInviteData.needRefresh = false;
				EventCenter.Invoke("DungeonBeInvite", _data.dungeonInviteData);
			}
			break;
		default:
			break;
		}
	}

	private void Update() {
		// _updateTime moves forward only when the root is at full scale, so ticks resume at once
		// after the button reaches scale 1.
		if (Time.time - _updateTime >= 1f) {
			if (_trans.localScale.x >= 1f) {
				UpdateRemainTime();
				_updateTime = Time.time;
				if(animType == ActButtonAnimatonType.Notice && animator && gameObject.activeSelf){
					flagTime ++;
					if(flagTime >= RandomTime){
						StartCoroutine(NoticeOnce());
						flagTime = 0f;
					}
				}
			}
		}
	}

	private void UpdateRemainTime() {
		if(_data == null || !_data.needShowRemain){
			return;
		}
		if(_data.id.Equals("box")){
			BoxUpdateRemainTime();
			return;
		}
		// When time runs out, ActivitiesUpdate with done=true is sent only once: needShowRemain is
		// cleared, and the "00:00:00" text stops a second send.
		if (_data.remainSecond <= 0) {
            if (_time.text.Equals("00:00:00"))
            {
                return;
		}
			_data.needShowRemain = false;
			EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id", _data.id, "done", true,"notice" , false));
			_time.text = "00:00:00";
		} else {
			_time.text = Utils.SecondToHMS(_data.remainSecond);
            // For these three ids the countdown takes the place of the label.
            if (_data.id.Equals("olTime") || _data.id.Equals("firstPay") || _data.id.Equals("starUp"))
            {
                _contentText.text = string.Empty;
		}
		}
	}

	private void BoxUpdateRemainTime() {
		// With the timer expired there are three cases. Both texts empty means the box was never
		// set up, so it is switched to ready and announced. An empty time text means it is already
		// ready, so the notice only restarts if the animator is off. Otherwise a countdown was
		// showing, so it switches to ready and announces.
		if(OnlineBoxData.Instance.RemaineTime <= 0){
			if(string.IsNullOrEmpty(_time.text) && string.IsNullOrEmpty(_contentText.text)){
				_contentText.text = (string)actBtnConent[_data.id];
				_time.text = string.Empty;
				StartNoticeAnimation();
				EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id", _data.id, "notice",true));	
				return;
			}
			if(string.IsNullOrEmpty(_time.text)){
				if(!animator.enabled){
					StartNoticeAnimation();
				}
				return;
			}
			_contentText.text = (string)actBtnConent[_data.id];
			_time.text = string.Empty;
			StartNoticeAnimation();
			EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id", _data.id, "notice",true));
		}else{
			// The "notice false" update is sent only while the animator is on, which marks the
			// change from ready back to counting down.
			if(animator.enabled){
				DisableAnimator();
				animator.transform.localPosition = Vector3.zero;
				EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id", _data.id, "notice" ,false));
			}
			_contentText.text = string.Empty;
			_time.text = Utils.SecondToHMS(OnlineBoxData.Instance.RemaineTime);
			
		}
	}

	/// <summary>
	/// Turns the animator on just long enough for one "reward" animation, about one second, then
	/// turns it off again and resets rotation.
	/// </summary>
	IEnumerator NoticeOnce(){
		animator.enabled = true;
		animator.SetTrigger("reward");
		yield return new WaitForSeconds(1f);
		animator.enabled = false;
		transform.localRotation = Quaternion.identity;
	}
}
