/*
 * Runs a Unity popup for a star-collection activity: a slider tracks stars against three box
 * thresholds, reward boxes and unlock tips appear in sequence, and a countdown shows the time
 * left. The static Show loads the prefab asynchronously on first use and caches the instance, then
 * ShowInteral opens the popup, registers a back handler, fills data from SevenDaysStarData and
 * runs a staged entrance animation. While the object exists, events refresh a single box or the
 * star count and slider. Hiding notifies listeners, waits for the popup to close, then ResetData
 * shrinks everything to zero scale so the next opening animates from scratch.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


    public class SevenDaysStarPanel : MonoBehaviour
    {
        /// <summary>
        /// Cached panel, set once the prefab is loaded; later Show calls reuse it, and
        /// SetSliderAndFish exits while it is null.
        /// </summary>
        private static SevenDaysStarPanel _mInstance;

        /// <summary>
        /// Kept so OnDestroy can unload the loaded prefab asset.
        /// </summary>
        private static GameAssetRequest _requestMain;

        public Transform Topskeleton;
        public SkeletonGraphic skeleton;
        public StarUpBox[] BoxList;
        public GameObject[] tipObjs;
        public GameObject CloseObj;
        public Slider slider;
        public Text remainDay;
        public Text StarNum;
        public StarUpRewardShowPanel rewardShowPanel;
        private Popup _popup;
        /// <summary>
        /// Target slider fraction from 0 to 1, computed by UpdateSliderValue and tweened to by
        /// SetSliderAndFish.
        /// </summary>
        private float _slidervalue;

        private int _remainTimeCD;
        // Use this for initialization
        void Awake()
        {
            _popup = gameObject.GetComponent<Popup>();
            ResetData();
                
            // Registered in Awake and removed in OnDestroy, so these handlers run whether or not
            // the popup is visible.
            EventCenter.AddListener("StarUpGetBoxReward",OnUpdateBox);
            EventCenter.AddListener("StarChanged",OnStarChange);
        }

        private void OnEnable()
        {
            //首次进入，检测倒计时需要启一个新协程
            _remainTimeCD = SevenDaysStarData.Instance.MDataCDtime.RemainTime;
            // TimeCD restarts itself once per second, so it is started only when time actually
            // remains.
            if (_remainTimeCD > 0) StartCoroutine(TimeCD());
        }

        private void OnStarChange(object obj)
        {
            // The denominator is the third box's threshold, so starBoxData needs at least three
            // entries.
            StarNum.text =
                string.Format("{0}/{1}", Global.userData.stars, SevenDaysStarData.Instance.starBoxData[2].star);
            UpdateSliderValue(SevenDaysStarData.Instance.starBoxData);
            CoroutineProxy.Start(SetSliderAndFish());
        }

        IEnumerator SetSliderAndFish()
        {
            if (_mInstance == null)
                yield break;
            yield return new WaitForEndOfFrame();
            // Animates from the current slider value to the target over one second.
            DOTween.To(() => slider.value, x => slider.value = x, _slidervalue, 1);
        }

        private void ResetData()
        {
            // Everything is scaled to zero so the DOScale tweens in ShowAllInfo can pop it back in
            // on the next opening.
            CloseObj.transform.localScale = Vector3.zero;
            for (int i = 0; i < tipObjs.Length; i++)
            {
                tipObjs[i].transform.localScale = Vector3.zero;
            }

            for (int i = 0; i < BoxList.Length; i++)
            {
                BoxList[i].ResetData();
            }

            Topskeleton.transform.localScale = Vector3.zero;
            skeleton.ChangeAnimation("animation", false, 1f);
            skeleton.enabled = false;
            _slidervalue = 0;
            slider.value = 0;
        }

        /// <summary>
        /// 更新领取状态
        /// </summary>
        /// <param name="obj"></param>
        private void OnUpdateBox(object obj)
        {
            // The event payload is a 1-based box number, so box 1 maps to BoxList[0], matching the
            // numbering used in InitData.
            int index =(int)obj;
            BoxList[index-1].SetData(SevenDaysStarData.Instance.starBoxData[index-1],index); //展示数据
            BoxList[index-1].UpdateState();
        }

        
        public static void Show()
        {
            CoroutineProxy.Start(ShowCoroutine());
        }

        public static IEnumerator ShowCoroutine()
        {
            if (_mInstance == null)
            {
                // Global.locked stays set for the whole asynchronous load and is cleared once the
                // instance is cached.
                Global.locked = true;
                _requestMain = GameAssets.LoadAsync<GameObject>("SevenDaysStar/SevenDaysStarPanel");
                yield return _requestMain;

                var go = Instantiate(_requestMain.asset as GameObject);
                go.name = "SevenDaysStarPanel";
                _mInstance = go.GetComponent<SevenDaysStarPanel>();
                Global.locked = false;
            }
            // Runs on every Show call, whether the panel was just loaded or already cached.
            _mInstance.ShowInteral();
        }

        private void ShowInteral()
        {
            CoroutineProxy.Start(_popup.Show());
            // The back entry's close action is OnBtnBackHide, so a window-level back closes this
            // panel through the normal hide path.
            BackInfo cancle = new BackInfo(name);
            cancle.close = OnBtnBackHide;
            EventCenter.Invoke("WindowChange", cancle);
            InitData();
            CoroutineProxy.Start(ShowAllInfo());
            GuideAudioPlayer.Instance.PlayActAudio("starUp.mp3", 0.0f);
        }

         private void ShowTopSkeleton()
        {
            StartCoroutine(ShowSkeleton(skeleton));
        }

         /// <summary>
         /// 骨骼动画
         /// </summary>
         /// <param name="skeleton"></param>
         /// <returns></returns>
         private IEnumerator ShowSkeleton(SkeletonGraphic skeleton)
        {
            skeleton.enabled = true;
            skeleton.ChangeAnimation("animation", false, 1f);
            // Waits one frame after restarting the intro animation before calling SetTime.
            yield return new WaitForEndOfFrame();
            skeleton.SetTime();
            skeleton.enabled = true;

            //打开区域
            Topskeleton.transform.localScale = Vector3.one;
            yield return skeleton.WaitForCompletion();
            // Once the non-looping intro completes, the looping animation takes over.
            skeleton.ChangeAnimation("animation_loop", true, 1f);
        }

        /// <summary>
        /// 开启单个奖励面板
        /// </summary>
        /// <param name="box">Box.</param>
        public void ShowRewardPanel(StarUpBox box)
        {
            rewardShowPanel.ShowRewardPanel(box);
        }

        private void InitData()
        {
            var modelList = SevenDaysStarData.Instance.starBoxData;
           
            // The first tip is never greyed; the second depends on "mineShell" and any later one
            // on "fisher". tipObjs is indexed by the data count, so it needs at least as many
            // entries.
            bool flag = false;
            for (int i = 0; i < modelList.Count; i++)
            {
                if (i == 0)
                {
                    flag = true;
                    
                }
                else if (i == 1)
                {
                    flag = MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("mineShell");
                }
                else
                {
                    flag = MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("fisher");

                }

                var image = tipObjs[i].transform.GetChild(0).gameObject.GetComponent<Image>();
                Utils.SetImageGreyStatus(image, flag);
                Utils.SetImageGreyStatus(image, flag);
            }

            for (int i = 0; i < modelList.Count; i++)
            {
                BoxList[i].Mparent = this;
                BoxList[i].SetData(modelList[i],i+1); //展示数据
            }

            UpdateSliderValue(modelList);
            remainDay.text = string.Format(Language.GetText("UI.SevenDaysStar.remainDay"),
                SevenDaysStarData.Instance.RemainDay);
            StarNum.text = string.Format("{0}/{1}", Global.userData.stars, SevenDaysStarData.Instance.starBoxData[2].star);
        }

        /// <summary>
        /// Each reached threshold adds a third; the first unreached one adds its partial segment
        /// and stops. With thresholds 10, 20, 30 and 15 stars: 1/3 plus (15-10)/((20-10)*3) = 1/6,
        /// giving 0.5. Reaching all three gives 1.
        /// </summary>
        private void UpdateSliderValue(List<StarBoxData> boxData)
        {
            _slidervalue = 0;
            for (int i = 0; i < boxData.Count; i++)
            {
                if (Global.userData.stars >= boxData[i].star)
                {
                    _slidervalue += 1f / 3;
                }
                else
                {
                    if(i == 0)
                    {
                        // Multiplying by 1f forces float division on the integer star counts.
                        _slidervalue += Global.userData.stars * 1f / (boxData[i].star * 3);
                    }else
                    {
                        _slidervalue += ((Global.userData.stars - boxData[i-1].star) * 1f / ((boxData[i].star - boxData[i-1].star)*3));
                    }
                    
                    break;
                }
            }
        }

        //倒计时协程
        private IEnumerator TimeCD()
        {
            // Re-reads the remaining time each second; while positive, the day text is followed by
            // an H:M:S countdown, otherwise only the day text remains and the loop ends.
            yield return new WaitForSeconds(1);
            _remainTimeCD = SevenDaysStarData.Instance.MDataCDtime.RemainTime;
            if (_remainTimeCD > 0)
            {
                remainDay.text = string.Format("{0} {1}",string.Format(Language.GetText("UI.SevenDaysStar.remainDay"), SevenDaysStarData.Instance.RemainDay),Utils.SecondToHMS(_remainTimeCD));
                StartCoroutine(TimeCD());
            }
            else
            {
                remainDay.text = string.Format(Language.GetText("UI.SevenDaysStar.remainDay"),
                    SevenDaysStarData.Instance.RemainDay);
            }
        }

        public void OnClickToBuilding()
        {
            OnBtnBackHide();
            CoroutineProxy.Start(Go2Build());
        }

        IEnumerator Go2Build()
        {
            // From play mode the camera is first sent to the island; if it is already heading
            // there, this polls each frame until it arrives. The upgrade UI opens only if the
            // camera ends up on the island.
            if (Global.camera.status == CameraStatus.Play || Global.camera.status == CameraStatus.ToPlay)
            {
                yield return Global.camera.Play(CameraStatus.Island);
            }
            else if (Global.camera.status == CameraStatus.ToIsland)
            {
                while (Global.camera.status != CameraStatus.Island)
                    yield return 0;
            }
            if (Global.camera.status == CameraStatus.Island)
            {
                UIIslandUpgrade.Show();
            }
        }

        public void OnClickToMap()
        {
            // Returns early while "fisher" is locked; the true argument is passed to the unlock
            // check, and the panel stays open.
            if(!MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("fisher", true)) return;;
            OnBtnBackHide();
            CoroutineProxy.Start(ToMap());
        }

        IEnumerator ToMap()
        {
            // Enters the map 0.6 seconds after the panel starts hiding.
            yield return new WaitForSeconds(0.6f);
            CSharpSingleton<MapModule>.Instance.EnterMap();
        }

        public void OnClickToGold()
        {
            if(!MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("mineShell", true)) return;
            OnBtnBackHide();
            PearlController.Instance.ToGoldByDefault();
        }

        /// <summary>
        /// Entrance timing: 0.1s, then the top skeleton, 0.3s, boxes 0.07s apart, the slider tween,
        /// 0.2s, then the close button and tips popping in 0.05s apart.
        /// </summary>
        IEnumerator ShowAllInfo()
        {
            yield return new WaitForSeconds(0.1f);

            ShowTopSkeleton();

            yield return new WaitForSeconds(0.3f);

            for (int i = 0; i < BoxList.Length; i++)
            {
                BoxList[i].ShowBox();
                yield return new WaitForSeconds(0.07f);
            }

            StartCoroutine(SetSliderAndFish());
          
            

            yield return new WaitForSeconds(0.2f);
            CloseObj.transform.DOScale(1f,0.2f).SetEase(Ease.OutBack);

            for (int i = 0; i < tipObjs.Length; i++)
            {
                tipObjs[i].transform.DOScale(1f,0.2f).SetEase(Ease.OutBack);
                yield return new WaitForSeconds(0.05f);
            }

            yield return null;
        }

        public void OnBtnBackHide()
        {
            CoroutineProxy.Start(HideInternal());
            GuideAudioPlayer.Instance.StopActAudio();

        }

        public IEnumerator HideInternal()
        {
            // Acts only while the popup is visible, so repeated hide calls do not resend the close
            // events.
            if (_popup != null && _popup.visible)
            {
                // Tells the activity list whether "starUp" still has a reward to claim.
                EventCenter.Invoke("ActivitiesUpdate",Utils.Hash(new object[] {
                    "id","starUp",
                    "notice",SevenDaysStarData.Instance.CanGetReard
                }));
                BackInfo back = new BackInfo(name);
                
                EventCenter.Invoke("CloseWindow",back);
                
                yield return _popup.Hide();
                
                // Reset happens after the hide animation, so the shrink is not seen while closing.
                ResetData();
            }
        }
        
        private void OnDestroy()
        {
            // Releases the prefab asset loaded by ShowCoroutine and unsubscribes the handlers
            // added in Awake.
            _requestMain.Unload();
            EventCenter.RemoveListener("StarUpGetBoxReward",OnUpdateBox);
            EventCenter.RemoveListener("StarChanged",OnStarChange);
        }
        
    }
