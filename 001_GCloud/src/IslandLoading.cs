using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loading mark shown over an island whose bundle is still loading, with an optional progress
/// bar.
/// </summary>
public class IslandLoading : MonoBehaviour
{
    [SerializeField]
    private Slider progressBar;
    [SerializeField]
    private Text progressText;

    public float progress
    {
        get { return progressBar.value; }
        set
        {
            progressBar.value = value;
            if (progressText != null)
                progressText.text = Mathf.FloorToInt(value * 100) + "%";
        }
    }

    public bool progressActive
    {
        get { return progressBar.gameObject.activeSelf; }
        set { progressBar.gameObject.SetActive(value); }
    }
}
