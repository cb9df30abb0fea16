/*
 * Holds the images and text labels for a puzzle detail reward's coin, spin and rsc parts.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPuzzleDetailReward : MonoBehaviour
{
    public Image coinImg;
    public Image spinImg;
    public Image rscImg;
    public Text coinText;
    public Text spinText;
    public Text rscText;
}
