/*
 * Replaces its Image's sprite at Start with one loaded from GameAssets.LocalizationPath plus
 * spriteName, then resizes the Image to the sprite's native size. A sprite that fails to load
 * leaves the Image unchanged. Outside the editor, the component destroys itself afterwards.
 */
using UnityEngine.UI;
using UnityEngine;

[RequireComponent(typeof(Image))]
public class LocalizationSprite : MonoBehaviour
{
    public string spriteName;

    void Start ()
    {
        if(string.IsNullOrEmpty(spriteName))
        {
            Debug.LogWarning("Sprite name is empty.");
        }
        else
        {
            Image image = GetComponent<Image>();
            SetSprite(image, spriteName);

        }

        if (!Application.isEditor)
        {
            Destroy(this);
        }
    }

    public static void SetSprite(Image image, string spriteName)
    {
        Sprite sprite = GameAssets.Load<Sprite>(GameAssets.LocalizationPath + spriteName);
       
        if (sprite != null)
        {
            image.sprite = sprite;
            image.SetNativeSize();
        }
    }
}
