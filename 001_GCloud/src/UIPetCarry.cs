/*
 * Drives one pet carry slot in the pet UI. The id picks the look: a negative id shows the
 * locked-socket sprite, zero the empty-socket sprite, and a positive id a pet icon. UIPetCarryArea
 * creates the slots, calls Init and receives their clicks. Init stores the owner and starts SetImg
 * through CoroutineProxy; SetImg loads the pet data, sets the sprite and, for pets, spawns the
 * effect and can play a spin. While enabled, each slot listens for the "PetCarryEffect" event to
 * show or hide its effect.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class UIPetCarry : MonoBehaviour
{
    private UIPetCarryArea _carryArea;

    public int id { get; private set; }
    
    [SerializeField]
    private Image icon;
    
    [SerializeField]
    private Sprite socket;

    [SerializeField]
    private Sprite unlockSocket;

    [SerializeField]
    private GameObject effect;

    [SerializeField]
    private GameObject effectFull;

    [SerializeField]
    private GameObject iconChange;

    [SerializeField]
    private Sprite[] iconCache;

    private  GameObject curEffect;

    private Transform trans;

    private PetData data;

    private void Awake()
    {
        name = "_";
        trans = transform;
    }

    private void OnEnable()
    {
        EventCenter.AddListener("PetCarryEffect", OnPetCarryEffectVisible);
    }

    private void OnDisable()
    {
        EventCenter.RemoveListener("PetCarryEffect", OnPetCarryEffectVisible);
    }

    /// <summary>
    /// Payloads that are not a bool are ignored; true shows the effect, false only deactivates it.
    /// </summary>
    private void OnPetCarryEffectVisible(object obj)
    {
        if(!(obj is bool)) return;
        if((bool)obj)
        {
            ShowEffect();
        }
        else
        {
            HideEffect();
        }
    }

    public void OnClick()
    {
        _carryArea.OnCarryClick(this);
    }

    /// <summary>
    /// Focus first kills any running tween on the transform, then eases up to 1.2 over 0.25
    /// seconds; unfocus snaps straight back to scale one.
    /// </summary>
    public void SetScale(bool isFocus)
    {
        if (isFocus)
        {
            DOTween.Kill(trans);
            trans.DOScale(1.2f, 0.25f).SetEase(Ease.OutBack);
        }
        else
        {
            trans.localScale = Vector3.one; 
        }
    }

    public void Init(int id, UIPetCarryArea carryArea, bool withEffecct = false)
    { 
        this._carryArea = carryArea;
        trans.localScale = Vector3.one;
        this.id = id; 
        CoroutineProxy.Start(SetImg(withEffecct));
    }

	public void Show()
	{ 
	    icon.enabled = true;
	}

	/// <summary>
	/// The id is kept, so HideCarries can still read it after the slot is hidden.
	/// </summary>
	public void Hide()
	{ 
	    icon.enabled = false;
	    iconChange.SetActive(false);
	    CleanEffect();
	}

    /// <summary>
    /// Slots without a pet do nothing. An existing effect is reactivated; otherwise the prefab is
    /// chosen by data.isMpFull and parented without keeping its world position, and the non-full
    /// effect is placed 49 units down.
    /// </summary>
    public void ShowEffect()
    {
        if(id <= 0 )
        {
            return;
        }
        if(curEffect != null)
        {
            curEffect.SetActive(true);
            return;
        }
        curEffect = Instantiate( !data.isMpFull ? effect : effectFull);
        curEffect.transform.SetParent( trans , false);
        curEffect.transform.localPosition = Vector3.down * (!data.isMpFull ? 49 : 0);
    }

    public void HideEffect()
    {
        if(curEffect == null)
		{
			return;
		}
        curEffect.SetActive(false);
    }

    public void CleanEffect()
	{
        if (curEffect != null)
        {
            Destroy(curEffect);
        } 
    }

    private IEnumerator SetImg(bool withEffect)
    {
        CleanEffect();
        data = Pet.GetData(id);

        if (id < 0)
        {
            icon.sprite = unlockSocket;
            icon.SetNativeSize();
            iconChange.SetActive(false);
        }
        else if (id == 0)
        {
            icon.sprite = socket;
            icon.SetNativeSize();
            iconChange.SetActive(false);
        }
        else
        {
            // Pet ids index iconCache starting from one, so id 1 uses element 0; ids past the end
            // of the cache get no sprite.
            icon.sprite = id > 0 && id <= iconCache.Length ? iconCache[id - 1] : null;
            icon.SetNativeSize();
            iconChange.SetActive(true);
            yield return new WaitForSeconds(!UIPet2nd.isHiding ? 0 : 0.4f);
            CleanEffect();
            ShowEffect();
            // The spin sets yaw to cos(progress × 180°) × 720. It swings from 720° through 0° at
            // 0.15 seconds to -720° at 0.3 seconds, then snaps back to zero.
            if (withEffect)
            {
                iconChange.SetActive(false);
                float totalTime = 0.3f; 
                float timer = 0;
                while (timer < totalTime)
                {
                    trans.localEulerAngles = Mathf.Cos(timer/totalTime * 180*Mathf.Deg2Rad) * 720 * Vector3.up;
                    yield return null;
                    timer += Time.deltaTime;
                }
                trans.localEulerAngles = Vector3.zero;
                iconChange.SetActive(true);
            }
        }
    }
}
