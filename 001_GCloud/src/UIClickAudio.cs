/*
 * Plays click sounds on pointer events and fires a "Pressed" trigger on the button's animator.
 * Once the animator is back in its "Normal" state, it is switched off and the scale is restored.
 * Awake caches the child animator, the Button and the starting scale. Update drops the animator
 * unless its controller is named "Button" and it sits on this same transform. OnPointerDown plays
 * the click in every case but triggers the animation only when the Button exists, is enabled and
 * is interactable. isPointerDown stays set until release, so leaving and re-entering during a
 * press play sounds.
 */
using UnityEngine;
using XLua;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[Hotfix]
public class UIClickAudio : MonoBehaviour,IPointerDownHandler,IPointerUpHandler,IPointerEnterHandler,IPointerExitHandler
{
    const string audio = "UIClick.mp3";
	static Texture2D cursor = null;
    Animator ani;
    Button btn;
    Vector3 initScale;
    string mAnimatorName;
    bool isPointerDown = false;
    /// <summary>
    /// The controller name is cached after the first successful read; a disabled animator leaves it
    /// null, and a missing controller returns an empty string.
    /// </summary>
    string animatorName
    {
        get {
            if (string.IsNullOrEmpty(mAnimatorName))
            {
                if (ani.enabled)
                {
                    if (ani.runtimeAnimatorController == null) {
                        Debug.LogError("runtimeAnimatorController is Null : " + ani.gameObject.name);
                        return string.Empty;
                    }
                    mAnimatorName = ani.runtimeAnimatorController.name;
                }
            }
            return mAnimatorName;
        }
    }
    void Awake() {
        if (null == ani) {
            ani = GetComponentInChildren<Animator>(true);
        }
        if (null == btn) {
            btn = GetComponent<Button>();
        }
        initScale = transform.localScale;
    }

    void Update()
    {
        
        // A mismatch clears ani for good, since nothing assigns it again after Awake; an animator
        // that is still disabled here also fails the check because its name reads as null.
        if (null == ani || animatorName != "Button" || ani.transform!=transform)
        {
            ani = null;
        }
        if(null == ani)
        {
            return;
        }
        // Runs only between presses, so the Normal state reached after release ends the animation
        // and puts the scale back to its Awake value.
        if(isPointerDown == false && ani.enabled)
        {
            if(ani.GetCurrentAnimatorStateInfo(0).IsName("Normal"))
            {
                ani.enabled = false;
                transform.localScale = initScale;
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        EnableAnimator();
        isPointerDown = true;
        AudioPlayer.Play(audio);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (isPointerDown)
        {
            AudioPlayer.Play(audio);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (isPointerDown)
        {
            // Leaving the element during a press plays a different clip than entering it.
            AudioPlayer.Play("UIClickOn.mp3");
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isPointerDown = false;
    }

    void EnableAnimator()
    {
        // Sound still plays in OnPointerDown when this returns early; only the animation is
        // skipped.
        if (null == ani || null == btn || btn.enabled==false || btn.interactable == false)
        {
            return;
        }
        ani.enabled = true;
        ani.SetTrigger("Pressed");
    }
}
