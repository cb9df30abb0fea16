/*
 * Creates a pet model under a pet camera, returns that camera's render target, and handles
 * PetRawImg events that carry the same pet id. Pointer down, up and drag entries become PetModel
 * calls for tapping, spinning and returning to rest. The show, click and gainShow entries start
 * display animations through CoroutineProxy. pet is assigned only by SetPetShow, and the handler
 * and the other methods read it.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class PetShow : MonoBehaviour
{
    [SerializeField]
    private Transform container = null;

    private Vector3 originPosition;

    float downTime;

    /// <summary>
    /// 当前宠物
    /// </summary>
    public PetModel pet { get; private set; }

    private void Awake()
    {
        EventCenter.AddListener("PetRawImg", OnImgHandle);
        // Captured once, so each ResetPetPost offset is measured from the starting position and
        // offsets do not add up.
        originPosition = container.localPosition;
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener("PetRawImg", OnImgHandle);
    }
    public Texture SetPetShow(int id, GameObject petCameraGo)
    {
        pet = (GameObject.Instantiate(Pet.GetModel(id)) as GameObject).GetComponent<PetModel>();
        // The model is parented under the camera's child named GameObject; ResetPetPost moves the
        // serialized container field instead.
        Transform container = petCameraGo.transform.FindChild("GameObject");
        pet.transform.SetParent(container, false);
        ResetPetPost(false);
        Texture rt = petCameraGo.GetComponent<Camera>().targetTexture;
        return rt;
    }

    private void OnImgHandle(object obj)
    {
        Hashtable ht = obj as Hashtable;
        // Events for any other pet id are ignored.
        if ((int)ht["id"] != pet.id)
        {
            return;
        }

        // The show, pointerDown and pointerUp entries return early, while click, rotate and
        // gainShow can all act from a single table.
        if (ht.ContainsKey("show") && (bool)ht["show"])
        {
            CoroutineProxy.Start(pet.PlayUIDetailShowMotion());
            return;
        }

        if (ht.ContainsKey("pointerDown") && (bool)ht["pointerDown"])
        {
            downTime = Time.time;
            pet.StopRotateBack();
            return;
        }

        if (ht.ContainsKey("pointerUp") && (bool)ht["pointerUp"])
        {
            if (pet.isPlayingHappy) return;
            // A press counts as a tap when it lasts 0.2 s or less; for example, down at 10.0 and
            // up at 10.15 gives 0.15.
            if (Time.time - downTime <= 0.2f && !pet.rotatingBack && !pet.holding)
            {
                //播放主宠音效  
                GuideAudioPlayer.Instance.PlayPetAudio(pet.id);
                CoroutineProxy.Start(pet.ShowClickMotion());
            }
            else
            {
                // Longer presses, and presses that don't pass the other tap checks, send the model
                // back to its rest angle.
                pet.RotateBack();
            }
            return;
        }

        if (ht.ContainsKey("click") && (bool)ht["click"])
        {
            if (pet.isPlayingHappy) return;
            //判断是否处于宠物引导中，如果是，则在引导播放音效
            if (!GuideMgr.Instance.IsGuideingById(GuideID.Pet))
            {
                //播放主宠音效  
                GuideAudioPlayer.Instance.PlayPetAudio(pet.id);
            }
            CoroutineProxy.Start(pet.ShowClickMotion());
        }

        if (ht.ContainsKey("rotate"))
        {
            if (pet.isPlayingHappy) return;
            // Rotation is ignored while the Happy state plays.
            pet.OnRotate((float)ht["rotate"]);
        }

        if (ht.ContainsKey("gainShow") && (bool)ht["gainShow"])
        {
            CoroutineProxy.Start(ShowGainMotion());
        }
    }

    /// <summary>
    /// 展示获得宠物的动画函数
    /// </summary>
    /// <returns></returns>
    private IEnumerator ShowGainMotion()
    {
        AudioPlayer.Play("cong.mp3");
        Transform childTrans = transform.GetChild(0);
        float timer = Time.time;
        // t is the elapsed time in seconds, so after 0.5 s the child's scale is 0.5 and it sits at
        // the curve's midpoint parameter.
        float t = 0;
        while (t < 1f)
        {
            childTrans.localScale = Vector3.one * Mathf.Lerp(0, 1, t);
            childTrans.localPosition = Bezier.GetPoint(new Vector3(0, -5f, 10f), new Vector3(0, 5f, 8), new Vector3(0, -0.5f, 7), t);
            yield return 0;
            t = Time.time - timer;
        }
        CoroutineProxy.Start(pet.ShowClickMotion());
    }

    public void ResetPetPost(bool isModel, Vector3 offset = default(Vector3))
    {
        // The offset is applied relative to originPosition each time, and the pet's own pose is
        // reset through SetTexturePosition.
        container.localPosition = originPosition + offset;
        pet.SetTexturePosition(isModel);
    }

    /// <summary>
    /// 播放拖尾特效
    /// </summary>
    public void ShowTailEffect()
    {
        pet.ShowTailEffect();
    }

    /// <summary>
    /// 销毁拖尾特效
    /// </summary>
    public void DestoryTailEffect()
    {
        pet.DestoryTailEffect();
    }
}
