/*
 * Spawns an island-specific pet model under this object when it awakes, and makes that pet play
 * its happy motion when OnAnimComplete is called.
 */
using UnityEngine;

public class GiftItemPetsController : MonoBehaviour
{
    GameObject currentGiftItemPet = null;
    private void Awake()
    {
        // Only islands 2 and 4 get a pet; any other island leaves currentGiftItemPet null, which
        // the early return and the OnAnimComplete check rely on.
        switch (Global.islandData.islandId)
        {
            case 2:
                currentGiftItemPet = Instantiate<GameObject>(Pet.GetModel((int)PetInfo.KeyCode.India));
                currentGiftItemPet.transform.localScale = 0.7f * Vector3.one;
                currentGiftItemPet.transform.localPosition = new Vector3(-0.053f, 0.2f, -0.005f);
                break;
            case 4:
                currentGiftItemPet = Instantiate<GameObject>(Pet.GetModel((int)PetInfo.KeyCode.Egypt));
                currentGiftItemPet.transform.localScale = 0.31f * Vector3.one;
                currentGiftItemPet.transform.localPosition = new Vector3(-0.109f, 0.321f, -0.009f);
                currentGiftItemPet.transform.localEulerAngles = Vector3.up * 55f;
                break;
            default:
                break;
        }
       
        if (currentGiftItemPet == null)
        {
            return;
        }
        
        // Passing false keeps the local scale, position and rotation set above as offsets from
        // this object.
        currentGiftItemPet.transform.SetParent(this.transform, false);
        currentGiftItemPet.SetActive(true);
    }
    public void OnAnimComplete()
    {
        if (currentGiftItemPet != null)
            currentGiftItemPet.GetComponentInChildren<PetModel>().PlayHappyMotion();
    }
}
