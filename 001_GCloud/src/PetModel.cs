/*
 * Base behaviour for a pet model that is shown in the UI. It finds the pet's Animator, fires its
 * Idle, Happy, Swim, Special and Skill triggers, and places the model at a stored pose and scale.
 * It also lets the user spin the model. Drag input adds up an angle through OnRotate, then
 * RotateBack starts a coroutine that turns the model back by that angle, and StopRotateBack can
 * cut that coroutine short by setting the hold flag. Subclasses supply UseSkill and ShowTime, and
 * they can wait for the PetUseSkill event reply through the two request flags.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

/// 宠物分为静态展示和游动展示
public abstract class PetModel : MonoBehaviour
{
    /// 宠物id
    public int id;
    /// <summary>
    /// Found in Awake under the first child, and every Play*Motion method dereferences it, so the
    /// model prefab needs that child.
    /// </summary>
    protected Animator animator;
    /// 拖尾特效预制体
    protected GameObject tailEffectPrefab;
    /// 拖尾特效gameobject
    protected GameObject tailEffect;
    /// 播放特写动画的缩放组件
    private Animator animScale;
    /// 出现在纹理上时的初始位置
    protected Vector3 imgPos;
    /// <summary>
    /// Local rotation that SetTexturePosition restores, and that an uninterrupted RotatingBack
    /// snaps to at its end.
    /// </summary>
    protected Vector3 imgAngles;
    /// <summary>
    /// Uniform scale that SetTexturePosition uses when isModel is false.
    /// </summary>
    protected float imgScale;
    /// <summary>
    /// Uniform scale that SetTexturePosition uses when isModel is true; it is also the end scale of
    /// the detail show motion.
    /// </summary>
    protected float detailScale;
    /// 累计旋转的角度
    private float rotate = 0f;
    /// 正在自动回旋状态
    private bool isRotatingBack = false;
    /// 长按制旋状态
    private bool hold = false;
    /// 保存协程引用
    private Coroutine c = null;

    /// 使用技能请求返回
    protected bool isUseRequestBack = false;
    /// 是否使用技能成功
    protected bool useSkillSucc = false;

    public abstract IEnumerator UseSkill(Hashtable ht = null);
    public abstract IEnumerator ShowTime();

    /// 是否正在播放开心
    public bool isPlayingHappy
    {
        get
        {
            if (animator == null) return false;
            // Reads layer 0 only, so a Happy state on another layer is not reported.
            return animator.GetCurrentAnimatorStateInfo(0).IsName("Happy");
        }
    }

    // 初始化
    protected virtual void Awake ()
    {
		// The motion Animator sits under the first child, while animScale is the Animator on this
		// object itself.
		animator = transform.GetChild(0).GetComponentInChildren<Animator>();
        animScale = GetComponent<Animator>();
        if (animScale != null)
        {
            // Disabled here so the scale animation stays idle until PlayAnimScale enables it.
            animScale.enabled = false;
        }
        // Keeps the model far above the scene until a caller places it, for example through
        // SetTexturePosition.
        transform.position = Vector3.up * 1000f;
    }

    //===============================================
    //              宠物点击，拖动旋转
    //===============================================

    /// <summary>
    /// 点击模型播放开心动作
    /// </summary>
    public virtual IEnumerator ShowClickMotion()
    {
        PlayHappyMotion();
        yield return new WaitForSeconds(3f);
    }

    /// <summary>
    /// 播放UI展示动画(如：点数宠物)
    /// </summary>
    public virtual IEnumerator PlayUIDetailShowMotion()
    {
        PlayIdleMotion();
        // Moves from a fixed local point at scale 0.427177 to imgPos at detailScale over 0.65 s,
        // and the wait below matches that duration.
        PlayUIDetailShowMotion(new Vector3(3.09f, 0.73f, -9.4f), imgPos, 0.427177f, detailScale, 0.65f);
        yield return new WaitForSeconds(0.65f);
    }

    //鱼从入口直线移动到相框区域
    protected virtual void PlayUIDetailShowMotion(Vector3 startPos, Vector3 tarPos, float startScale, float tarScale, float duration)
    {
        // The animation plays at triple speed while the model moves in, and the completion
        // callback sets it back to 1.
        animator.speed = 3f;
        transform.localScale = Vector3.one * startScale;
        transform.localPosition = startPos;
        transform.DOScale(tarScale, duration);
        transform.DOLocalMove(tarPos, duration).OnComplete(()=>
        {
            animator.speed = 1f;
            // StartCoroutine cannot run on an inactive object, so the happy motion is skipped if
            // the pet was hidden before the tween finished.
            if(!gameObject.activeInHierarchy) return;
            StartCoroutine(ShowClickMotion());
        });
    }

    /// 激活时重置参数属性
    void OnEnable ()
    {
        // Coroutines on this object stop when it is deactivated, so a return that was still
        // running leaves its flags and its c reference behind; these lines clear them.
        rotate = 0f;
        hold = false;
        isRotatingBack = false;
        c = null;
    }

    /// 模型跟随Slider拖动
    public void OnRotate (float rotate)
    {
        // Positive values turn around Vector3.down, and the same amount is added to rotate so that
        // RotatingBack can undo it.
        transform.Rotate (Vector3.down, rotate);
        this.rotate += rotate;
    }

    /// 是否正在回旋
    public bool rotatingBack
    {
        get
        {
            // True while the return coroutine runs, and also whenever the stored angle is less
            // than 5 degrees either way.
            return isRotatingBack || Mathf.Abs (rotate) < 5f;
        }
    }

    /// 长按制旋状态
    public bool holding
    {
        get
        {
            return hold;
        }
    }

    /// 复位
    public void RotateBack ()
    {
        isRotatingBack = true;
        hold = false;
        // Brings the angle into -180..180 so the model turns back the short way; for example 200
        // becomes -160, and -300 (the C# remainder keeps the sign) becomes 60.
        rotate %= 360;
        
        if (rotate > 180f)
        {
            rotate -= 360f;
        }
        else if (rotate < -180f)
        {
            rotate += 360f;
        }

        // Only one return loop may change rotate at a time.
        if (c != null)
        {
            StopCoroutine (c);
        }

        c = StartCoroutine (RotatingBack ());
    }

    IEnumerator RotatingBack ()
    {
        while (true)
        {
            yield return null;

            // Turns at 500 degrees per second, which is about 8.3 degrees per frame at 60 fps.
            float step = Time.deltaTime * 500f;

            // Turns against the stored sign, because positive OnRotate values turned the model
            // around down.
            transform.Rotate ( (rotate < 0f) ? Vector3.down : Vector3.up, step );

            rotate -= Mathf.Sign (rotate) * step;

            // Stops when StopRotateBack has set hold, or when one step or less remains. Example:
            // at 60 fps, 60 degrees ends after 7 frames, with 1.67 degrees left over that the snap
            // below covers.
            if (hold || Mathf.Abs (rotate) <= step)
            {
                break;
            }
        }

        // An interrupted return has isRotatingBack cleared by StopRotateBack, so it keeps its
        // current angle instead of snapping.
        if (isRotatingBack)
        {
            transform.localEulerAngles = imgAngles;
        }

        isRotatingBack = false;
        c = null;
    }

    /// <summary>
    /// 播放拖尾特效
    /// </summary>
    public virtual void ShowTailEffect()  { }

    /// <summary>
    /// 销毁拖尾特效
    /// </summary>
    public void DestoryTailEffect()
    {
        // Destroys the spawned effect and releases the prefab through GameAssets.Unload; both
        // fields keep their references afterwards.
        if (tailEffect != null)
        {
            GameObject.Destroy(tailEffect);
        }
        if (tailEffectPrefab != null)
        {
            GameAssets.Unload(tailEffectPrefab);
        }
    }

    // 停止自动回旋
    public void StopRotateBack ()
    {
        // hold is set only when a return was running; this makes RotatingBack leave its loop on
        // the next frame, and holding stays true until RotateBack or OnEnable clears it.
        if (isRotatingBack)
        {
            hold = true; 
        }
        isRotatingBack = false;
    }

    //===============================================
    //                   播放动作
    //===============================================

    /// <summary>
    /// 播放变大变小动作
    /// </summary>
    protected void PlayAnimScale()
    {
        if (animScale == null) return;
        // PlayAnimScale enables the root Animator before firing Scale, and StopAnimScale turns it
        // off again.
        animScale.enabled = true;
        animScale.SetTrigger("Scale");
    }

    /// <summary>
    /// 停止变大变小的动作
    /// </summary>
    protected void StopAnimScale()
    {
        if (animScale == null) return;
        animScale.enabled = false;
    }

    /// <summary>
    /// 播放待机动画
    /// </summary>
    public void PlayIdleMotion()
    {
        // Each Play*Motion sets speed back to 1, in case the tripled speed of the detail show
        // motion is still in effect.
        animator.speed = 1f;
        animator.SetTrigger("Idle");
    }

    /// <summary>
    /// 播放开心动画
    /// </summary>
    public void PlayHappyMotion()
    {
        animator.speed = 1f;
        animator.SetTrigger("Happy");
    }

    /// <summary>
    /// 播放游泳动画
    /// </summary>
    public virtual void PlaySwimMotion()
    {
        animator.speed = 1f;
        animator.SetTrigger("Swim");
    }

    /// <summary>
    /// 播放特殊动画
    /// </summary>
    public void PlaySpecialMotion()
    {
        animator.speed = 1f;
        animator.SetTrigger("Special");
    }

    protected void PlaySkillMotion()
    {
        animator.speed = 1f;
        animator.SetTrigger("Skill");
    }

    /// <summary>
    /// 初始化并监听技能使用请求
    /// </summary>
    protected void InitAndListenSkillRequest()
    {
        // The flags are reset before subscribing, so a result left from an earlier request is not
        // read.
        isUseRequestBack = false;
        useSkillSucc = false;
        EventCenter.AddListener("PetUseSkill", OnUseSkillResult);
    }

    /// <summary>
    /// 使用技能结果
    /// </summary>
    protected virtual void OnUseSkillResult(object obj)
    {
        // Unsubscribes on the first reply, so each InitAndListenSkillRequest handles exactly one
        // result; a ret of 0 counts as success.
        EventCenter.RemoveListener("PetUseSkill", OnUseSkillResult);
        isUseRequestBack = true;
        Hashtable ht = obj as Hashtable;
        useSkillSucc = 0 == (int)ht["ret"];
    }

    /// <summary>
    /// 设置宠物在纹理中的位置
    /// </summary>
    /// <param name="isModel">true:详情面板中显示 false:3D模型中显示</param>
    public void SetTexturePosition(bool isModel)
    {
        transform.localPosition = imgPos;
        transform.localEulerAngles = imgAngles;
        // The pose is the same in both views, and only the scale differs between them.
        transform.localScale = Vector3.one * (isModel ? detailScale : imgScale);
    }

    /// <summary>
    /// 强制取消技能
    /// </summary>
    public virtual void CancelSkill() { }
}
