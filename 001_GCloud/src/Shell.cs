/*
 * Moves a projectile by applying a custom force each physics step. A separate follower object
 * tracks its position and, when lookAtFactor is nonzero, faces along its scaled velocity. When the
 * shell falls to the sea plane it plays a splash and deactivates, and touching an Island or Pet
 * trigger reports a defended shell. Reset zeroes force, which stops all per-step work until a new
 * force is set. The follower and splash are created on first use, and the follower is destroyed
 * with the shell.
 */
using System.Collections;
using UnityEngine;

public class Shell : MonoBehaviour
{
    private BoxCollider mCollider;
    private Rigidbody mRigidbody;
    private Autorotation mAutorotation;
    private Vector3 mLookAtFactor;

    public Vector3 force;

    private Transform mFollower = null;
    GameObject mSplash;

    void Awake()
    {
        mCollider = gameObject.GetComponent<BoxCollider>();
        mRigidbody = GetComponent<Rigidbody>();
        mAutorotation = GetComponent<Autorotation>();
    }

    void OnDestroy()
    {
        if (mFollower != null)
        {
            Destroy(mFollower.gameObject);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Island")
            || other.CompareTag("Pet"))
        {
            MonoSingleton<AttackActionMgr>.Instance.OnShellDefended();
        }
    }

    void FixedUpdate()
    {
        // A zero force means the shell is idle, so neither the follower update nor the sea check
        // runs.
        if (force != Vector3.zero)
        {
            mRigidbody.AddForce(force);
            follower.position = transform.position;
            if (mLookAtFactor != Vector3.zero)
            {
                follower.LookAt(transform.position + Vector3.Scale(mRigidbody.velocity, mLookAtFactor));
            }
            if (transform.position.y <= Global.seaPlaneY)
            {
                PlaySplash();
                gameObject.SetActive(false);
            }
        }
    }

    void PlaySplash()
    {
        AudioPlayer.Play("WaterSplash.mp3");
        splash.SetActive(true);
        splash.transform.position = new Vector3(transform.position.x, Global.seaPlaneY, transform.position.z);
    }

    public void Reset()
    {
        mLookAtFactor = Vector3.zero;
        colliderEnabled = false;
        velocity = Vector3.zero;
        eulerAnglesVelocity = Vector3.zero;
        force = Vector3.zero;
    }

    public Vector3 lookAtFactor
    {
        set
        {
            if (mLookAtFactor == value)
            {
                return;
            }
            mLookAtFactor = value;
            // Re-aims the follower right away instead of waiting for the next FixedUpdate.
            follower.LookAt(transform.position + Vector3.Scale(mRigidbody.velocity, mLookAtFactor));
        }
    }

    public Transform follower
    {
        get
        {
            if (mFollower == null)
            {
                GameObject go = new GameObject("ShellFollower");
                mFollower = go.transform;
            }
            return mFollower;
        }
    }

    public Vector3 velocity
    {
        get { return mRigidbody.velocity; }
        set { mRigidbody.velocity = value; }
    }

    public Vector3 pushBackleForce
    {
        set
        {
            // Cuts the speed to a fifth and applies 15 times the given vector. After 0.13 s,
            // PushBackTimer replaces this with a plain downward force of 9.81.
            velocity *= 0.2f;
            force = value * 15.0f;
            StartCoroutine(PushBackTimer());
        }
    }

    IEnumerator PushBackTimer()
    {
        yield return new WaitForSeconds(0.13f);
        force = Vector3.down * 9.81f;
    }

    public Vector3 eulerAnglesVelocity
    {
        get { return mAutorotation.eulerAnglesVelocity; }
        set { mAutorotation.eulerAnglesVelocity = value; }
    }

    public bool colliderEnabled
    {
        get { return mCollider.enabled; }
        set { mCollider.enabled = value; }
    }

    public GameObject splash
    {
        get
        {
            if (mSplash == null)
            {
                mSplash = GameObject.Instantiate(Global.assets.Splash);
                // Parents the splash under the shared container, keeping its prefab-local
                // transform, and leaves it hidden until PlaySplash.
                mSplash.transform.SetParent(Global.assets.container, false);
                mSplash.SetActive(false);
            }
            return mSplash;
        }
    }
}
