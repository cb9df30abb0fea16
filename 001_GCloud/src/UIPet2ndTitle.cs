/*
 * Fills a pet's name and level labels, blanking the level and showing the unknown-level marker for
 * pets not owned. UpdateLvWithEffect re-reads the data kept from Init and plays a level-up effect
 * at the label.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPet2ndTitle : MonoBehaviour
{
    [SerializeField]
    private GameObject lvUnknow;
    [SerializeField]
    private Text lv;
    [SerializeField]
    private Text nick;

    private PetData _data;

    public void Init(PetData data)
    {
        if (data == null) { return; }
        _data = data;

        nick.text = data.name;
        lv.text = data.status != PetStatus.notOwn ? data.level.ToString() : string.Empty;
        lvUnknow.SetActive(data.status == PetStatus.notOwn);
    }

    /// <summary>
    /// Does nothing until Init has run with non-null data; delay is passed to the effect coroutine.
    /// </summary>
    public void UpdateLvWithEffect(float delay = 1)
    {
        if (_data == null) { return; }
        lv.text = _data.status != PetStatus.notOwn ? _data.level.ToString() : string.Empty;
        CoroutineProxy.Start(PetLvUpEffect.ShowHit(lv.transform.position, delay));
    }

}
