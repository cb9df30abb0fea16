/*
 * Lazily instantiates one shared canvas from the global prefab, keeps it across scene loads, and
 * returns the cached RectTransform afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 所有Canvas的父级，保证只存在一个
/// </summary>
public class CanvasSingleton : MonoBehaviour {
	private static RectTransform canvas;
	public static RectTransform GetCanvas() {
		if (canvas == null) {
            if (null == Global.assets.globalCanvasPrefab)
            {
                Debug.LogError("Global.assets.globalCanvasPrefab is NULL!");
                // Nothing is cached here, so later calls retry and log again.
                return null;
            }
            canvas = Instantiate(Global.assets.globalCanvasPrefab).GetComponent<RectTransform>();
			DontDestroyOnLoad(canvas.gameObject);
		}
		return canvas;
	}
}
