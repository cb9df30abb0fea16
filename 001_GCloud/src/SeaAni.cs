/*
 * Scrolls the sea texture vertically over time and picks a tint for the _Lightness colour once, in
 * Awake, from the local hour.
 */
using UnityEngine;
using XLua;

[Hotfix]
public class SeaAni : MonoBehaviour
{
    Material mat;
	public Vector2 scroll = new Vector2();

	public Color baitian;
	public Color huanghun;
	public Color wanshang;

	void Awake () {
        mat = Utils.GetSharedMaterial(transform.GetComponent<MeshRenderer>()); 
        SetSeaColor_ByTime();
    }

	void Update () {
		float time = Time.timeSinceLevelLoad;
		// IEEERemainder keeps the offset within ±scroll.y/2 so it wraps instead of growing, e.g.
		// scroll (0.1, 1) at t = 7 s gives 0.7, which becomes -0.3.
		mat.SetTextureOffset("_MainTex", new Vector2(0, 1 * (float)System.Math.IEEERemainder(time * scroll.x, scroll.y)));
    }

    void SetSeaColor_ByTime()
    {
        // With the +1 shift, local hours 6–16 count as day, 17–20 as dusk and the rest as night.
        int hour = System.DateTime.Now.Hour + 1;
        if (hour > 6 && hour < 18)
        {
            mat.SetColor("_Lightness", baitian);
        } 
        else if (hour >= 18 && hour <= 21) {
            mat.SetColor("_Lightness", huanghun);
        } 
        else {
            mat.SetColor("_Lightness", wanshang);
        }
    }
}
