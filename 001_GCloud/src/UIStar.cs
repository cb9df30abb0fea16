/*
 * Shows the player's star count in this object's Text and refreshes it on each "StarChanged"
 * event.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStar : MonoBehaviour
{
	private Text text;
    void Start()
    {
		text = GetComponent<Text>();
		EventCenter.AddListener("StarChanged", OnStarChanged);
    }

	void OnStarChanged(object args)
	{
		text.text = Global.userData.stars.ToString();
	}

	void OnDestroy()
	{
		EventCenter.RemoveListener("StarChanged", OnStarChanged);
	}
}
