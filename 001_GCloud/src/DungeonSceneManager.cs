/*
 * Runs the dungeon boss scene as a single scene-wide instance. It loads the scene and its battle
 * prefabs, listens for game events, works out the damage for each shot, plays the boss's hit,
 * weak, rage, wake and death sequences, and tears everything down on exit. EnterDungeon sends the
 * entrance request while InitNew loads the scene, then EnterDungeonHandle waits for the instance,
 * sets up the UIs and runs InitStatusAfterLoad and LoginTask. Each of the player's shots goes
 * through RequestShoot, Shoot and CountDamage, which push one entry onto five parallel lists;
 * BossBeAttack later takes the front entry when a shell bursts. Friend shells use a separate pair
 * of queues. Update turns the weak and rage end times into remaining seconds. Loaded assets stay
 * in static dictionaries until ResourceUnload runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Spine.Unity;

public class DungeonSceneManager : MonoBehaviour
{
	/// <summary>
	/// MarkAsset uses these names, through ToString, as dictionary keys, so each name holds one
	/// slot and marking it again replaces the earlier entry.
	/// </summary>
	public enum AssetName
	{
		total,  //键值为0
		DungeonScene, //键值为1
		DungeonPerfectUI,
		DungeonBossWeakEffect,
		DungeonGuide,
		DungeonMain,
		DungeonExit,
		DungeonBattle
	}

	
	/// <summary>
	/// Set by InitNew and cleared in OnDestroy; the static entry and request paths check it for
	/// null before using it.
	/// </summary>
	public static DungeonSceneManager mInstance;
	
	public GameObject container;            //子弹容器
    public GameObject damageNumber,damageDisplay;   //伤害数字
	public GameObject cannon;               //炮台
	public GameObject shell;                //子弹
    public GameObject selfShell;            //自己子弹
    public GameObject shellParent;
	public GameObject shellBombEffect;      //子弹爆炸效果
	public GameObject shellBombPerfectEffect; //子弹爆炸效果完美
    public GameObject friendShellBoomEffect;//好友子弹爆炸效果
    public GameObject bossWeakEffect;       //虚弱效果
    public Animator weakAnimator;           //虚弱
	public GameObject bossLoudEffect;       //boss咆哮效果
	public GameObject popEffect;            //完美攻击动画
	[SerializeField]private Text _bossNameTxt;
	public Shaker bgShaker;                 //屏幕抖动
	GameObject boomEffect;                  //爆炸效果
    /// <summary>
    /// FriendAttack appends one entry here and one to friendShellBoomPos per friend shell, and
    /// BossBeAttack takes the front of each for every burst that is not the player's own, so bursts
    /// are matched to shells in launch order.
    /// </summary>
    public List<int> friendShellAttackDamage = new List<int>();//好友子弹伤害数据
	public List<Vector3> friendShellBoomPos = new List<Vector3>(); //好友子弹爆炸的地点
	/// <summary>
	/// Set by RequestShoot and cleared by ShowBombText or by a failed attack request; DeafeatBoss
	/// waits until it is false.
	/// </summary>
	public bool	isShooting;	                //正在射击中
	public bool isBossAwake;
	[SerializeField]GameObject pointerPeferctEffect;
	public DungeonHpManager BossHp;
	
	static DungeonData mData;
	/// <summary>
	/// Created lazily; OnDestroy nulls the backing field so the next access after the scene is
	/// destroyed starts with a fresh DungeonData.
	/// </summary>
	public static DungeonData data
	{
		get{
			if (mData == null)
			{

				mData = new DungeonData();
			}
			return mData;
		}
	}
	
	/// <summary>
	/// Loads only when no instance exists, and leaves the new scene inactive until
	/// InitStatusAfterLoad activates it. The scene object is registered so that ResourceUnload
	/// destroys it.
	/// </summary>
	static IEnumerator InitNew()
	{
		if (mInstance == null)
		{
			GameAssetRequest asset = GameAssets.LoadAsync<GameObject>("Dungeon/Dungeon");
			
			yield return asset;
			GameObject go = GameObject.Instantiate (asset.asset as GameObject) as GameObject ;
			mInstance = go.transform.GetComponent<DungeonSceneManager>();
			MarkAsset(AssetName.DungeonScene, asset, mInstance.gameObject);
			mInstance.gameObject.SetActive(false);
		}
	}
    static Coroutine _initCoroutine;
	static int messageType = 0;

	/// <summary>
	/// Loads the two prefabs one after the other. The perfect UI is placed beside the bullet
	/// container and kept in perfectController, and the weak effect goes under bossWeakEffect. Both
	/// are marked with a null object, so ResourceUnload releases their requests but does not
	/// destroy these instances directly.
	/// </summary>
	public IEnumerator InitBattleResource()
	{
		GameAssetRequest asset = GameAssets.LoadAsync<GameObject>("Dungeon/Perfect");
		yield return asset;
		GameObject go = GameObject.Instantiate (asset.asset as GameObject) as GameObject ;
		go.transform.SetParent(mInstance.container.transform.parent, false);
		MarkAsset(AssetName.DungeonPerfectUI, asset, null);
		mInstance.perfectController = go.transform;
		
		asset = GameAssets.LoadAsync<GameObject>("Dungeon/BossWeakEffect");
		yield return asset;
		go = GameObject.Instantiate (asset.asset as GameObject) as GameObject ;
		MarkAsset(AssetName.DungeonBossWeakEffect, asset, null);
		go.transform.SetParent(mInstance.bossWeakEffect.transform, false);
	}
	
	/// <summary>
	/// Becomes true once bossWeakEffect has a child and perfectController is set, which is what
	/// InitBattleResource produces.
	/// </summary>
	public bool BattleResourceLoadFinish
	{
		get {
			return bossWeakEffect.transform.childCount != 0 
				&& perfectController != null;
		}
	}
	
	/// <summary>
	/// Static, so entries outlive the instance until ResourceUnload clears them; both dictionaries
	/// share the AssetName string keys.
	/// </summary>
	static Dictionary<string, GameAssetRequest> assetList = new Dictionary<string, GameAssetRequest>();
	static Dictionary<string, UnityEngine.GameObject> objList = new Dictionary<string, UnityEngine.GameObject>();

	/// <summary>
	/// Registers ten listeners. Exit removes the same ten, so they stay registered until Exit runs.
	/// </summary>
	void Awake()
	{
		EventCenter.AddListener("DungeonWebsocket", DealWithWebsocket);
		EventCenter.AddListener("DungeonShellBomb", BossBeAttack);
        EventCenter.AddListener("DungeonShoot", RequestShoot);
		EventCenter.AddListener("DungeonTimeout", OnDungeonTimeOut);
		EventCenter.AddListener("DungeonBossWeak", DungeonBossWeak);
		EventCenter.AddListener("JoinDungeon", OnJoinDungeon);
		EventCenter.AddListener("DungeonBattleViewUpdate", BossHpUpdate);
		EventCenter.AddListener("DungeonFriendAttack", FriendAttack);
		EventCenter.AddListener("EnterDungeonBattle", OnEnterBattle);
		EventCenter.AddListener("DungeonRage", BecomeRage);
	}
	
	public void Exit()
	{
		EventCenter.RemoveListener("DungeonWebsocket", DealWithWebsocket);
		EventCenter.RemoveListener("DungeonShellBomb", BossBeAttack);
		EventCenter.RemoveListener("DungeonTimeout", OnDungeonTimeOut);
		EventCenter.RemoveListener("DungeonBossWeak", DungeonBossWeak);
		EventCenter.RemoveListener("JoinDungeon", OnJoinDungeon);
        EventCenter.RemoveListener("DungeonShoot", RequestShoot);
		EventCenter.RemoveListener("DungeonBattleViewUpdate", BossHpUpdate);
		EventCenter.RemoveListener("DungeonFriendAttack", FriendAttack);
		EventCenter.RemoveListener("EnterDungeonBattle", OnEnterBattle);
		EventCenter.RemoveListener("DungeonRage", BecomeRage);
		
		// && binds tighter than ||, so the notice is true when the main UI exists with rewards
		// waiting, or when the user has shells left and the boss still has hp.
		bool notice = UIDungeonMain.mInstance != null && UIDungeonMain.mInstance.rewardNum > 0 ||
			Global.userData.Shell.Value > 0 && DungeonData.dataBase.remainHp > 0;
		
		EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id", "dungeon", "notice", notice));

		// Runs on CoroutineProxy rather than on this object because ResourceUnload, partway
		// through ExitDungeon, destroys this scene object, which would stop a coroutine hosted on
		// it.
		CoroutineProxy.Start(ExitDungeon());
	}
	
	/// <summary>
	/// Input stays locked from the first camera move until the main UI is back. The data is reset
	/// and the sleep loop stopped before the scene is unloaded.
	/// </summary>
	IEnumerator ExitDungeon()
	{
		Global.locked = true;
		RemoveAndroidBtnBackListener();
		yield return Global.camera.Play(CameraStatus.Sky);
		
		DungeonData.dataBase = new DungeonDataBase();
		
		SleepAudioSwitch(false);
		// objList holds the DungeonScene entry, so this destroys the scene object itself.
		ResourceUnload();
		
		Global.camera.cameraEnabled = true;
		yield return Global.camera.Play(Global.camera.backStatus);
		
		UIMainContext.Instance.SetActive (true, UIMainActiveChannel.Dungeon);
		
		Global.locked = false;
	}
	
	void RemoveAndroidBtnBackListener()
	{
		// Clears the back-button list that AddAndroidBackBtnListener filled through WindowChange.
		BackInfo back = new BackInfo (mInstance.name);
		back.isCleanList = true;
		EventCenter.Invoke("CloseWindow", back);
	}
	
	void PreProcess()
	{
		Global.camera.cameraEnabled = false;
	}
	
	/// <summary>
	/// Stores type for CheckMessage after login. The entrance request goes out at once, in parallel
	/// with the scene load and the camera move, and its reply is handled by EnterDungeonHandle.
	/// </summary>
	public static IEnumerator EnterDungeon(int type = 0)
	{
		Global.locked = true;
		
		UIMainContext.Instance.SetActive (false, UIMainActiveChannel.Dungeon);
		UIDungeonRewardGet.isIniting = false;
		DungeonData.dataBase = new DungeonDataBase();
		
		messageType = type;
		

		if (mInstance == null)
			_initCoroutine = CoroutineProxy.Start(InitNew());

		// mInstance is still null or inactive here, so Request runs this on CoroutineProxy.
		Request(DungeonData.Classify.entrance,null,Callback_EnterRequest);
		yield return Global.camera.Play(CameraStatus.Sky);
	
		GameAssets.UnloadUnusedAssets();
	}
	
	IEnumerator LoginTask()
	{
		yield return WaitForReward();
		yield return CheckMessage(messageType);
	}
	
	static void Callback_EnterRequest(int ret, DungeonData.Classify type)
	{
		CoroutineProxy.Start (EnterDungeonHandle (ret));
	}
	
	/// <summary>
	/// A nonzero ret is a failed entrance. An existing scene is exited normally; if the scene has
	/// not loaded yet, its load is stopped and the camera restored. On success the handler waits,
	/// one frame at a time, until InitNew has set mInstance.
	/// </summary>
	static IEnumerator EnterDungeonHandle(int ret)
	{
		if (ret != 0)
		{
			if (mInstance != null){
				mInstance.Exit();
			}
			else{
				CoroutineProxy.Stop(_initCoroutine);
				yield return Global.camera.Play(Global.camera.backStatus);
			}
			
			UIMainContext.Instance.SetActive (true, UIMainActiveChannel.Dungeon);
			
			Global.locked = false;
			NetUtils.BadNetwork();
			yield break;
		}
		while (mInstance == null)
			yield return null;
		yield return UIDungeonMain.Init();
		
		yield return UIDungeonExit.Init();
		
		yield return null;
		
		// Runs only after UIDungeonMain and UIDungeonExit have finished their Init and one more
		// frame has passed.
		mInstance.InitStatusAfterLoad();
		
		yield return Global.camera.Play(CameraStatus.UiScene);
		
		EventCenter.Invoke("DungeonEnterEvnt", null);
		AudioPlayer.Play("EnterDungeon.mp3");
		Global.locked = false;
		
		
		if (mInstance != null) {
			mInstance.AddAndroidBackBtnListener();
			// LoginTask is hosted on the instance, so it stops if the scene is destroyed.
			mInstance.StartCoroutine(mInstance.LoginTask());
		}

    }
	void AddAndroidBackBtnListener()
	{
		BackInfo back = new BackInfo (mInstance.name);
		back.close = mInstance.Exit;
		EventCenter.Invoke("WindowChange", back);
	}
	
	/// <summary>
	/// Clears the friend queues so that leftover entries cannot pair with new bursts, disables the
	/// main camera, and starts the free-summon countdown. The boss sleeps when there is no dungeon
	/// id and flies otherwise.
	/// </summary>
	void InitStatusAfterLoad()
	{
		gameObject.SetActive(true);
        friendShellAttackDamage.Clear();
		friendShellBoomPos.Clear();
        PreProcess();
		RecordRemainTime();
		shuicaoEnterContainer.localScale = SizeAdaptive.Vec3Change(shuicaoEnterContainer.localScale,true,false,true,false);
		InitBossHp();
		mInstance.boss.ChangeAnimation(DungeonData.dataBase.id == string.Empty ? "sleep" : "fly");
	}
	
	/// <summary>
	/// The push id must contain an underscore; the part before the first one is compared with the
	/// user's uid, for example "123_7" gives "123". Status 1 shows the reward UI and waits while
	/// isClaim is set; any other status clears the dungeon id and shows the failure UI.
	/// </summary>
	IEnumerator WaitForReward()
	{
		if (DungeonData.dataBase.RewardPush != null && DungeonData.dataBase.RewardPush.Id != null)
		{
			int index = DungeonData.dataBase.RewardPush.Id.IndexOf("_");
			string uid = DungeonData.dataBase.RewardPush.Id.Substring(0, index);
			
			if (uid == Global.userData.uid.ToString())
			{
				if (DungeonData.dataBase.RewardPush.status != 1)
				{
					DungeonData.dataBase.id = string.Empty;
					
					yield return UIDungeonFailed.Init();
				}
				else
				{
					yield return UIDungeonRewardGet.Init();
					
					while (UIDungeonRewardGet.isClaim)
						yield return null;
				}
			}
		}
	}
	
	/// <summary>
	/// Only types 400 and 401 open a list; any other value, including the default 0, does nothing.
	/// </summary>
	IEnumerator CheckMessage(int type)
	{
		if (type == 400)
		{
			yield return UIDungeonFriendList.Show();
		}
		else if (type == 401)
		{
			yield return UIDungeonRewardList.Show();
		}
	}
	
	/// <summary>
	/// Returns early when both dictionaries are empty, so a second call does nothing. Objects are
	/// destroyed, with asset destruction allowed and null entries skipped, before their requests
	/// are unloaded.
	/// </summary>
	public void ResourceUnload()
	{
		if (assetList.Count <= 0 && objList.Count <= 0)
		{
			return;
		}
		
		foreach(GameObject obj in objList.Values)
		{
			if (obj != null){
				DestroyImmediate (obj, true);
			}
		}
		
		foreach(GameAssetRequest asset in assetList.Values)
		{
			asset.Unload();
		}
		assetList.Clear();
		objList.Clear();
	}
	
    public static void MarkAsset(AssetName name, GameAssetRequest asset, GameObject obj)
    {
        assetList[name.ToString()] = asset;
        objList[name.ToString()] = obj;
    }
	
	/// <summary>
	/// Treats a burst as the player's own only when the argument is a Hashtable with both "zone"
	/// and "pos"; anything else, null included, is handled as a friend shell. Each own burst takes
	/// the front entry of the five shot lists that CountDamage filled, so bursts must arrive in the
	/// same order as their shots. A friend burst takes the front friend damage, and a damage of 0
	/// counts as a miss.
	/// </summary>
	void BossBeAttack(object selfAttackInfo)
	{
		// 因为攻击消失了只剩下爆炸动画了 在爆炸之前取消引导动画 更改牌子说明文字
		if (DungeonInviteGuide.IsGuiding) {
			DungeonInviteGuide.Instance.OnShellBomb(null);
		}
		// SetBossLayer moves the boss back under the cannon after a miss.
		boss.transform.parent = bgShaker.transform.parent;
		cannon.GetComponentInChildren<TrailRenderer>(true).enabled = true;

		bool self = selfAttackInfo != null && ((Hashtable) selfAttackInfo).ContainsKey("zone") && ((Hashtable) selfAttackInfo).ContainsKey("pos");
		
		// This also reaches this class's own BossHpUpdate listener, which refreshes the hp bar.
		EventCenter.Invoke("DungeonBattleViewUpdate", self);
		
		Vector3 pos = Vector3.zero;
		int damage = 0;
		bool miss = false;
		bool perfect = false;
		
		if (self)
		{
			miss = beMiss[0];
			// A rage shot counts as perfect here, so it also shakes the screen.
			perfect = bePerfect[0] || beRage[0];
			
			damage = hurt[0];
			ShowBombText(bePerfect[0], isWeak[0], beRage[0], beMiss[0]);
			hurt.RemoveAt(0);
			beRage.RemoveAt(0);
			isWeak.RemoveAt(0);
			bePerfect.RemoveAt(0);
			beMiss.RemoveAt(0);
			
			pos = (Vector3)((Hashtable) selfAttackInfo)["pos"];
			
			// 屏幕抖动
			if (perfect) {
				StartCoroutine(Shake(0.2f));
				
			}
			
			//爆炸效果
			if (!miss){
				// boomEffect was just chosen by ShowBombText; switching it off and on again
				// restarts it.
				GameObject go = boomEffect;
				go.gameObject.SetActive(false);
				go.gameObject.SetActive(true);
				go.transform.position = pos;
			}
		}
		else
		{
            if (friendShellAttackDamage.Count != 0)
            {
                damage = friendShellAttackDamage[0];
             	miss = (damage == 0);
                friendShellAttackDamage.RemoveAt(0);
            }	
        }
		
		// Every friend burst gets a number, even on a miss, where NumBerAni shows the miss image
		// instead. The player's own misses get no number, because BombText shows the miss banner
		// for them.
		if (!miss || !self)
		{
			GameObject go = GameObject.Instantiate (damageNumber);
			go.transform.SetParent (damageDisplay.transform);
			go.transform.localScale = Vector3.one;
			if (friendShellBoomPos.Count != 0 && !self)
			{
				pos = friendShellBoomPos[0];
				friendShellBoomPos.RemoveAt(0);
			}
			go.transform.position = pos;
			if (!miss)
           		go.GetComponentInChildren<Text>(true).text = "-" + damage.ToString();
			NumBerAni(go, self, miss);
		}
		
        // The hit animation runs only while the joined boss still has hp and is not already dead.
        if(DungeonData.dataBase.joinRemainHp > 0 && boss.startingAnimation != "dead"){
		    StartCoroutine(BossBeAttackAni(miss));
        }
	}
	
	/// <summary>
	/// Reads the front shot entry without removing it, so at least one shot must be queued. Nothing
	/// happens unless that shot missed.
	/// </summary>
	public IEnumerator SetBossLayer()
	{
		if (beMiss[0]){
			yield return new WaitForSeconds(0.2f);
			
			Transform popEffectTrans = selfShell.transform.GetChild(0);
			
			//self shell scale;
			popEffectTrans.DOScale(0.5f, 1.1f).OnComplete(()=>{
				popEffectTrans.localScale = Vector3.one;
			});
			
			yield return new WaitForSeconds(0.3f);
			boss.transform.SetParent (cannon.transform);
			cannon.GetComponentInChildren<TrailRenderer>(true).enabled = false;
		}
	}
	
	/// <summary>
	/// Hosting the coroutine on the active instance ties it to the scene's lifetime; before the
	/// scene is loaded or while it is inactive, CoroutineProxy hosts it instead.
	/// </summary>
	public static Coroutine Request(DungeonData.Classify type,Hashtable parms,UnityAction<int,DungeonData.Classify> callback)
	{
		Coroutine coroutine;
		if (mInstance != null && mInstance.gameObject.activeSelf)
		{

			coroutine = mInstance.StartCoroutine(data.Request(type,parms,callback));
		}
		else{
			
			coroutine = CoroutineProxy.Start(data.Request(type,parms,callback));
		}
		return coroutine;
	}
	
	IEnumerator Shake(float time)
	{
		bgShaker.Shake();
		yield return new WaitForSeconds(time);
		bgShaker.Stop();
	}
	
	/// <summary>
	/// hitCount counts hit animations that overlap, and the boss returns to "fly" only when the
	/// last one ends. A miss plays "chaofeng" unless a hit animation is running. While the boss is
	/// weak with time left, the routine raises DungeonBossWeak and does not return to "fly".
	/// </summary>
	IEnumerator BossBeAttackAni(bool miss)
	{
		if (boss.startingAnimation != "sleep")
		{
			yield return new WaitForEndOfFrame();
			if (!miss)
			{
				AudioPlayer.Instance.Stop(chaofengAudio);
				chaofengAudio = 0;
				string state;
				
				hitCount++;
				// multiple is 1, 2 or 4, so 1 gives hit1, 2 gives hit2 and 4 gives hit3.
				state = string.Format("hit{0}", multiple == 1 ? 1 : multiple == 2 ? 2 : 3);
				boss.ChangeAnimation(state, false);
				
				// The wait uses the duration of startingAnimation, which here is the hit that was
				// just set, and ends early if the skeleton lacks that animation.
				Spine.Animation anim = boss.SkeletonData.FindAnimation(boss.startingAnimation);
				if (anim == null)
					yield break;
				
				yield return new WaitForSeconds(anim.Duration);
				
				hitCount--;
			}
			if ((miss && boss.startingAnimation == "chaofeng")
				|| boss.startingAnimation == "sleep")
				yield break;
			
			if (
				DungeonData.dataBase.bossStatus == 1 
				&& DungeonData.dataBase.remainWeakTime > 0
			    && WeakRemainTime > 0
			    )
			{
				EventCenter.Invoke("DungeonBossWeak", null);
				yield break;
			}
			
			else if (miss && boss.startingAnimation != "hit1" && boss.startingAnimation != "hit2" && boss.startingAnimation != "hit3"){
				
				EventCenter.Invoke("DungeonMiss", null);
				
				// chaofengAudio is 0 when nothing is playing, so repeated misses do not stack the
				// sound; a hit stops it and sets it back to 0.
				if (chaofengAudio == 0)
				{
					AudioParms audioParams = new AudioParms(); 
					audioParams.name = "DungeonBossChaofeng.mp3";
					chaofengAudio = AudioPlayer.Instance.Play(audioParams, null);
				}
				
				boss.startingAnimation = "chaofeng";
				boss.ChangeAnimation("chaofeng", false);
				
				Spine.Animation chaofengtAnim = boss.SkeletonData.FindAnimation(boss.startingAnimation);
				if (chaofengtAnim == null)
					yield break;
				
				yield return new WaitForSeconds(chaofengtAnim.Duration);
				
				// Another state may have replaced "chaofeng" during the wait; in that case the
				// routine leaves the boss as it is.
				if (boss.startingAnimation == "hit1" || boss.startingAnimation == "hit2" || boss.startingAnimation == "hit3" || boss.startingAnimation == "sleep" || boss.startingAnimation == "dead")
					yield break;
			}
			
			if (boss.startingAnimation != "fly" && boss.startingAnimation != "dead")
			{
				if (hitCount <= 0 )
				{
					yield return new WaitForEndOfFrame();
					
					boss.ChangeAnimation("fly");
					hitCount = 0;
				}
			}
		}
		
	}
	
	/// <summary>
	/// Friend numbers are drawn at 0.7 scale. The number rises 100 units over 1.2 s and is then
	/// destroyed, and its fade starts at 0.9 s and lasts 0.3 s, so it ends with the move. A friend
	/// miss hides the text and fades the miss image instead.
	/// </summary>
	void NumBerAni(GameObject go, bool isSelf, bool isMiss)
	{
		go.transform.localScale = Vector3.one * (isSelf ? 1f : 0.7f);
		go.transform.DOLocalMove(go.transform.localPosition + Vector3.up * 100, 1.2f).OnComplete (()=>{
			Destroy (go);
		});
		Text text= go.transform.GetComponentInChildren<Text>(true);
		if (!isSelf && isMiss != false ) {
			text.enabled =  false;
			Image miss = go.transform.GetComponentInChildren<Image>(true);
			miss.gameObject.SetActive(true);
			miss.DOFade(0, 0.3f).SetDelay (0.9f);
		}
		else text.DOFade(0, 0.3f).SetDelay(0.9f);	
	}
	
	int hitCount;
	#region HpControl
	
	int chaofengAudio;
	
	/// <summary>
	/// Weakness (bossStatus 1) doubles the damage and active rage doubles it again, giving 1, 2 or
	/// 4.
	/// </summary>
	int multiple {
		get{
			return (DungeonData.dataBase.bossStatus == 1 ? 2 : 1) * (RageRemainTime <= 0 ? 1 : 2);
		}
	}
	
	int minNormalDamage = 50; //普通攻击伤害最小值
	int maxNormalDamage = 80;  //普通攻击伤害最大值
	
	int minPerfectDamage = 95; //完美攻击伤害最小值   
	int maxPerfectDamage = 100;  //完美攻击伤害最大值
	
	/// <summary>
	/// Zones at or above missL count as misses. missH is used as the constant 1 in the perfect
	/// formula.
	/// </summary>
	float missL = 0.966f;
	float missH = 1;
	
	/// <summary>
	/// The perfect window is open at both ends: 0.884 ± 0.037, that is between 0.847 and 0.921,
	/// which lies wholly below missL.
	/// </summary>
	float maxPerfectDamageValue = 0.884f; //完美点
	float PerfectAngleZone = 0.037f; //完美点范围
	
	/// <summary>
	/// These five lists grow together in CountDamage and shrink together in BossBeAttack, so one
	/// index always describes one shot.
	/// </summary>
	List<int> hurt = new List<int>();
	List<bool> beRage = new List<bool>();
	List<bool> isWeak = new List<bool>();
	List<bool> bePerfect = new List<bool>();
	List<bool> beMiss = new List<bool>();
	
	/// <summary>
	/// The parameters come from the shot's recorded flags, but the effect choice also looks at the
	/// current RageRemainTime. The local multiple hides the property of the same name.
	/// </summary>
	void ShowBombText(bool isPerfect, bool isWeak, bool isDouble, bool isMiss)
	{
		boomEffect = (!isPerfect && RageRemainTime <= 0 ) ? shellBombEffect : shellBombPerfectEffect;
		int multiple = (isWeak ? 2 : 1) * (isDouble ? 2 : 1);
		StartCoroutine(BombText(multiple, isPerfect, isMiss));
		isShooting = false;
	}
	
	/// <summary>
	/// Ignored while a rage period is running. The end time is in whole seconds, for example
	/// Time.time 12.7 with 10 s of rage gives 22. The loop sound starts only if none is playing.
	/// </summary>
	void BecomeRage(object obj)
	{
		if (RageOverTime > 0) {
			return;
		}
		
		if (rageAudioId == 0) {
			AudioParms audioParms = new AudioParms("CannonRage.mp3").Loop();
			rageAudioId = AudioPlayer.Instance.Play(audioParms, null);
		}
		
		RageOverTime = Mathf.FloorToInt(Time.time) + DungeonData.dataBase.remainRageTime;
	}
	
	/// <summary>
	/// Uses the same window as CountDamage. Turning the effect off and on restarts it.
	/// </summary>
	void ShowPointerEffect(float zone)
	{
		bool isPerfect = zone > maxPerfectDamageValue - PerfectAngleZone && zone < maxPerfectDamageValue + PerfectAngleZone;
		
		if(isPerfect)
		{
			pointerPeferctEffect.SetActive(false);
			pointerPeferctEffect.SetActive(true);
		}
	}
	
	/// <summary>
	/// A perfect zone of 0.884 gives 95 + 5 × 1 = 100, and 0.9 gives 95 + 5 × (1 − 0.016/0.037) ≈
	/// 97.8, floored to 97. A normal zone of 0.5 gives 50 + 0.5 × 30 = 65, and a zone of 0.97
	/// misses with 0. The result is then multiplied, so 65 becomes 130 while the boss is weak. The
	/// weak and rage flags are stored as they are at shot time.
	/// </summary>
	int CountDamage(float zone)
	{
		int damage;
		
		bool isPerfect = zone > maxPerfectDamageValue - PerfectAngleZone && zone < maxPerfectDamageValue + PerfectAngleZone;
		bool isMiss = zone >= missL;
		
		if (isPerfect) {
			damage = Mathf.FloorToInt(minPerfectDamage + (maxPerfectDamage - minPerfectDamage) * (missH - Math.Abs(maxPerfectDamageValue - zone) / PerfectAngleZone));
		}
		else {
			damage = isMiss ? 0 : Mathf.FloorToInt(minNormalDamage + zone * (maxNormalDamage - minNormalDamage));
		}

		damage *= multiple;
		
		
		hurt.Add(damage);
		
		isWeak.Add (WeakRemainTime > 0);
        beRage.Add(RageRemainTime>0);
		bePerfect.Add(isPerfect);
		beMiss.Add(isMiss);
		
		return damage;
	}
	
	/// <summary>
	/// Looks at the front queued shot without removing it and picks one of three hit sounds
	/// (Random.Range with ints excludes 4) or the miss sound.
	/// </summary>
	public void ShootAudio()
	{
		if (beMiss.Count == 0)
			return;

		AudioPlayer.Play (!beMiss[0] ? "AttackBoss_" + UnityEngine.Random.Range(1, 4) + ".mp3" : "DungeonAttackMiss.mp3" );
	}
	
	void RequestShoot(object obj)
	{
		isShooting = true;
		StartCoroutine(Shoot(obj));
	}

	/// <summary>
	/// "zone" and "holdTime" must be boxed floats for these casts to work. The damage is worked out
	/// and queued before the request, and both values are sent multiplied by 1000.
	/// </summary>
	IEnumerator Shoot(object hash)
	{
		Hashtable shootData = (Hashtable) hash;
		
		float zone = (float) shootData["zone"];
		float holdTime = (float) shootData["holdTime"];

		int damage = CountDamage(zone);

		ShowPointerEffect(zone);
		
		Hashtable shootParms = new Hashtable();
		shootParms.Add("hurt", damage);
		shootParms.Add("hurtType", multiple);
		shootParms.Add("ClientTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
		shootParms.Add("ProgressBarTime", holdTime * 1000);
		shootParms.Add("ProgressBarNumber", zone * 1000);
		yield return data.Request(DungeonData.Classify.attack, shootParms, Callback_ShootRequest);
	}

	/// <summary>
	/// On success, if the burst was already handled (isShooting is false), the battle view is
	/// refreshed once more.
	/// </summary>
	void Callback_ShootRequest(int ret, DungeonData.Classify type)
	{
		if (ret != 0) {
			isShooting = false;
			return;
		}
		
		if (!isShooting)
			EventCenter.Invoke("DungeonBattleViewUpdate", null);
	}
	
	/// <summary>
	/// battle is true when the battle UI is in battle or a join id exists, and then the join hp
	/// values are shown instead of the own-dungeon ones. The guide name is used only while guiding
	/// in the player's own dungeon. The bar shows for an own dungeon with hp left, or for any join.
	/// </summary>
	void InitBossHp()
	{
		//如果是同步过来的值
		bool battle = UIDungeonBattle.mInstance != null && UIDungeonBattle.mInstance.inBattle || DungeonData.dataBase.joinId != string.Empty;
		SetBossName (!DungeonData.dataBase.isGuiding || !DungeonData.dataBase.IsMyDungeon ? Language.GetText("UI.Dungeon.BossName") : Language.GetText("UI.Dungeon.BossName.Guide"));
		
		BossHp.totalHp = !battle ? DungeonData.dataBase.totalHp : DungeonData.dataBase.joinTotalHp;
		BossHp.remainHp = !battle ? DungeonData.dataBase.remainHp : DungeonData.dataBase.joinRemainHp;
		
		BossHp.UpdateLength();
		BossHp.gameObject.SetActive(DungeonData.dataBase.id != string.Empty && BossHp.remainHp > 0 || DungeonData.dataBase.joinId != string.Empty);
	}
	
	/// <summary>
	/// Starts the defeat sequence once, when the hp reaches 0 and the boss is not already "dead".
	/// </summary>
	void BossHpUpdate(object obj = null)
	{
		InitBossHp();
		if (boss.startingAnimation == "dead" || BossHp.remainHp != 0)
		{
			return;
		}
		BossHp.gameObject.SetActive(false);
		StartCoroutine(DeafeatBoss());
	}
	
	void OnEnterBattle(object obj)
	{
		BossHp.gameObject.SetActive(true);
		BossHp.UpdateLength();
	}
	
	/// <summary>
	/// Ignored during "wakeup", and damage must be a boxed int. The shell goes under child 0 or 1
	/// of shellParent at random, and its target is that child's first child. Only positive damage
	/// gets a burst effect; a zero-damage shell is moved under bgShaker. Both queues are appended
	/// either way.
	/// </summary>
	void FriendAttack(object damage)
	{
        if (boss.startingAnimation == "wakeup")
        	return;

		AudioPlayer.Play("AttackBoss_" + UnityEngine.Random.Range(1, 4) + ".mp3");
        GameObject go = GameObject.Instantiate(shell);
		int roundRandom = UnityEngine.Random.Range (0, 2);
		go.transform.SetParent(shellParent.transform.GetChild(roundRandom));
		go.transform.localScale = Vector3.one * 40;
		go.transform.GetComponent<DungeonShellPath>().parentPos = go.transform.parent.GetChild(0).position;
		
		go.transform.DOKill(false);
        go.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		go.transform.GetComponent<DungeonShellPath>().StartFly();

        if ((int) damage > 0) {
    	    GameObject boomGame = GameObject.Instantiate (friendShellBoomEffect);
    		boomGame.gameObject.SetActive(false);
			go.transform.GetComponent<DungeonShellPath>().boomEffect = boomGame;
    		boomGame.transform.position = go.transform.GetComponent<DungeonShellPath>().parentPos;
        }
		else
        {
			//播放选择好友不暴击
	        go.transform.SetParent(bgShaker.transform);
        }
        friendShellAttackDamage.Add((int) damage);
		friendShellBoomPos.Add(go.transform.GetComponent<DungeonShellPath>().parentPos);
	}
	#endregion
	
	/// <summary>
	/// perfectController's children are used by index: 4 is the miss banner, 2 the perfect banner
	/// (3 when multiplied by 4), 0 the ×2 banner and 1 the ×4 banner. Each banner shows for one
	/// second. The plain perfect sound plays only at ×1.
	/// </summary>
	IEnumerator BombText(int multiple, bool isPerfect, bool isMiss)
	{
		if (isMiss)
		{
			perfectController.GetChild(4).gameObject.SetActive(true);
			yield return new WaitForSeconds(1);
			perfectController.GetChild(4).gameObject.SetActive(false);
			yield break;
		}
		
		if (isPerfect)
		{
			if (multiple <= 1)
				AudioPlayer.Play("AttackPerfect.mp3");

			perfectController.GetChild (multiple == 4 ? 3 : 2).gameObject.SetActive(true);
		}
		if (multiple == 2)
		{
			AudioPlayer.Play(isPerfect ?  "DoubleDamagePerfect.mp3" : "DoubleDamageNoPerfect.mp3");
			perfectController.GetChild (0).gameObject.SetActive(true);
		}
		if (multiple == 4) 
		{
			AudioPlayer.Play(isPerfect ?  "FouthDamagePerfect.mp3" : "FouthDamageNoPerfect.mp3");
			perfectController.GetChild (1).gameObject.SetActive(true);
		}
			
		yield return new WaitForSeconds(1);
		perfectController.GetChild(0).gameObject.SetActive(false);
		perfectController.GetChild(1).gameObject.SetActive(false);
		perfectController.GetChild(2).gameObject.SetActive(false);
		perfectController.GetChild(3).gameObject.SetActive(false);
	}
	
	public static bool isRage{
		get {
			return mInstance != null && mInstance.RageRemainTime > 0;
		}
	}
	
	public long BattleRemainTime
	{
		get {
			if (UIDungeonBattle.mInstance == null)
				return 0;
			
			return UIDungeonBattle.mInstance.remainTime;
		}
	}
	
	long recordTime;
	long remainTime2GetFreeSummon;
	
	/// <summary>
	/// Seconds left are the stored remainder minus the time passed since RecordRemainTime, never
	/// below 0. For example 3700 with 100 s passed gives "01:00:00". Only the Hours field is used,
	/// so whole days are not shown.
	/// </summary>
	public string timeRemain
	{
		get
		{
			TimeSpan time = new TimeSpan(0, 0, Mathf.Max(0, (int) (remainTime2GetFreeSummon - NewDays.LocalTimeStamp + recordTime)));
			string str = time.Hours.ToString().PadLeft(2, '0') + ":" + time.Minutes.ToString().PadLeft(2, '0') + ":" + time.Seconds.ToString().PadLeft(2, '0');
			return str;
		}
	}
	
	void RecordRemainTime()
	{
		recordTime = NewDays.LocalTimeStamp;
		remainTime2GetFreeSummon = DungeonData.dataBase.freeSummonGetTimeRemain;
	}
	
	void DealWithWebsocket(object json)
	{
		LitJson.JsonData jsonData = (LitJson.JsonData) json;
		
		data.ParseWebsocket(jsonData);
	}
	
	/// <summary>
	/// Acts only while the battle view is shown. Leaving one's own dungeon copies the join hp back.
	/// The boss keeps flying if hp remains; otherwise the id is cleared and the boss sleeps. The
	/// join state and damage list are cleared in both cases.
	/// </summary>
	public IEnumerator ExitBattle()
	{
		if (UIDungeonBattle.mInstance != null && UIDungeonBattle.mInstance.show)
		{
			if (UIDungeonBattle.mInstance != null)
				UIDungeonBattle.mInstance.show = false;
			
			yield return Global.camera.cloud.Show();
			
			if (DungeonData.dataBase.joinId == DungeonData.dataBase.id)
			{
				DungeonData.dataBase.remainHp = DungeonData.dataBase.joinRemainHp;
				DungeonData.dataBase.totalHp = DungeonData.dataBase.joinTotalHp;
			}
			
			if (DungeonData.dataBase.id != string.Empty && DungeonData.dataBase.remainHp > 0)
			{
				BossHp.gameObject.SetActive(true);
				BossHp.remainHp = DungeonData.dataBase.remainHp;
				BossHp.totalHp = DungeonData.dataBase.totalHp;
				BossHp.UpdateLength();
				
				boss.ChangeAnimation("fly");
			}
			else
			{
				DungeonData.dataBase.id = string.Empty;
				BossHp.gameObject.SetActive(false);
				
				boss.ChangeAnimation("sleep");
			}
			
			DungeonData.dataBase.joinId = string.Empty;
			DungeonData.dataBase.damageList.Clear();
			if (UIDungeonBattle.mInstance != null)
				UIDungeonBattle.mInstance.inBattle = false;
			
			rageContainer.SetActive(false);
			EventCenter.Invoke("ExitDungeon", null);
			
			Global.camera.cloud.Hide();
		}
		
	}
	
	void OnJoinDungeon(object obj)
	{
		StartCoroutine(BossAwake((DungeonData.Classify) ((int) obj)));
	}

	/// <summary>
	/// A join waits until the previous battle has ended. The screen shakes at twice the usual range
	/// for 0.5 s, and the range is then restored. The wake steps take fractions of the animation's
	/// length that add up to 0.99. Only a create marks the boss as awake and, after 3.5 s with the
	/// music muted, enters the battle.
	/// </summary>
	IEnumerator BossAwake(DungeonData.Classify classify)
	{	
		Global.locked = true;
		
		if (classify == DungeonData.Classify.join)
		{
			while (UIDungeonBattle.mInstance.inBattle)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		
		Vector3 pos = bgShaker.positionRange;
		bgShaker.positionRange *= 2;
		bgShaker.Shake();
		yield return new WaitForSeconds(0.5f);
		
		bgShaker.Stop();
		bgShaker.positionRange = pos;
		yield return new WaitForSeconds(1.3f);
		yield return new WaitForEndOfFrame();
		boss.ChangeAnimation("wakeup", false);
		
		Spine.Animation wakeUpAnim = boss.SkeletonData.FindAnimation(boss.startingAnimation);
		if (wakeUpAnim != null)
		{
			//37 帧 第14帧boss落地
			yield return new WaitForSeconds(wakeUpAnim.Duration * 0.3f);
			bgShaker.Shake();
			
			if (bossLoudEffect != null)
			{
				bossLoudEffect.SetActive(false);
				bossLoudEffect.SetActive(true);
			}
			
			yield return new WaitForSeconds(wakeUpAnim.Duration * 0.1f);
			bgShaker.Stop();
			
			yield return new WaitForSeconds(wakeUpAnim.Duration * 0.19f);
			
			//第22帧盾牌A弹出
			popEffect.transform.GetChild(0).gameObject.SetActive(false);
			popEffect.transform.GetChild(0).gameObject.SetActive(true);
			
			yield return new WaitForSeconds(wakeUpAnim.Duration * 0.07f);
			
			//第24盾牌B弹出
			popEffect.transform.GetChild(1).gameObject.SetActive(false);
			popEffect.transform.GetChild(1).gameObject.SetActive(true);
			
			yield return new WaitForSeconds(wakeUpAnim.Duration * 0.05f);
			
			//第26帧盾牌C弹出
			popEffect.transform.GetChild(2).gameObject.SetActive(false);
			popEffect.transform.GetChild(2).gameObject.SetActive(true);
			
			yield return new WaitForSeconds(wakeUpAnim.Duration * 0.28f);
		}
		
		yield return new WaitForEndOfFrame();
		boss.ChangeAnimation("fly");
		
		isBossAwake = false;
		yield return new WaitForSeconds(0.5f);
		
		if (classify == DungeonData.Classify.create)
		{
			isBossAwake = true;
			AudioPlayer.Play("SummonBoss.mp3");
			//开始战斗
			
			UIDungeonMain.mInstance.summonSuccessEffect.SetActive(false);
			UIDungeonMain.mInstance.summonSuccessEffect.SetActive(true);
			AudioPlayer.Instance.ChangeMusicVolume(0); 
			
			yield return new WaitForSeconds(3.5f);
			
			StartCoroutine(UIDungeonBattle.Enter(DungeonData.Classify.create, Utils.Hash("uid", Global.userData.uid)));
			
			AudioPlayer.Instance.ChangeMusicVolume(1); 
		}
		
		Global.locked = false;
	}
	
	/// <summary>
	/// Ignored while battling in a dungeon other than one's own.
	/// </summary>
	void OnDungeonTimeOut(object obj)
	{
		if (UIDungeonBattle.mInstance != null && UIDungeonBattle.mInstance.inBattle && DungeonData.dataBase.joinId != DungeonData.dataBase.id)
		{
			return;
		}
		
		DungeonData.dataBase.id = string.Empty;
		StartCoroutine(UIDungeonFailed.Init());
	}
	
	/// <summary>
	/// Waits for any shot in flight, so its burst is handled before the death animation. Input is
	/// locked for the length of "dead", and the reward UI follows unless the invite guide is
	/// running.
	/// </summary>
	public IEnumerator DeafeatBoss()
	{
		Global.locked = true;
		while (isShooting)
		{
			yield return null;
		}
		yield return new WaitForEndOfFrame();
		
		AudioPlayer.Play("BossDeafeat.mp3");
		
		boss.ChangeAnimation("dead", false);
		
		Spine.Animation animation = boss.SkeletonData.FindAnimation(boss.startingAnimation);
		if (animation == null)
		{
			Global.locked = false;
			yield break;
		}
		yield return new WaitForSeconds(animation.Duration);
		Global.locked = false;
		
		if (!DungeonInviteGuide.IsGuiding) {
			yield return UIDungeonRewardGet.Init();
		}
		
	}
	
	/// <summary>
	/// A WeakOverTime of 0 means no weak period; it is set once when bossStatus becomes 1. The
	/// remaining time is end minus ceil(now), so an end of 30 at Time.time 27.2 gives 2. The else
	/// branches reset the timers and stop the sounds on every frame outside an active period.
	/// </summary>
	void Update()
	{
		if (DungeonData.dataBase.joinRemainHp > 0 && DungeonData.dataBase.bossStatus == 1 && WeakOverTime == 0)
		{
			WeakOverTime = Mathf.FloorToInt(Time.time) + (int) DungeonData.dataBase.remainWeakTime;
		}
		
		if (Time.time < WeakOverTime && DungeonData.dataBase.joinRemainHp > 0 && UIDungeonBattle.mInstance.inBattle)
		{
			WeakRemainTime = WeakOverTime  - Mathf.CeilToInt(Time.time);
			if (WeakRemainTime == 0 && boss.startingAnimation != "fly")
			{
				DungeonData.dataBase.bossStatus = 0;
				boss.ChangeAnimation("fly");
			}
		}
		else
		{
			WeakOverTime = 0;
			WeakRemainTime = 0;
			
			AudioPlayer.Instance.Stop(weakAudioId);
			weakAudioId = 0;
		}
		bossWeakEffect.SetActive(Time.time < WeakOverTime && DungeonData.dataBase.joinRemainHp > 0 &&  boss.startingAnimation == "weak" );
		
		if (Time.time < RageOverTime && DungeonData.dataBase.joinRemainHp > 0 && UIDungeonBattle.mInstance != null && UIDungeonBattle.mInstance.inBattle) {
			
			AudioPlayer.Instance.UnPause(rageAudioId);
			
			RageRemainTime = RageOverTime - Mathf.CeilToInt(Time.time);
			
			RecordTotalRageTime();

			rageContainer.SetActive(UIDungeonBattle.mInstance.show);
			
			// The fill is the share of rage time left, so an end of 22 with a total of 10 at
			// Time.time 17 gives 0.5.
			rageImg.transform.GetChild(0).GetComponent<Image>().fillAmount = (RageOverTime - Time.time) / RageTotalTime;
		}
		else {
			rageContainer.SetActive(false);
			
			RageTotalTime = 0;
			RageOverTime = 0;
			RageRemainTime = 0;
			
			AudioPlayer.Instance.Pause(rageAudioId);
			rageAudioId = 0;
		}
		
		cannon.SetActive(UIDungeonBattle.mInstance != null && UIDungeonBattle.mInstance.inBattle && (DungeonGuide.guide == null || (DungeonGuide.guide != null && DungeonGuide.guide.showCannon)));

		// Called every frame; SleepAudioSwitch starts or stops the loop only when its state
		// changes, because an id of 0 means nothing is playing.
		SleepAudioSwitch(boss.startingAnimation == "sleep");
	}
	
	int rageAudioId;
	void SleepAudioSwitch(bool play)
	{
		if (play)
		{
			if (sleepAudio == null)
			{
				sleepAudio = new AudioParms();
				sleepAudio.loop = true;
				sleepAudio.name = "DungeonBossSleep.mp3";
			}
			if (sleepAudioID == 0)
				sleepAudioID = AudioPlayer.Instance.Play(sleepAudio, null);
		}
		else
		{
			if (sleepAudioID != 0)
				AudioPlayer.Instance.Stop(sleepAudioID);
			sleepAudioID = 0;
		}
	}
	
	/// <summary>
	/// Records the total only once per rage period; Update's else branch resets it to 0.
	/// </summary>
	void RecordTotalRageTime()
	{
		if (RageTotalTime != 0)
			return ;
		
		RageTotalTime = DungeonData.dataBase.remainRageTime;
	}
	
	/// <summary>
	/// Ignored when the boss is already weak or the player has not joined a dungeon.
	/// </summary>
	void DungeonBossWeak(object obj)
	{
		if (boss.startingAnimation == "weak" || DungeonData.dataBase.joinId == string.Empty)
		{
			return;
		}
		
		StartCoroutine(BossBeWeak());
	}
	
	IEnumerator BossBeWeak()
	{
		yield return new WaitForEndOfFrame();
		
		if (weakAudioId == 0) {
			AudioParms audioParams = new AudioParms(); 
			audioParams.loop = true;
			audioParams.name = "BossWeak.mp3";
			weakAudioId = AudioPlayer.Instance.Play(audioParams, null);
		}
		
		boss.ChangeAnimation("weak");
	}
	
	/// <summary>
	/// The Over fields hold end times on the Time.time clock in whole seconds, with 0 meaning no
	/// active period; the Remain fields are recalculated in Update.
	/// </summary>
	int WeakOverTime; //WEAK 持续时间
	int WeakRemainTime; //WEAK 剩余时间
	int RageOverTime; //RAGE 持续时间
	int RageRemainTime; //RAGE 剩余时间
	int RageTotalTime;
	
	/// <summary>
	/// Clearing the static fields makes the next EnterDungeon load a new scene and build a fresh
	/// DungeonData.
	/// </summary>
	void OnDestroy()
	{
		mData = null;

		bgShaker = null;
		boss = null;

		mInstance = null;
	}
	
	int sleepAudioID = 0;
	AudioParms sleepAudio = null;
	
	int weakAudioId = 0;//被击晕的声音id
	
	public void SetBossName(string name) {
		_bossNameTxt.text = name;
	}

	public Transform shuicaoEnterContainer;//水草入场特效
	public GameObject rageImg; //怒气
	public GameObject rageContainer; //怒气容器
	/// <summary>
	/// Set by InitBattleResource; BombText uses its children by index.
	/// </summary>
	public Transform perfectController;//华丽丽的esclite
	public SkeletonGraphic boss;//BOSS
}
