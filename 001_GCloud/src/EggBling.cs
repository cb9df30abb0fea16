/*
 * Animates a set of UI sparkles. Each one spins every frame at its own random speed and repeats a
 * cycle of jumping to a random spot, fading in and fading out. The CanvasGroups and speeds are set
 * up once, on the first enable. Each enable then starts one fade cycle per sparkle.
 */
using UnityEngine;
using Holoville.HOTween;
using UnityEngine.UI;
using XLua;

[Hotfix]
public class EggBling : MonoBehaviour {

    public RectTransform[] blings;

    private CanvasGroup[] groups;

    private float[] speeds;

    void OnEnable()
    {
        //从新获取各个闪光的canvasgroup
        if(groups == null)
        {
            // Built only when groups is still null, so later enables keep the same speeds; every
            // blings entry must carry a CanvasGroup, since its alpha is set straight away.
            groups = new CanvasGroup[blings.Length];
            speeds = new float[blings.Length];
            for(int i = 0; i < groups.Length; i++)
            {
                groups[i] = blings[i].GetComponent<CanvasGroup>();
                groups[i].alpha = 0;
                // Spin rate in degrees per second, so with a speed of 30 a sparkle turns a full
                // circle in 12 seconds.
                speeds[i] = Random.Range(25f, 35f);
            }
        }

        //轮流闪
        for (int i = 0; i < blings.Length; i++)
            Show(i);
    }

    void Update()
    {
        for(int i = 0; i < blings.Length; i++)
        {
            RectTransform rt = blings[i];
            rt.localEulerAngles += Vector3.forward * speeds[i] * Time.deltaTime;
        }
    }

    private void Show(int index)
    {
        groups[index].alpha = 0;
        // A random point within 110 units of the anchor, so each cycle the sparkle appears
        // somewhere new.
        blings[index].anchoredPosition = Random.insideUnitCircle * 110;

        //淡入淡出每个闪光
        HOTween.To(groups[index], Random.Range(1f, 2f), new TweenParms().
            Prop("alpha", 1).OnComplete(delegate
        {
            // The fade-out is chained in the fade-in's completion callback, and each fade lasts
            // its own random 1 to 2 seconds.
            HOTween.To(groups[index], Random.Range(1f, 2f), new TweenParms().
                Prop("alpha", 0).OnComplete(delegate
           {
               //淡入淡出结束后再次点亮
               if(gameObject.activeInHierarchy)
                   Show(index);
           }));
        }));
    }
	

}
