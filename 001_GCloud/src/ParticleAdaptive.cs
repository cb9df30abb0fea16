/*
 * Scales a particle effect in Awake by the screen's width-to-height ratio, through a
 * ParticleScaler that is found or added on the same object; the none type leaves the effect alone.
 */
using UnityEngine;

public class ParticleAdaptive : MonoBehaviour
{


    public enum Type
    {
        Addaptive,//原来是0
        MatchWidth, //原来是1
        none
    }

    public bool AlsoScaleGameobject = false;

    public Type type;


    void Awake()
    {
        if (type == Type.MatchWidth)
            MatchWidth(gameObject);

        if (type == Type.Addaptive)
            MatchWidthAndHight(gameObject);
    }

    /// <summary>
    /// 粒子特效大小调整根据屏幕矩形
    /// </summary>
    /// <param name="go"></param>

    public void MatchWidth(GameObject go)
    {
        var targetResolution = (Vector3)ScreenAdaptive.GetResolution();
        ParticleScaler pps = go.transform.GetComponent<ParticleScaler>();
        if (pps == null)
            pps = go.AddComponent<ParticleScaler>();
        //0.6666
        //财宝模块特效自适应去掉致歉系数 原来系数0.8418
        pps.particleScale *= (targetResolution.x / targetResolution.y) / 0.6666667f; //defualt screen resolution
    }


    /// <summary>
    /// 粒子特效大小调整根据屏幕矩形
    /// </summary>
    /// <param name="go"></param>
    public void MatchWidthAndHight(GameObject go)
    {
        var targetResolution = (Vector3)ScreenAdaptive.GetResolution();
        ParticleScaler pps = go.transform.GetComponent<ParticleScaler>();
        if (pps == null)
            pps = go.AddComponent<ParticleScaler>();
        pps.alsoScaleGameobject = AlsoScaleGameobject;

        //0.6666
        //财宝模块特效自适应去掉致歉系数 原来系数0.8418

        //是否宽高比较小 ，值越大宽度越宽
        if (targetResolution.x / targetResolution.y / 0.6666667f > 1)
        {
            // Screens wider than 2:3, where x/y over 0.6666667 is above 1, get a fixed scale of 1.
            pps.ChangeScale(1);
            
        }
        else
        {
            // Narrower screens get particleScale times the same factor; e.g. 1080 by 1920 gives
            // about 0.84 of it.
            pps.ChangeScale(pps.particleScale * (targetResolution.x / targetResolution.y) / 0.6666667f); //defualt screen resolution
        }
    }

}
