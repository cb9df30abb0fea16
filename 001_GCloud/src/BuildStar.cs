/*
 * Pops a star image up at a world position and bounces it down while the object drifts right. It
 * then raises StarFly with the image's rect in UI space and hides the image. Awake stores the
 * instance in a static field, so effectCount only works after an instance has woken.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class BuildStar : MonoBehaviour
{
    private static BuildStar buildStar;

    int effectNum = 0;

    public static int effectCount
    {
        get
        {
            // A negative count is reset on read, so a stored -1 is written back as 0.
            if (buildStar.effectNum < 0) buildStar.effectNum = 0;
            return buildStar.effectNum;
        }
        set
        {
            buildStar.effectNum = value;
        }
    }

    private void Awake()
    {
        buildStar = this;
        img = transform.GetChild(0);
        img.gameObject.SetActive(false);
    }

    public IEnumerator PlayStarEffect(Vector3 startPos, Hashtable ht, float delay = 0)
    {
        effectNum++;
        yield return new WaitForSeconds(delay);
        img.position = startPos;
        img.localScale = Vector3.one;
        img.gameObject.SetActive(true);
        yield return 0;
        AudioPlayer.Play("StarAppear.mp3");
        img.DOLocalMove(img.localPosition + Vector3.down * 200, up).SetEase(Ease.OutBounce);
        transform.DOMove(transform.position + Vector3.right * 1, up).SetEase(Ease.OutQuart);
        yield return new WaitForSeconds(up);
        img.transform.LookAt(Global.camera.transform);
        Rect rect = img.transform.GetComponent<RectTransform>().WorldSpaceToUISpace(UIMain.uimain.starflyContainer);
        EventCenter.Invoke("StarFly", rect);
        img.gameObject.SetActive(false);
        // The count drops only when the hashtable's targetLevel is above the current level of the
        // building at index.
        if ((int)ht["targetLevel"] > Global.islandData.buildings[(int)ht["index"]])
        {
            effectNum--;
        }
    }

    private Transform img;
    private float up = 1;
    private Transform endPos;
}
