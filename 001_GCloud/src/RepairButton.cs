/*
 * Places a button over one damage point of the player's island. It grows and shrinks the button
 * with a DOTween tween, keeps its rotation matched to the camera, and raises "RequestRepair" with
 * its index when clicked while shown. The displayed scale is always tweenScale divided by
 * pinchScale, so each setter recomputes localScale from both. Show and Hide do nothing when the
 * visible flag already matches, and each kills the running tween before starting its own.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RepairButton : MonoBehaviour
{
    [HideInInspector]
    public int index;

    private float mPinchScale = 1.0f;
    private bool mVisible;
    private Tween tween;
    private Vector3 mTweenScale = Vector3.one;

    void Awake()
    {
        // Zero differs from the initial Vector3.one, so the setter applies a zero localScale
        // before the first Show.
        tweenScale = Vector3.zero;
        gameObject.SetActive(false);
    }

    void Start()
    {
        var button = GetComponent<Button>();
        button.onClick.AddListener(OnClick);
    }

    public void Show()
    {
        if (visible)
        {
            return;
        }
        Vector3 pos = Island.GetDamageConfig(Global.islandData.islandId, index);
        transform.position = Global.selfIsland.transform.TransformPoint(pos) + Vector3.up * 0.3f;
        // Larger |z| raises the divisor: pos.z = -2.5 gives 1.2 and a final scale of about 0.83,
        // while pos.z = 2.5 gives 2 - 1.2 = 0.8 and a final scale of 1.25. Lerp clamps |z| beyond
        // 5.
        float scale = Mathf.Lerp(1.0f, 1.4f, Mathf.Abs(pos.z / 5.0f));
        if (pos.z > 0)
            scale = 2.0f - scale;
        pinchScale = scale;
        visible = true;
        gameObject.SetActive(true);
        if (tween != null)
        {
            tween.Kill();
        }
        tween = DOTween.To(() => tweenScale, x => tweenScale = x, Vector3.one, 0.3f).SetEase(Ease.OutQuad);
    }

    public void Hide()
    {
        if (!visible)
        {
            return;
        }
        visible = false;
        if (tween != null)
        {
            tween.Kill();
        }
        // Kill does not run OnComplete, so a Show that interrupts this tween keeps the object
        // active.
        tween = DOTween.To(() => tweenScale, x => tweenScale = x, Vector3.zero, 0.3f).SetEase(Ease.OutQuad).OnComplete(OnHideComplete);
    }

    void OnHideComplete()
    {
        gameObject.SetActive(false);
    }

    void LateUpdate()
    {
        if (transform.eulerAngles != Global.camera.transform.eulerAngles)
        {
            transform.eulerAngles = Global.camera.transform.eulerAngles;
        }
    }

    void OnClick()
    {
        if (!visible)
        {
            return;
        }
        EventCenter.Invoke("RequestRepair", index);
    }

    bool visible
    {
        get { return mVisible; }
        set
        {
            if (value == mVisible)
            {
                return;
            }
            // Asks the panel to reorder its buttons by depth whenever one becomes visible.
            if (value)
                GetComponentInParent<RepairPanel>().Sort();
            mVisible = value;
        }
    }

    public Vector3 tweenScale
    {
        get { return mTweenScale; }
        set
        {
            if (mTweenScale == value)
            {
                return;
            }
            mTweenScale = value;
            transform.localScale = mTweenScale / mPinchScale;
        }
    }

    public float pinchScale
    {
        get { return mPinchScale; }
        set
        {
            if (mPinchScale == value)
            {
                return;
            }
            mPinchScale = value;
            transform.localScale = mTweenScale / mPinchScale;
        }
    }
}
