/*
 * Replaces its Image's sprite at Start with one loaded from GameAssets.PlatformPath plus
 * spriteName, then sizes it natively. A failed load leaves the Image unchanged. Outside the
 * editor, the component destroys itself after Start.
 */
using UnityEngine.UI;
using UnityEngine;

[RequireComponent(typeof(Image))]
public class PlatformSprite : MonoBehaviour
{
    public string spriteName;

    void Start()
    {
        if (string.IsNullOrEmpty(spriteName))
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
        Sprite sprite = GameAssets.Load<Sprite>(GameAssets.PlatformPath + spriteName);
        if (sprite != null)
        {
            image.sprite = sprite;
            image.SetNativeSize();
        }
    }
}
