/*
 * Swims a pooled dolphin in a straight line from a start point toward an end point, replaying the
 * jump animation every triggerGap seconds until its travel time is used up, then hands the object
 * back to the pool. Init must run before Swim and before the first Update, since Update recycles
 * through _pool and Splash moves _splash. Each dolphin owns one splash object that Splash
 * repositions at sea level under it.
 */
using UnityEngine;

public class Dolphin : MonoBehaviour
{
    const string JUMP = "jump";

    /// <summary>
    /// 自己的Transform组件，避免调用Gameobject.transform时产生垃圾。
    /// </summary>
    private Transform _trans;

    private Animator _anim;
    
    /// <summary>
    /// 海豚的海浪的产生间隔（单位：秒）
    /// </summary>
    [SerializeField] private float triggerGap = 3f;
    
    /// <summary>
    /// 海豚游泳速度
    /// </summary>
    [SerializeField] private float speed = 7f;
    
    /// <summary>
    /// 触发海豚产生海花的间隔
    /// </summary>
    private float _triggerTimer;
    
    /// <summary>
    /// 回收的时间戳
    /// </summary>
    private float _recycleTimer;

    /// <summary>
    /// 对象池
    /// </summary>
    private ObjectPool _pool;

    /// <summary>
    /// 海豚触发海花的表演，生成海花的表演
    /// </summary>
    private GameObject _splash;

    private void Awake()
    {
        _trans = transform;
        _anim = GetComponent<Animator>();

        // The first jump trigger in Update fires only after a full triggerGap has passed.
        _triggerTimer = triggerGap;
    }

    public void Init(ObjectPool pool)
    {
        _pool = pool;

        // The null check creates the splash once per dolphin, so later Init calls from the pool
        // reuse it.
        if (_splash == null)
        {
            _splash = Instantiate(Global.assets.Splash);
            // The splash hangs under the dolphin's parent, not the dolphin, so it does not follow
            // the dolphin's movement.
            _splash.transform.SetParent(_trans.parent);
            _splash.SetActive(false);
        }
    }

    /// <summary>
    /// 海豚游动
    /// </summary>
    public void Swim(Vector3 start, Vector3 end)
    {
        _trans.position = start;
        _trans.LookAt(end);
        // Travel time is distance over speed. For example, 21 units at speed 7 gives 3 seconds.
        _recycleTimer = Vector3.Distance(start, end) / speed;

        gameObject.SetActive(true);
        _anim.SetTrigger(JUMP);
    }

    private void Update()
    {
        _recycleTimer -= Time.deltaTime;
        _trans.position += _trans.forward * Time.deltaTime * speed;

        _triggerTimer -= Time.deltaTime;

        // The recycle check runs only when the jump timer runs out. A dolphin whose time is up
        // keeps swimming until the next tick, up to triggerGap later.
        if (_triggerTimer > 0)
        {
            return;
        }

        if (_recycleTimer <= 0)
        {
            // 如果超出回收时间就直接回收，不再跳海豚
            _pool.Recycle(gameObject);
            _splash.SetActive(false);
        }
        else
        {
            // 跳海豚
            _triggerTimer = triggerGap;
            _anim.SetTrigger(JUMP);
        }
    }

    public void Splash()
    {
        // Turning the splash off first means the SetActive(true) below enables it again even if it
        // was still active.
        _splash.SetActive(false);
        _splash.transform.position = new Vector3(_trans.position.x, Global.seaPlaneY, _trans.position.z);
        _splash.SetActive(true);
    }
}
