/*
 * If the image's sprite has a split alpha texture, switches its rendering material to UI/Default
 * and clears _AlphaTex.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetAlphaTexture : MonoBehaviour
{
	void Start()
	{
		var image = GetComponent<Image>();
		if (image.sprite != null && image.sprite.associatedAlphaSplitTexture != null && image.materialForRendering != null)
		{
			image.materialForRendering.shader = Shader.Find("UI/Default");
			image.materialForRendering.SetTexture("_AlphaTex", null);
		}
	}
}
