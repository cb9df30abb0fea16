/*
 * Shows a pet's energy as "current/max" text and a bar whose width follows the current-to-max
 * ratio, re-reading the pet data about once a second while visible. Init must run first, because
 * the curEnergy setter reads _data. UpdateEnergyDynamic sends a PetRawImg event and then tweens
 * from the displayed value to the data value.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIPet2ndEnergy : MonoBehaviour
{
    [SerializeField]
    private Text energyText;
    [SerializeField]
    private RectTransform volume;

    [SerializeField]
    private RectTransform btnFeed;

    private PetData _data;

    private float time;

    public bool active
    {
        get { return gameObject.activeSelf; }
        set { gameObject.SetActive(value); }
    }

    public Vector3 btnFeedPos
    {
        get { return btnFeed.position; }
    }

    public void Init(PetData data)
    {
        _data = data;
        curEnergy = data.mp;

        gameObject.SetActive(data.status != PetStatus.notOwn);
    }

    public float curEnergy
    {
        // The number before '/' in the label is the only store of the displayed value, so the
        // tween reads its start from the text.
        get { return float.Parse(energyText.text.Split('/')[0]); }
        set
        {
            energyText.text = string.Format("{0}/{1}", Mathf.RoundToInt(value), _data.mpMax);
            if (_data.mpMax == 0)
            {
                volume.sizeDelta = Vector2.zero;
            }
            else
            {
                // Lerp clamps the ratio, so the bar stays between 44 and 347 wide; for example 50
                // of 100 gives 195.5.
                volume.sizeDelta = new Vector2(Mathf.Lerp(44f, 347f, value / _data.mpMax), 39f);
            }
        }
    }

    void Update()
    {
        if (Global.locked) { return; }
        if (!gameObject.activeInHierarchy) { return; }
        // time holds the moment of the last refresh, and UpdateEnergy resets it.
        if (Time.time - time > 1f)
        {
            UpdateEnergy();
        }
    }

    public void UpdateEnergy()
    {
        curEnergy = _data.mp;
        time = Time.time;
    }

    public void UpdateEnergyDynamic()
    {
        EventCenter.Invoke("PetRawImg", Utils.Hash("id", _data.id, "click", true));

        // The tween waits 0.2 seconds, then runs linearly for 0.6 seconds.
        DOTween.To(() => curEnergy, x => curEnergy = x, _data.mp, 0.6f).SetEase(Ease.Linear).SetDelay(0.2f);
    }
}
