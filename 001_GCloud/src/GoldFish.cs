/*
 * Sets up the gold fish pet's fixed display pose and its motions. The detail show spins, grows and
 * slides the model into that pose over one second, then goes idle and starts the click motion if
 * the object is still active. The skill attaches the model to the camera, and ShowTime places it
 * at a fixed world pose and slides it for half a second. DripCoins plays the skill sound and
 * animation, spawns the coin effect as a child and destroys the pet shortly after.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using XLua;

[Hotfix]
public class GoldFish : PetModel {
    protected override void Awake() {
        base.Awake();
        
        id = 1;
        imgPos = new Vector3(-1.63f, 0.13f, 1.59f);
        imgAngles = Vector3.up * 10.52249f;
        imgScale = 0.9265647f;
        detailScale = 1.143561f;
    }

    public override IEnumerator PlayUIDetailShowMotion() {
        // Starts at scale 0.427177 and grows to detailScale over 1 second, and the coroutine waits
        // the same 1 second.
        PlayUIDetailShowMotion(new Vector3(1.8f, 0.73f, -2f), imgPos, 0.427177f, detailScale, 1f);
        yield return new WaitForSeconds(1f);
    }

    protected override void PlayUIDetailShowMotion(Vector3 startPos, Vector3 tarPos, float startScale, float tarScale, float duration) {
        PlaySwimMotion();
        animator.speed = 2.5f;

        this.transform.localScale = Vector3.one * startScale;
        this.transform.localPosition = startPos;
        this.transform.localEulerAngles = Vector3.up * 310f;
        
        // Adding 360 with FastBeyond360 lets the spin go past a full turn instead of taking the
        // shortest path to imgAngles.
        this.transform.DOLocalRotate(imgAngles + Vector3.up * 360f, duration, RotateMode.FastBeyond360).SetEase(Ease.Linear);
        this.transform.DOScale(tarScale, duration).SetEase(Ease.Linear);
        this.transform.DOLocalMove(tarPos, duration, false).SetEase(Ease.Linear).OnComplete(() => {
            PlayIdleMotion();
            // Unity cannot start a coroutine on an inactive object, so the click motion is skipped
            // if the panel was hidden during the tween.
            if (!gameObject.activeInHierarchy) {
                return;
            }
            StartCoroutine(ShowClickMotion());
        });
    }
    
    public override IEnumerator UseSkill(Hashtable ht = null) {
        // Keeps the world pose while reparenting; ShowTime then overwrites it.
        transform.SetParent(Global.camera.transform, true);
        yield return ShowTime();
    }

    public override IEnumerator ShowTime() {       
        transform.position = new Vector3(-3.738f, -5.43f, -12.1516f);
        transform.eulerAngles = new Vector3(351.675f, 76.14328f, 358.2f);
        transform.localScale = Vector3.one * 0.555f;

        float t = 0.5f;
        transform.DOMove(new Vector3(-1.10623f, -5.0337f, -12.1513f), t);

        yield return new WaitForSeconds(t);
    }

    public IEnumerator DripCoins() {
        AudioPlayer.Play("PetGoldFishSkill.mp3");
        PlaySkillMotion();

        GameObject coins = GameObject.Instantiate(Pet.GetEffect(1)) as GameObject;
        coins.transform.SetParent(transform, false);

        yield return new WaitForSeconds(1.667f);

        // The coin effect is a child, so it goes with the pet, 2.167 seconds after the start.
        Destroy(gameObject, 0.5f);
    }
}
