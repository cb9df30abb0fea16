using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a player's sex as one of two icons on its Image.
/// </summary>
[RequireComponent(typeof(Image))]
public class SexClassify : MonoBehaviour
{
    /// <summary>
    /// The server's "m" is male (0); anything else is female (1).
    /// </summary>
    public enum Sex
    {
        male = 0,
        female = 1,
    }

    public Sprite maleSprite;
    public Sprite femaleSprite;

    public void SetSex(Sex sex)
    {
        GetComponent<Image>().sprite = sex == Sex.male ? maleSprite : femaleSprite;
    }
}
