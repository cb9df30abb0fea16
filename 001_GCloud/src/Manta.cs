/*
 * Runs the manta pet's skill, which can break up to two shields on the attacked island. UseSkill
 * hides the attack UI, sends the skill request, builds the effect objects, and then polls every
 * frame until the reply arrives. OnUseSkillResult copies shieldNum and mercy from the reply, and
 * these choose which shields appear, which sounds play and whether a failed request lets the
 * attack be retried. On success the model is pinned in front of the camera and ShowTime plays two
 * timed passes. Update keeps a splash at the tail while it dips under the sea plane, and
 * DestroyAll removes every object at the end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using XLua;

[Hotfix]
public class Manta : PetModel {
    [SerializeField]
    private Transform tail;
    [SerializeField]
    private PetShadow shadow;

    private Transform effect;
    private Transform shield;
    private Transform shield2;
    private Transform shine;
    private Transform shoot;
    private Transform splash;

    /// <summary>
    /// Taken from the reply: 0 gives two misses, 1 a break then a miss, 2 or more two breaks.
    /// </summary>
    private int _shieldNum;
    private bool _mercy;

    protected override void Awake() {
        base.Awake();

        id = 7;
        imgPos = new Vector3(-0.31f, 0f, 0.25f);
        imgAngles = Vector3.up * 310f;
        imgScale = 1.626473f;
        detailScale = 1.696938f;

        // The tail stays hidden until SetModelStatus. The shadow is switched on only during each
        // pass in ShowTime.
        tail.gameObject.SetActive(false);
        shadow.enabled = false;
    }

    void Update() {
        // splash exists only after SetEffects, so nothing happens before the skill starts.
        if (!splash) {
            return;
        }

        // Acts only while the splash is inactive, so a splash that is showing is not moved.
        if (!splash.gameObject.activeSelf) {
            if (tail.position.y <= Global.seaPlaneY) {
                splash.gameObject.SetActive(false);
                splash.position = tail.position;
                splash.gameObject.SetActive(true);
            }
        }
    }

    public override IEnumerator UseSkill(Hashtable ht = null) {
        AttackTargetPanel.Hide();
        AttackSelect.Hide();
        AttackActionMgr.Instance.SetCannonVisible(false);
        InitAndListenSkillRequest();
        Pet.UseSkill(7);

        // Must run before ShowTime, which uses shield, shine and shoot.
        SetEffects();

        while (true) {
            if (isUseRequestBack) {
                if (!useSkillSucc) {
                    UISkillSelector.CleanUsing();
                    if (!_mercy) {
                        AttackActionMgr.Instance.SetCannonVisible(true);
                        AttackController.Instance.OnAttackFailToTryAgain();
                    }
                    DestroyAll();
                    yield break;
                }

                // The camera animator stays off for all of ShowTime, which moves the camera
                // itself, and ShowTime turns it back on at its end.
                Global.camera.animatorEnabled = false;

                SetModelStatus();
                PlaySkillMotion();

                yield return ShowTime();

                break;
            }
            yield return null;
        }

        // Started through the proxy because DestroyAll destroys this object, which would stop a
        // coroutine started on it.
        CoroutineProxy.Start(AttackController.Instance.ShowAttackResult());
        Global.userData.Money.ResumeValue();
        AttackActionMgr.Instance.SetCannonVisible(true);

        if(_shieldNum <= 0) {
            TopTip.Show(Language.GetText("Island.mantaAttackNull"), 2f);
        }
        DestroyAll();
    }

    private void SetEffects() {
        effect = (Instantiate(Pet.GetEffect(7)) as GameObject).transform;
        effect.SetParent(Pet.root);
        effect.gameObject.SetActive(true);

        shield = effect.FindChild("shield");
        shield.gameObject.SetActive(false);

        shine = effect.FindChild("bodyShine");
        shine.gameObject.SetActive(false);
        // Moved under the tail's parent, so it sits on the model rather than the effect.
        shine.SetParent(tail.parent, false);

        shoot = effect.FindChild("shoot");
        shoot.gameObject.SetActive(true);
        shoot.FindChild("left").gameObject.SetActive(false);
        shoot.FindChild("right").gameObject.SetActive(false);

        splash = (Instantiate(Pet.GetEffect(4)) as GameObject).transform;
        splash.gameObject.SetActive(false);
    }

    private void SetModelStatus() {
        transform.SetParent(Global.camera.transform, false);
        transform.localScale = Vector3.one;
        transform.localEulerAngles = new Vector3(348.9571f, 308.2777f, 15.58673f);
        transform.localPosition = new Vector3(0.06f, 1.78f, 8.77f);
        tail.gameObject.SetActive(true);
    }


    public override IEnumerator ShowTime() {
        yield return new WaitForSeconds(1.07f);

        shadow.enabled = true;
        AudioPlayer.Play("PetMantaMove1.mp3");

        yield return new WaitForSeconds(0.13f);

        Global.camera.transform.DOMoveY(Global.camera.transform.position.y + 1f, 0.8f);
        yield return new WaitForSeconds(0.16f);

        if(_shieldNum > 0) {
            if(_shieldNum > 1) {
                // The copy is made before the first shield is moved, and it waits inactive for the
                // second pass.
                shield2 = Instantiate(shield);
                shield2.gameObject.SetActive(false);
            }
            shield.SetParent(Global.attackIsland.transform, false);
            shield.gameObject.SetActive(true);
        }

        yield return new WaitForSeconds(1f);

        shadow.enabled = false;

        yield return new WaitForSeconds(0.7f);

        // The first hit lands 3.06 seconds in (1.07+0.13+0.16+1+0.7). The second lands at 6.0
        // seconds, and the sequence ends at 7.2 seconds.
        if(_shieldNum > 0) {
            shine.gameObject.SetActive(true);
            AudioPlayer.Play("PetMantaBreak.mp3");
        } else {
            AudioPlayer.Play("PetMantaMiss.mp3");
        }

        shoot.FindChild("left").gameObject.SetActive(true);

        yield return new WaitForSeconds(1f);

        shadow.enabled = true;
        AudioPlayer.Play("PetMantaMove2.mp3");

        yield return new WaitForSeconds(0.24f);

        if(_shieldNum > 1) {
            shield2.SetParent(Global.attackIsland.transform, false);
            shield2.gameObject.SetActive(true);
        }

        yield return new WaitForSeconds(1f);

        shadow.enabled = false;

        yield return new WaitForSeconds(0.7f);

        if(_shieldNum > 1) {
            shine.gameObject.SetActive(true);
            AudioPlayer.Play("PetMantaBreak.mp3");
        } else {
            AudioPlayer.Play("PetMantaMiss.mp3");
        }

        shoot.FindChild("right").gameObject.SetActive(true);

        yield return new WaitForSeconds(0.6f);

        // Undoes the 1-unit lift from the first pass before the animator takes over again.
        Global.camera.transform.DOMoveY(Global.camera.transform.position.y - 1f, 0.62f);

        yield return new WaitForSeconds(0.6f);

        Global.camera.animatorEnabled = true; 
    }

    /// <summary>
    /// Shield, shine and shoot may have left the effect hierarchy, so each is destroyed on its own
    /// if it still exists. The splash gets 2 seconds to finish.
    /// </summary>
    private void DestroyAll() {
        Destroy(effect.gameObject);
        if (shield) {
            Destroy(shield.gameObject);
        }
        if(shield2) {
            Destroy(shield2.gameObject);
        }
        if (shine) {
            Destroy(shine.gameObject);
        }
        if (shoot) {
            Destroy(shoot.gameObject);
        }
        Destroy(splash.gameObject, 2f);

        Destroy(gameObject);
    }

    protected override void OnUseSkillResult(object obj) {
        base.OnUseSkillResult(obj);
        Hashtable ht = (Hashtable)obj;
        // A missing key leaves the previous value, which is 0 or false if no reply has set it.
        if (ht.ContainsKey("shieldNum")) {
            _shieldNum = (int)ht["shieldNum"];
        }
        if (ht.ContainsKey("mercy")) {
            _mercy = (bool)ht["mercy"];
        }
    }
}
