/*
 * Runs the scene side of an attack: a singleton that builds the cannon, shell and loading
 * indicator in Initialize, moves the camera to the target island, loads and shows that island,
 * aims and fires the shell, plays shield and turtle defenses, and returns to the wheel view.
 * MoveCameraToIsland, the aiming routines and LaunchShell use Cannon, _currentShell and
 * _modelAnchorTrans, which Initialize creates, so Initialize must finish first. Island show and
 * hide run as tracked coroutines, and PlayShowIsland waits for any running hide before it loads.
 * For 2.5 seconds after the camera starts moving, _decompressIslandBlock holds back decompression
 * and island creation. ClearDataAndStatus ends each attack and resets IsInitialized so the next
 * Initialize builds everything again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class AttackActionMgr : MonoSingleton<AttackActionMgr>
{
    public bool IsInitialized { get; private set; }

    public Island Island { get; private set; }

    public AttackCannon Cannon { get; private set; }

    /// <summary>
    /// Anchor under the camera that parents the cannon and shells. It is hidden until
    /// MoveCameraToIsland, and LaunchShell detaches it from the camera while the camera follows the
    /// shell.
    /// </summary>
    private Transform _modelAnchorTrans;

    private IslandLoading _islandLoading;

    private Shell _normalShell;

    /// <summary>
    /// The shell that gets fired. It starts as _normalShell, ReplaceShellWithPet can swap in a pet
    /// shell, and ResetShell(true) restores the normal one.
    /// </summary>
    private Shell _currentShell;

    /// <summary>
    /// Captured from the fresh shell instance in Initialize; ResetShell reapplies this position and
    /// the rotation below to whichever shell is current.
    /// </summary>
    private Vector3 _shellInitialPosition;

    private Vector3 _shellInitialEulerAngles;

    /// <summary>
    /// Becomes Vector3.one times the pet scale in ReplaceShellWithPet, and Vector3.one when
    /// ResetShell(true) returns to the normal shell.
    /// </summary>
    private Vector3 _shellScale;

    /// <summary>
    /// Handle from AudioPlayer.Play for the whistle, kept so the sound can be stopped on impact or
    /// when the shell is defended.
    /// </summary>
    private int _shellFlyAudioId;

    private GameAssetRequest _assetRequest;

    /// <summary>
    /// Bundle load for the island being shown. PlayShowIsland reuses it when the next island uses
    /// the same bundle name and unloads it otherwise.
    /// </summary>
    private AssetBundleOperation _assetBundleOperation;

    /// <summary>
    /// Set for 2.5 seconds by SetDecompressIslandBlock. While true, PlayShowIsland holds off
    /// decompression when DecompressBeforeReady is on, and it does not build the island.
    /// </summary>
    private bool _decompressIslandBlock;

    private Coroutine _showIslandCoroutine;

    private Coroutine _hideIslandCoroutine;

    protected override void OnAwake()
    {
        base.OnAwake();
        // The Island component must sit on this same GameObject; it is also published through
        // Global.attackIsland.
        Island = GetComponent<Island>();
        Global.attackIsland = Island;
        StartCoroutine(Island.Hide(false));
        EventCenter.AddListener("AttackStatus", OnAttackStatusChange);
    }

    public override void ClearDataAndStatus()
    {
        base.ClearDataAndStatus();

        IsInitialized = false;
        _decompressIslandBlock = false;

        // Unity's null check also treats destroyed objects as null, so each guard below also skips
        // objects that were already destroyed.
        if (null != Island)
        {
            Island.data = null;
            // Unity does not start a coroutine on an inactive GameObject, so the instant hide runs
            // only when this object is active.
            if (gameObject.activeSelf)
            {
                StartCoroutine(Island.Hide(false));
            }
        }
        // Clearing the hide handle matters: HideIsland refuses to start while _hideIslandCoroutine
        // is non-null.
        if (null != _hideIslandCoroutine)
        {
            StopCoroutine(_hideIslandCoroutine);
            _hideIslandCoroutine = null;
        }
        if (null != _showIslandCoroutine)
        {
            StopCoroutine(_showIslandCoroutine);
            _showIslandCoroutine = null;
        }
        // The anchor is only deactivated, not destroyed, so Initialize reuses it and parents the
        // next cannon and shell to it.
        if (null != _modelAnchorTrans)
        {
            _modelAnchorTrans.gameObject.SetActive(false);
        }
        if (null != _islandLoading)
        {
            Destroy(_islandLoading.gameObject);
        }
        if (null != _assetBundleOperation)
        {
            AssetBundleManager.Unload(_assetBundleOperation.assetBundleName, true);
            _assetBundleOperation = null;
        }
        // Cannon and shells are destroyed here and rebuilt by the next Initialize, because
        // IsInitialized is now false.
        if (null != Cannon)
        {
            Destroy(Cannon.gameObject);
        }
        if (null != _normalShell)
        {
            Destroy(_normalShell.gameObject);
        }
        if (null != _currentShell)
        {
            Destroy(_currentShell.gameObject);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (null != _assetRequest)
        {
            _assetRequest.Unload();
        }
        EventCenter.RemoveListener("AttackStatus", OnAttackStatusChange);
    }

    private void OnAttackStatusChange(object args)
    {
        // Any nonzero int turns the island's hide effect on and zero turns it off; the argument
        // must be a boxed int for the cast.
        Island.hideEffectActive = 0 != (int)args;
    }


    /// <summary>
    /// Runs its body only once per initialization. It loads the AttackAssets prefab, instantiates
    /// it only to read its cannon, shell and loading prefabs, instantiates those, then destroys the
    /// holder instance.
    /// </summary>
    public IEnumerator Initialize()
    {
        if (!IsInitialized)
        {
            if (null == _modelAnchorTrans)
            {
                var modelAnchorGO = new GameObject("Attack");
                _modelAnchorTrans = modelAnchorGO.transform;
                _modelAnchorTrans.SetParent(Global.camera.transform, false);
                _modelAnchorTrans.gameObject.SetActive(false);
            }

            _assetRequest = GameAssets.LoadAsync<GameObject>("Common/Attack/AttackAssets");
            yield return _assetRequest;
            GameObject temp = GameObject.Instantiate(_assetRequest.asset as GameObject);
            var attackAssets = temp.GetComponent<AttackAssets>();

            temp = GameObject.Instantiate(attackAssets.attackCannon);
            Cannon = temp.GetComponent<AttackCannon>();
            Cannon.transform.SetParent(_modelAnchorTrans, false);
            Cannon.gameObject.SetActive(false);

            temp = GameObject.Instantiate(attackAssets.attackShell);
            temp.SetActive(false);
            _normalShell = temp.GetComponent<Shell>();
            // Read before reparenting. SetParent with false keeps these local values, so the
            // shell's prefab pose becomes its pose relative to the anchor.
            _shellInitialEulerAngles = temp.transform.localEulerAngles;
            _shellInitialPosition = temp.transform.localPosition;
            _shellScale = temp.transform.localScale;
            _normalShell.transform.SetParent(_modelAnchorTrans, false);
            _currentShell = _normalShell;

            temp = GameObject.Instantiate(attackAssets.islandLoading);
            temp.SetActive(false);
            // Unlike the cannon and shell, the loading indicator is not parented to the anchor.
            _islandLoading = temp.GetComponent<IslandLoading>();

            Destroy(attackAssets.gameObject);

            IsInitialized = true;
        }
    }

    public IEnumerator MoveCameraToIsland()
    {
        // Started without waiting, so the 2.5-second decompression block runs alongside the camera
        // move.
        StartCoroutine(SetDecompressIslandBlock());
        _modelAnchorTrans.gameObject.SetActive(true);
        UIMainContext.Instance.SetActive(false, UIMainActiveChannel.Attack);
        UIMainContext.Instance.SetBuyActive(false);
        // The wheel button animation is switched off for the 0.3-second camera move to the attack
        // view and switched back on afterwards.
        EventCenter.Invoke("WheelButtonAnimation", false);
        Cannon.gameObject.SetActive(true);
        Cannon.Prepare();
        yield return Global.camera.Play(CameraStatus.Attack, 0.3f);
        EventCenter.Invoke("WheelButtonAnimation", true);
    }

    public IEnumerator BackToWheel(GameObject emojiItemGO)
    {
        yield return new WaitForSeconds(0.3f);
        // Reattaches the anchor that LaunchShell detached. The default SetParent keeps the
        // anchor's world position.
        _modelAnchorTrans.SetParent(Global.camera.transform);
        yield return new WaitForSeconds(0.3f);
        UIMainContext.Instance.SetActive(true, UIMainActiveChannel.Attack);
        Cannon.Back();
        yield return EmojiHelper.DestroyItem(emojiItemGO);
        AttackTargetUser.Hide();
        AudioPlayer.Play("AttackReturn.mp3");
        yield return Global.camera.Play(CameraStatus.Play,0.0f);
        UIMainContext.Instance.SetBuyActive(true);
        // Teardown comes last, after the camera is back in play view and the buy UI is restored.
        ClearDataAndStatus();
    }

    private IEnumerator SetDecompressIslandBlock()
    {
        _decompressIslandBlock = true;
        yield return new WaitForSeconds(2.5f);
        _decompressIslandBlock = false;
    }

    #region 岛

    /// <summary>
    /// With no argument it shows the controller's current island data again. If that is also null,
    /// nothing happens. A running show is stopped and restarted with the new data.
    /// </summary>
    public void ShowIsland(IslandData islandData = null)
    {
        if (null == islandData)
        {
            islandData = AttackController.Instance.currentIslandData;
        }
        if (null == islandData)
        {
            return;
        }
        AttackController.Instance.currentIslandData = islandData;
        if (null != _showIslandCoroutine)
        {
            StopCoroutine(_showIslandCoroutine);
        }
        _showIslandCoroutine = StartCoroutine(PlayShowIsland(AttackController.Instance.currentIslandData));
    }

    private IEnumerator PlayShowIsland(IslandData islandData)
    {
        if (islandData == null)
        {
            // Reports the error and clears AttackMgr.changingIsland so the island change does not
            // stay pending.
            AttackController.Instance.FatalError("currentIslandData is null.");
            MonoSingleton<AttackMgr>.Instance.changingIsland = false;
            yield break;
        }

        int islandId = islandData.islandId;
        string islandAssetBundleName = AssetBundleManager.GetIslandAsset(islandId).islandAssetBundle;

        if (null != _hideIslandCoroutine)
        {
            // Yielding a Coroutine waits until it ends, so a pending hide, which destroys the
            // current island, finishes before the next island loads.
            yield return _hideIslandCoroutine;
        }

        if (!global::Island.IsIslandLoaded(islandId))
        {
            // An existing load is kept only when it is for this island's bundle; a load for
            // another bundle is unloaded before a new one starts.
            if (null != _assetBundleOperation && _assetBundleOperation.assetBundleName != islandAssetBundleName)
            {
                AssetBundleManager.Unload(_assetBundleOperation.assetBundleName, true);
                _assetBundleOperation = null;
            }
            if (null == _assetBundleOperation)
            {
                //如果enable预下载资源，那么解压操作从Loading界面静止的瞬间开始
                //如果disable预下载资源，那么强制解压操作从AttackStatus_Ready开始。
                while (global::Island.IsNeedDecompress(islandId) &&
                    (global::Island.DecompressBeforeReady && _decompressIslandBlock || !global::Island.DecompressBeforeReady && AttackController.Instance.Status != AttackStatus.Ready))
                {
                    // Waits while the island still needs decompressing and its gate is closed: the
                    // 2.5-second block when DecompressBeforeReady is on, or the controller not yet
                    // Ready when it is off.
                    yield return null;
                }
                _assetBundleOperation = AssetBundleManager.Load(islandAssetBundleName);
            }
        }
        // Read once, before the wait, so the choice to show progress does not change while
        // loading.
        var shouldShowLoading = global::Island.ShouldShowLoading(islandId);
        //等待岛加载完成
        while (!global::Island.IsIslandLoaded(islandId))
        {
            // Progress display and retries happen only once the controller is Ready; before that
            // the loop just waits each frame.
            if (AttackController.Instance.Status == AttackStatus.Ready)
            {
                if (shouldShowLoading)
                {
                    if (!_islandLoading.gameObject.activeSelf)
                    {
                        _islandLoading.gameObject.SetActive(true);
                    }
                    _islandLoading.progress = _assetBundleOperation.progress;
                }
                // When the load has finished with an error, it waits 3 seconds, unloads that
                // bundle and starts a fresh load. The outer loop keeps retrying until the island
                // reports loaded.
                if (_assetBundleOperation.isDone && !string.IsNullOrEmpty(_assetBundleOperation.error))
                {
                    yield return new WaitForSeconds(3);
                    AssetBundleManager.Unload(islandAssetBundleName, false);
                    _assetBundleOperation = AssetBundleManager.Load(islandAssetBundleName);
                }
            }
            yield return null;
        }
        _islandLoading.gameObject.SetActive(false);
        //等待强制解压完成
        while (_decompressIslandBlock)
        {
            // Even a loaded island is not built until the decompression block has cleared.
            yield return null;
        }
        AttackTargetPanel.ShowPlayerInfo();
        // Data must be assigned before CreatIsland, which builds from Island.data.
        Island.data = islandData;
        yield return Island.CreatIsland();
        AudioPlayer.Play("IslandShow.mp3");
        yield return Island.Show(true);

        // Target selection and the pet projectile selector appear only once the controller is
        // Ready. changingIsland is cleared after that.
        while (AttackController.Instance.Status != AttackStatus.Ready)
        {
            yield return null;
        }
        StartCoroutine(AttackSelect.Show(Island.data));

        // 加载宠物投射物
        CoroutineProxy.Start(UISkillSelector.Show(Pet.attackShows.ToArray()));

        MonoSingleton<AttackMgr>.Instance.changingIsland = false;
    }

    public void HideIsland()
    {
        // A second call during a running hide is ignored. PlayHideIsland clears the handle itself
        // once the island is destroyed.
        if (null != _hideIslandCoroutine)
        {
            return;
        }
        _hideIslandCoroutine = StartCoroutine(PlayHideIsland());
    }

    private IEnumerator PlayHideIsland()
    {
        AttackTargetPanel.HidePlayerInfo();
        _islandLoading.gameObject.SetActive(false);
        AttackSelect.Hide();
        UISkillSelector.Hide();
        AudioPlayer.Play("IslandHide.mp3");
        yield return Island.Hide(true);
        Island.DestroyIsland();
        _hideIslandCoroutine = null;
    }

    #endregion

    #region 炮台动作和射击动作

    /// <summary>
    /// With the electric eel in use, the cannon does not aim and the callback fires at once.
    /// Otherwise it aims at a fixed point for the pet, or at the goal building's bomb position.
    /// Both are local to this manager and converted to world space. The wrapper lets onComplete be
    /// null.
    /// </summary>
    public IEnumerator TakeCannonAimAtTarget(bool aimAtPet = false, System.Action onComplete = null)
    {
        var onCompleteCallback = new Action(() =>
        {
            if (null != onComplete)
            {
                onComplete();
            }
        });
        if (UISkillSelector.isUsingElectricEel)
        {
            onCompleteCallback();
        }
        else
        {
            var worldPos = Vector3.zero;
            if (aimAtPet)
            {
                worldPos = new Vector3(0, 5.5f, -0.88f);
                worldPos = transform.TransformPoint(worldPos);
            }
            else
            {
                worldPos = Island.GetBombConfig(AttackController.Instance.currentIslandData.islandId, AttackController.Instance.GoalBuildingIndex);
                worldPos = transform.TransformPoint(worldPos);
            }
            yield return Cannon.TakeAim(transform, worldPos);
            onCompleteCallback.Invoke();
        }
    }

    public IEnumerator LaunchShell()
    {
        // ResetShell puts the current shell back at its local start pose under the anchor, hidden,
        // before the cannon's shootDelay elapses.
        Cannon.Shoot();
        ResetShell();

        yield return new WaitForSeconds(Cannon.shootDelay);

        _currentShell.gameObject.SetActive(true);
        _currentShell.transform.position = Cannon.GetShellLaunchPosition();
        Cannon.attackEffect.SetActive(true);

        Vector3 goalWorldPosition;
        Vector3 force;
        Vector3 velocity;
        float flyTime;
        float vertical;
        // Of these outputs, vertical is also passed to PlayShellHitBuilding as its fly time. The
        // shield delay blends the two: with flyTime 1 and vertical 2 it is 1 + (2 - 1) × 0.6 = 1.6
        // seconds.
        CalculateTrajactory(out goalWorldPosition, out force, out velocity, out flyTime, out vertical);
        LaunchShell(force, velocity);
        _shellFlyAudioId = AudioPlayer.Play("AttackCannonWhistle.mp3");

        // The anchor is detached so the shell keeps flying in world space while the camera, its
        // former parent, starts following it 0.2 seconds later.
        _modelAnchorTrans.SetParent(null);
        StartCoroutine(CameraFollowShell(0.2f));

        var attackResultData = AttackController.Instance.attackResultData;
        // The shell's collider is enabled only when the defense succeeds.
        _currentShell.colliderEnabled = attackResultData.IsDefendSuccess;

        // A turtle defense ends the routine here: no shield, no building hit and no hit sound are
        // started.
        if (attackResultData.IsTurtleDefend)
        {
            yield break;
        }
        else if (attackResultData.IsDefend || attackResultData.IsMiniShieldDefend)
        {
            var shieldCoroutine = StartCoroutine(ShowShield(goalWorldPosition, flyTime + (vertical - flyTime) * 0.6f));
            // The routine waits for the shield only on a successful defense; otherwise the shield
            // and the building hit run side by side.
            if (attackResultData.IsDefendSuccess)
            {
                yield return shieldCoroutine;
            }
        }

        if (!attackResultData.IsDefendSuccess)
        {
            StartCoroutine(PlayShellHitBuilding(vertical));
        }
        else if (Global.islandData.islandId < 3)
        {
            yield return new WaitForSeconds(0.5f);
            AudioPlayer.Play("NewGuide_27.mp3");
        }
    }

    public void ResetShell(bool resetToNormal = false)
    {
        // Returning to the normal shell also sets the scale to Vector3.one, replacing the prefab
        // scale captured in Initialize.
        if (resetToNormal)
        {
            _currentShell = _normalShell;
            _shellScale = Vector3.one;
        }
        _currentShell.Reset();
        _currentShell.transform.localPosition = _shellInitialPosition;
        _currentShell.transform.localScale = _shellScale;
        _currentShell.transform.localEulerAngles = _shellInitialEulerAngles;
        // Reparenting with false after setting the local values keeps them relative to the anchor.
        _currentShell.transform.SetParent(_modelAnchorTrans, false);
        _currentShell.gameObject.SetActive(false);
    }

    /// <summary>
    /// Applies launch parameters to the shell. The default SetParent keeps the world launch
    /// position set just before. Vector3.left * 8 gives a spin of (-8, 0, 0).
    /// </summary>
    private void LaunchShell(Vector3 shellForce, Vector3 velocity)
    {
        _currentShell.transform.SetParent(_modelAnchorTrans);
        _currentShell.gameObject.SetActive(true);
        _currentShell.transform.localScale = _shellScale;
        _currentShell.force = shellForce;
        _currentShell.eulerAnglesVelocity = Vector3.left * 8;
        _currentShell.lookAtFactor = new Vector3(0.08f, 0.08f, 1f);
        _currentShell.velocity = velocity;
    }

    private IEnumerator CameraFollowShell(float delay)
    {
        yield return new WaitForSeconds(delay);
        Global.camera.Follow(_currentShell.follower);
    }

    /// <summary>
    /// A mini shield is sized on the building's own local position, a normal shield on
    /// goalLocalPosition. The shield stays hidden for the delay, then appears.
    /// </summary>
    private IEnumerator ShowShield(Vector3 goalLocalPosition, float delay = 0)
    {
        int goalBuilding = AttackController.Instance.GoalBuildingIndex;
        if (AttackController.Instance.attackResultData.IsMiniShieldDefend)
        {
            Island.shield.TransformMiniShieldScale(Island.GetBuilding(goalBuilding), Island.GetBuilding(goalBuilding).transform.localPosition);
        }
        else
        {
            Island.shield.TransformScale(Island.GetBuilding(goalBuilding), goalLocalPosition);
        }
        Island.shield.gameObject.SetActive(false);
        yield return new WaitForSeconds(delay);
        Island.shield.gameObject.SetActive(true);
    }

    /// <summary>
    /// The explosion asset starts loading at once so the load overlaps the flight. With flyTime
    /// 1.2, following stops at 1.05 seconds and the shell is halted at 1.2. The explosion is
    /// destroyed and its request unloaded only after the effect deactivates itself.
    /// </summary>
    private IEnumerator PlayShellHitBuilding(float flyTime)
    {
        var explosionRequest = RequestBomb();
        float delayDestroyShell = 0.15f;
        yield return new WaitForSeconds(flyTime - delayDestroyShell);
        Global.camera.StopFollow();
        yield return new WaitForSeconds(delayDestroyShell);
        _currentShell.force = Vector3.zero;
        _currentShell.velocity = Vector3.zero;

        //低延时处理
        yield return explosionRequest;
        var explosion = InstantiateAndSetBomb(explosionRequest);

        StartCoroutine(PlayShellHitAudio());
        _currentShell.gameObject.SetActive(false);
        StartCoroutine(Island.CreatBuilding(AttackController.Instance.GoalBuildingIndex, true));
        StartCoroutine(Global.camera.Shake(0.4f));

        AudioPlayer.Instance.Stop(_shellFlyAudioId);
        AttackController.Instance.OnShellFlyComplete();

        while (explosion.activeSelf)
        {
            yield return null;
        }
        Destroy(explosion);
        explosionRequest.Unload();
    }

    /// <summary>
    /// Shark takes precedence over electric eel; with neither in use, the plain building bomb is
    /// loaded.
    /// </summary>
    private GameAssetRequest RequestBomb()
    {
        if (UISkillSelector.isUsingShark)
        {
            return GameAssets.LoadAsync<GameObject>("Effects/Effect_Bomb/BuildingSharkBomb");
        }
        if (UISkillSelector.isUsingElectricEel)
        {
            return GameAssets.LoadAsync<GameObject>("Effects/Effect_Bomb/BuildingElectricBomb");
        }
        return GameAssets.LoadAsync<GameObject>("Effects/Effect_Bomb/BuildingBomb");
    }

    private GameObject InstantiateAndSetBomb(GameAssetRequest request)
    {
        var explosion = Instantiate(request.asset as GameObject);
        explosion.SetActive(true);
        explosion.transform.SetParent(Island.transform);
        // Placed in island local space: at the turtle's attack position for a turtle defense,
        // otherwise at the goal building's bomb position.
        explosion.transform.localPosition = !AttackController.Instance.attackResultData.IsTurtleDefend ? Island.GetBombConfig(AttackController.Instance.currentIslandData.islandId, AttackController.Instance.GoalBuildingIndex) : Turtle.attckPosition;
        return explosion;
    }

    private IEnumerator PlayShellHitAudio()
    {
        yield return new WaitForSeconds(0.4f);
        // Only islands with id below 3 get these cues. Building status 1 or 2 plays the destroyed
        // sound, 0 plays the guide voice after a further 0.5 seconds, and any other value plays
        // nothing.
        if (Global.islandData.islandId < 3)
        {
            var build = AttackController.Instance.currentIslandData.GetBuildingStatus(AttackController.Instance.GoalBuildingIndex);
            if (build == 2 || build == 1)
            {
                AudioPlayer.Play("BuildDestoryed.mp3");
            }
            else if (build == 0)
            {
                //伤害没达到
                yield return new WaitForSeconds(0.5f);
                AudioPlayer.Play("NewGuide_27.mp3");
            }
        }
    }

    #endregion

    #region 微型炮台防御

    public void OnShellDefended()
    {
        // Acts only while the controller is in Flying state; calls at any other time are ignored.
        if (AttackController.Instance.Status != AttackStatus.Flying)
        {
            return;
        }

        if (AttackController.Instance.attackResultData.IsTurtleDefend)
        {
            var shield = GameObject.Instantiate(Pet.GetEffect(3));
            GameObject.Destroy(shield, 2f);
        }
        else
        {
            //计算碎片扬起方向
            Island.shield.breakPosition = Island.transform.InverseTransformPoint(_currentShell.transform.position);
            // The shield's collision animation and burst play at the break point stored above, in
            // island local space.
            var animator = Island.shield.GetComponentInChildren<Animator>();
            animator.SetBool("collision", true);
            Island.shield.PlayBomb();
            AudioPlayer.Play("AttackShieldCrack.mp3");
        }

        AudioPlayer.Instance.Stop(_shellFlyAudioId);

        // The bounce direction points from the island's center to the shell. Its elevation is
        // capped at 70 degrees by limiting y to horizontal distance × tan 70°, about 2.747. With
        // vector (1, 10, 0), the cap is 2.747, so y becomes 2.747; with (3, 10, 4), the cap is
        // 13.74 and y stays 10.
        Vector3 vector = _currentShell.transform.position - Island.transform.position;
        float angles = 70f;
        float tan = Mathf.Tan(Mathf.Deg2Rad * angles);
        float dis = Mathf.Sqrt(Mathf.Pow(vector.x, 2) + Mathf.Pow(vector.z, 2));
        if (vector.y > dis * tan)
        {
            vector.y = dis * tan;
        }

        // New velocity is that direction at 0.6 of the current speed minus a tenth of the current
        // velocity, and the spin stops.
        vector = vector.normalized * _currentShell.velocity.magnitude * 0.6f - _currentShell.velocity * 0.1f;
        _currentShell.velocity = vector;
        _currentShell.eulerAnglesVelocity = Vector3.zero;

        AttackController.Instance.OnShellFlyComplete();
    }

    #endregion

    #region 电鳗皮肤

    /// <summary>
    /// Plays the eel skill instead of a shell. It starts the explosion load and the pet skill at
    /// the goal's world position, has the camera follow the eel after 0.5 seconds, shows any shield
    /// or turtle effect, then places the explosion and returns the camera.
    /// </summary>
    public IEnumerator ShootElectricEel()
    {
        var attackCtrl = AttackController.Instance;
        var explosionRequest = RequestBomb();
        var eelParam = new Hashtable();
        var resultData = attackCtrl.attackResultData;
        var goalWorldPosition = resultData.IsTurtleDefend ? Turtle.attckPosition : Island.GetBombConfig(attackCtrl.currentIslandData.islandId, attackCtrl.GoalBuildingIndex) + Vector3.up * 0.2f;//技能中心点为构筑物模型的底部，需要加上y轴偏移量
        eelParam["pos"] = transform.TransformPoint(goalWorldPosition);
        CoroutineProxy.Start(UISkillSelector.petModel.UseSkill(eelParam));

        yield return new WaitForSeconds(0.5f);

        Global.camera.Follow(((ElectricEel)UISkillSelector.petModel).camFollower);

        if (resultData.IsNormalShieldDefend || resultData.IsMiniShieldDefend)
        {
            // Unlike LaunchShell, this waits for the shield with a 0.2-second delay before
            // continuing.
            yield return ShowShield(goalWorldPosition, 0.2f);
        }

        // A turtle defense waits 0.7 seconds, then shows the turtle effect, which is destroyed
        // after 2 seconds; other outcomes wait 0.4.
        yield return new WaitForSeconds(resultData.IsTurtleDefend ? 0.7f : 0.4f);
        
        if (resultData.IsTurtleDefend)
        {
            var shield = GameObject.Instantiate(Pet.GetEffect(3));
            GameObject.Destroy(shield, 2f);
        }

        yield return new WaitForSeconds(0.1f);
        Global.camera.StopFollow();

        yield return explosionRequest;
        //低延时处理
        var explosion = InstantiateAndSetBomb(explosionRequest);

        // The goal building is damaged only when no defense happened at all.
        if (!resultData.IsDefend)
        {
            StartCoroutine(Island.CreatBuilding(attackCtrl.GoalBuildingIndex, true));
        }
        Global.userData.Money.ResumeValue();
        StartCoroutine(Global.camera.Shake(0.4f));

        yield return new WaitForSeconds(0.15f);

        yield return attackCtrl.CameraBack();
        // The cannon is shown again only after the camera is back.
        SetCannonVisible(true);

        while (explosion.activeSelf)
        {
            yield return null;
        }
        // The explosion lives until it deactivates itself; only then is it destroyed and its asset
        // request unloaded.
        Destroy(explosion);
        explosionRequest.Unload();
    }

    #endregion

    #region 其他

    public void PlayMiniShieldBreakEffect()
    {
        Island.shield.PlayMiniShieldBreakEffect();
    }

    public void SetCannonVisible(bool value)
    {
        Cannon.SetVisibleOnUsePet(value);
    }

    /// <summary>
    /// Resets the old shell, hidden and back under the anchor, then makes newShell current with a
    /// uniform scale; scale 0.5 gives (0.5, 0.5, 0.5). Unlike a launch reset, the new shell is left
    /// visible for the cannon to load.
    /// </summary>
    public void ReplaceShellWithPet(Shell newShell, float scale)
    {
        if (null != _currentShell)
        {
            ResetShell();
        }
        _currentShell = newShell;
        _shellScale = Vector3.one * scale;
        ResetShell();
        _currentShell.gameObject.SetActive(true);
        StartCoroutine(Cannon.LoadShell(_currentShell.transform, true));
    }

    #endregion
}
