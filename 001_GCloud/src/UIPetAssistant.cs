/*
 * Button handler that opens the assistant and starts the stored UIPet's show-pet coroutine, unless
 * the pet guide is running; SetUIPet must be called before any click.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIPetAssistant : MonoBehaviour
{
	private UIPet _uiPetBG;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

	public void SetUIPet(UIPet uiPet)
	{
		_uiPetBG = uiPet;
    }
   
	private void OnClick()
	{
		if (GuideMgr.Instance.IsGuideingById(GuideID.Pet))
			return;

		StartCoroutine(UIAssistant.Init(SharkAssistant.Scene.none));
		StartCoroutine(_uiPetBG.Wait4ShowPet());
		AudioPlayer.Play("UIClick.mp3");
	}
}
