/*
 * Moves a food icon along one of three preset curved paths from a start point to an end point,
 * then reports its arrival and hides itself. SetInitPostion and SetEndPosition must run before
 * SetTaskImage, because the tweened setters read InitPos and endPostion on every step. When the
 * 0.5 second tween completes, a coroutine raises the "FinishTaskImage" event with the path index
 * and the food count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using XLua;

[Hotfix]
public class FinishTaskImage : MonoBehaviour
{
    public Image FoodImage;
    /// <summary>
    /// Control points for path 0. Their z is 0 here, and InitPos.z is added when they are used, so
    /// the curve stays at the start's depth.
    /// </summary>
    Vector3 point1 = new Vector3(0.5f, 2.29f,0f);
    Vector3 point2 = new Vector3(1.25f, 0,0f);
    Vector3 point3 = new Vector3(0, 4.16f,0f);
    Vector3 point5 = new Vector3(.39f, 1.9f,0f);
    private Vector3 endPostion;
    private int endIndex;
    private Vector3 InitPos;
    private int foodNum;
    float _percent = 0f;
    float _percent2 = 0f;
    float _percent1 = 0f;
    float percent
    {
        get
        {
            return _percent;
        }
        set
        {
            // Each tween step passes a value from 0 to 1 into Bezier.GetPoint with InitPos as the
            // first point. The icon's position therefore comes from the curve, and the stored
            // backing field is not what places it.
            transform.position = Bezier.GetPoint(InitPos, point1 + new Vector3(0, 0, InitPos.z), point2 + new Vector3(0, 0, InitPos.z), point3 + new Vector3(0, 0, InitPos.z), endPostion, point5 + new Vector3(0, 0, InitPos.z), value);
        }
    }

    float percent2
    {
        get
        {
            return _percent2;
        }
        set
        {
            transform.position = Bezier.GetPoint(InitPos, new Vector3(1.95f, 2.29f, InitPos.z), new Vector3(1.89f, 0f, InitPos.z), new Vector3(2.14f, 4.16f, InitPos.z), endPostion, new Vector3(2.37f, 1.9f, InitPos.z), value);
        }
    }


    float percent1
    {
        get
        {
            return _percent1;
        }
        set
        {
            transform.position = Bezier.GetPoint(InitPos, new Vector3(1.1f, 2.29f, InitPos.z), new Vector3(1.56f, 0f, InitPos.z), new Vector3(1.11f, 4.16f, InitPos.z), endPostion, new Vector3(1.28f, 1.9f, InitPos.z), value);
        }
    }
    void Awake()
    {
        // Requires a child named "Icon". Without one, Find returns null and this line throws.
        FoodImage = transform.Find("Icon").gameObject.GetComponent<Image>();
        FoodImage.gameObject.SetActive(true);
    }


    public void SetImage(Sprite sprite)
    {
        FoodImage.sprite = sprite;
        FoodImage.SetNativeSize();
    }

    public void SetInitPostion(Vector3 _initPos)
    {
        this.InitPos = _initPos;
        transform.position = _initPos;
    }

    public void SetEndPosition(Vector3 _endPos, int index)
    {
        this.endPostion = _endPos;
        this.endIndex = index;
    }

    public void SetTaskImage(int num)
    {
        foodNum = num;
        // Index values other than 0, 1 or 2 start no tween, so TweenComplete never runs for them,
        // but the sound below still plays.
        if (endIndex == 0)
        {
            DOTween.To(() => this.percent, (x) => this.percent = x, 1, 0.5f).OnComplete(this.TweenComplete);
        }
        else if (endIndex == 1)
        {
            DOTween.To(() => this.percent1, (x) => this.percent1 = x, 1, 0.5f).OnComplete(this.TweenComplete);
        }
        else if (endIndex == 2)
        {
            DOTween.To(() => this.percent2, (x) => this.percent2 = x, 1, 0.5f).OnComplete(this.TweenComplete);
        }
        AudioPlayer.Play("unionTask_foodFly.mp3");
    }

    private void TweenComplete()
    {
        CoroutineProxy.Start(HideTran());
    }

    public void ResetData()
    {
        StopAllCoroutines();
        this.gameObject.SetActive(false);
    }

    IEnumerator HideTran()
    {
        // The key is the path index and the value is the food count passed to SetTaskImage.
        KeyValuePair<int, int> pair = new KeyValuePair<int, int>(endIndex, foodNum);
        EventCenter.Invoke("FinishTaskImage", pair);
        transform.gameObject.SetActive(false);
        yield return new WaitForEndOfFrame();
    }
}
