/*
 * Plays a full-screen transition effect, loading its prefab asynchronously on the first Show and
 * reusing it afterwards. Show and Hide are coroutines the caller must run; each holds
 * Global.locked true while its animation plays. Visible makes a repeated Show or Hide return at
 * once, and because Hide needs Visible, it only runs after a Show.
 */
using System.Collections;
using UnityEngine;

public class EnterSeabedEffect : MonoBehaviour
{
    private GameAssetRequest _request;
    private GameObject _effect;
    private GameObject _up;
    private GameObject _down;
    private Animator _wave;

    private float _showDuration;
    private float _hideDuration;

    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static EnterSeabedEffect Instance { get; private set; }
    
    public bool Visible { get; private set; }
    
    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        // Releases the prefab asset only if a load was ever started.
        if (_request != null) _request.Unload();
    }

    public IEnumerator Show(bool hideOnShowComplete)
    {
        if (Visible) yield break;
        
        if(GuideMgr.Instance.IsGuideingById(GuideID.Pet))     //指引的时候显示特效
        {
            PetGuide.uiEnterEffectShow = true;
        }   
        
        Visible = true;
        Global.locked = true;
        float delay = 0.2f;
        delay = Global.camera.effectDelay;

        if (_effect == null)
        {
            _request = GameAssets.LoadAsync<GameObject>("Common/EnterSeabedEffect");
            float start = Time.time;
            yield return _request;
            // Load time counts against the delay: a 0.5 s delay with a 0.3 s load leaves 0.2 s; a
            // longer load skips the wait.
            delay -= Time.time - start;

            _effect = Instantiate(_request.asset as GameObject);
            _effect.SetActive(false);
            _effect.transform.SetParent(transform);

            _up = _effect.transform.Find("Up").gameObject;
            _down = _effect.transform.Find("Down").gameObject;
            _wave = _effect.transform.Find("Wave").GetComponent<Animator>();
            
            // Durations come from clips named "Show" and "Hide"; a missing clip leaves its
            // duration at 0, so that wait ends immediately.
            AnimationClip[] clips = _wave.runtimeAnimatorController.animationClips;
            for (int i = 0; i < clips.Length; i++)
            {
                AnimationClip clip = clips[i];
                if (clip.name == "Show")
                {
                    _showDuration = clip.length;
                }
                else if (clip.name == "Hide")
                {
                    _hideDuration = clip.length;
                }
            }
        }
        
        if (delay > 0) yield return new WaitForSeconds(delay);
        
        AudioPlayer.Play("OpenPetUI.mp3");
        _effect.gameObject.SetActive(true);
        _up.SetActive(true);
        _down.SetActive(false);
        _wave.SetBool("Visible", true);
        yield return new WaitForSeconds(_showDuration);
        
        if (hideOnShowComplete) yield return Hide();
        Global.locked = false;
    }
    
    public IEnumerator Hide()
    {
        if (!Visible) yield break;
        
        Global.locked = true;
        
        Visible = false;
        _wave.SetBool("Visible", false);
        _down.SetActive(true);
        // Waits the hide clip plus half a second before deactivating the effect.
        yield return new WaitForSeconds(_hideDuration + 0.5f);
        _effect.gameObject.SetActive(false);
        
        Global.locked = false;
    }
}
