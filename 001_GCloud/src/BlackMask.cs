/*
 * Dims the screen with one shared image whose visibility is reference-counted. Every Active(true)
 * or ActiveImmediately(true) adds one, every false call removes one, and the mask shows while the
 * count is above zero. Active fades the image with a DOTween tween, while ActiveImmediately
 * switches the GameObject on or off without fading. Both reach the scene only through the static
 * instance set in Awake, so calls made while no instance exists are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BlackMask : MonoBehaviour
{
    public const float Alpha = 0.47843137f;
    /// <summary>
    /// Counter shared by Active and ActiveImmediately; it never drops below zero, so an extra false
    /// call is absorbed. Example: true, true, false leaves 1, so the mask stays shown.
    /// </summary>
    static int s_activeTimes;
    Camera cameraComponent;
    bool mVisible;
    Image blackImg;
    static BlackMask s_instance;

    float _alpha = Alpha;

    void Awake()
    {
        s_instance = this;
        s_activeTimes = 0;
        blackImg = GetComponentInChildren<Image>(true);
        UIUtils.SetAlpha(blackImg, 0);
        gameObject.SetActive(false);
    }

    void ActiveBlackImg(bool active)
    {
        blackImg.enabled = active;
    }

    void ShowTexuture()
    {
        cameraComponent = Global.camera.cameraComponent;
    }

    /// <summary>
    /// Clears the captured camera's target texture so it renders to the screen again; does nothing
    /// if ShowTexuture never captured a camera.
    /// </summary>
    void cameraStartRender()
    {
        if (null == cameraComponent)
        {
            return;
        }
        cameraComponent.targetTexture = null;
    }
    
    public static void ActiveImmediately(bool active)
    {
        if (null == s_instance)
        {
            return;
        }

        if (active)
        {
            s_activeTimes++;
        }
        else
        {
            s_activeTimes--;
            if (s_activeTimes <= 0)
            {
                s_activeTimes = 0;
            }
        }
        s_instance.SetActive(s_activeTimes > 0);
    }

    public static void Active(bool active)
    {
        Active(active, Alpha);
    }

    public static void Active(bool active, float alpha)
    {
        if (null == s_instance)
        {
            return;
        }

        if (active)
        {
            s_activeTimes++;
        }
        else
        {
            s_activeTimes--;
            if (s_activeTimes <= 0)
            {
                s_activeTimes = 0;
            }
        }
        s_instance._alpha = alpha;
        s_instance.visible = s_activeTimes > 0;
    }

    private void OnTweenStart()
    {
        if (mVisible)
        {
            this.ShowTexuture();
            this.ActiveBlackImg(true);
        }
    }

    private void OnTweenComplete()
    {
        if (!mVisible)
        {
            this.ActiveBlackImg(false);
        }
    }

    void SetActive(bool active)
    {
        if (mVisible == active)
        {
            return;
        }

        mVisible = active;
        gameObject.SetActive(active);
        if (!mVisible)
        {
            this.cameraStartRender();
        }
    }

    bool visible
    {
        get
        {
            return mVisible;
        }
        set
        {
            if (mVisible == value)
            {
                return;
            }
            mVisible = value;
            gameObject.SetActive(true);
            // Hiding waits 0.4 s before the 0.3 s fade to zero, while showing fades to the stored
            // alpha at once. DOKill first stops any running fade so a quick toggle doesn't leave
            // two tweens on the image.
            float delay = mVisible == false ? 0.4f : 0f;
            blackImg.DOKill(false);

            blackImg.DOFade(mVisible == false ? 0f : _alpha, 0.3f).SetDelay(delay).OnStart(OnTweenStart).OnComplete(OnTweenComplete);
            if (!mVisible)
            {
                this.cameraStartRender();
            }
        }
    }
}
