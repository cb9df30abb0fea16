/*
 * Builds one controller object, placed 1000 units up under Pet.root on first Instance access, that
 * renders each pet id through its own camera copied from a loaded prefab. Three dictionaries keyed
 * by id hold the camera object, its PetShow component and the texture to display, and NewPet fills
 * all three together, so it runs before any lookup. getPetShow returns a per-pet texture, while
 * DrawPet instead aims one shared depth-clearing camera at the pet. On Logout the object is
 * destroyed and the singleton cleared, so the next Instance access builds a fresh one.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Pets camera controller
/// </summary>
public class PetCameraController : MonoBehaviour {
    static PetCameraController s_cameracontroller;

    /// <summary>
    /// AddComponent runs Awake at once, so the dictionaries and draw camera exist before the
    /// instance is returned.
    /// </summary>
    public static PetCameraController Instance {
        get {
			if (s_cameracontroller == null) {
				var go = new GameObject ("PetCameraController");
				s_cameracontroller = go.AddComponent<PetCameraController> ();
			}
            return s_cameracontroller;
        }
    }

    Dictionary<int, GameObject> petCameras;
	Dictionary<int, PetShow> pets;
	Dictionary<int, Texture> petTextures;
	Camera drawCam;
    /// <summary>
    /// Only grows, giving each new camera a unique name and an x offset 30 units from the previous
    /// one: the third pet added (count 2) sits at local x 60.
    /// </summary>
    int count;
	GameObject prefab;

	void Awake(){
		count = 0;
        petCameras = new Dictionary<int, GameObject>();
		pets = new Dictionary<int, PetShow> ();
        petTextures = new Dictionary<int, Texture>();
        transform.position = Vector3.up * 1000;
        // Keeping the world position while reparenting leaves the controller at the 1000-unit
        // height set just above.
        transform.SetParent(Pet.root, true);
		drawCam = new GameObject ("draw").AddComponent<Camera> ();
		drawCam.clearFlags = CameraClearFlags.Depth;
        drawCam.depth = 2;
		drawCam.transform.eulerAngles = new Vector3 (8.2f, 0, 0);
		drawCam.transform.SetParent (transform, true);
		drawCam.enabled = false;
		EventCenter.AddListener ("Logout", OnLogout);
	}
	void OnLogout(object obj){
		// The listener is removed before the destroy so the event no longer calls into a destroyed
		// controller.
		EventCenter.RemoveListener ("Logout", OnLogout);
        Destroy(s_cameracontroller.gameObject);
		s_cameracontroller = null;
	}
    private void AddPet(int id, bool isLarge)
    {
        RenderTexture rt;
        if (isLarge)
        {
            rt = new RenderTexture(512, 512, 24);
        }
        else
        {
            rt = new RenderTexture(256, 256, 24);
        }
        rt.name = "PetCamera" + count;

        if(prefab == null)
        {
            prefab = GameAssets.Load<GameObject>(AssetPath.GetPetCamera());
        }
        GameObject go = Instantiate(prefab);
        go.transform.SetParent(transform, false);
        go.name = "PetCamera" + count;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = new Vector3(30 * count, 0, 0);
        var cam = go.GetComponent<Camera>();
        // Any texture the prefab camera already carries is destroyed before the new one is
        // assigned.
        if (cam.targetTexture) DestroyImmediate(cam.targetTexture);
        cam.targetTexture = rt;
        petCameras.Add(id, go);
        count++;
    }
    /// <summary>
    /// Get pet show.
    /// </summary>
    /// <returns>The pet show.</returns>
    /// <param name="id">Identifier.</param>
    /// <param name="isLarge">If set to <c>true</c> is large.</param>
    public Texture getPetShow(int id, bool isLarge = false)
    {
        NewPet(id, isLarge);
        petCameras[id].SetActive(true);
        petCameras[id].GetComponent<Camera>().enabled = true;
        pets[id].ResetPetPost(false, default(Vector3));
        PlayMotion(id, motionType.idle);
        return petTextures[id];
    }
	public void DrawPet(int id, bool showTailEffect = false, Vector3 offest = default(Vector3))
    {
        NewPet(id, false);
        var cam = petCameras[id].transform;
        // Places the shared camera 8 units behind the pet camera along its forward axis; its
        // rotation stays at the tilt set in Awake.
        drawCam.transform.position = cam.position - cam.forward * 8;
        cam.gameObject.SetActive(true);
        // The pet camera object stays active but stops rendering, so only the shared camera draws
        // this pet.
        cam.GetComponent<Camera> ().enabled = false;
		pets [id].ResetPetPost (true, offest);
		drawCam.enabled = true;
		if(showTailEffect) pets[id].ShowTailEffect ();
    }
	public void HideDraw(bool anim = false){
		// With anim true only tail effects are removed and the shared camera keeps rendering.
		if (anim) {
			foreach (var item in pets.Values) {
				item.DestoryTailEffect ();
			}
		} else {
			drawCam.enabled = false;
		}
	}
    private void NewPet(int id, bool isLarge)
    {

        if (petCameras.ContainsKey(id))
        {
            var height = petCameras[id].GetComponent<Camera>().targetTexture.height;
            // Textures are only ever 256 or 512 high; for example, an id first created small and
            // later requested large gets a new 512 texture, which also replaces its stored
            // texture.
            if ((isLarge == true && height == 256) || (isLarge == false && height == 512))
            {
                ResetImgSize(petCameras[id].GetComponent<Camera>(), isLarge);
                petTextures[id] = petCameras[id].GetComponent<Camera>().targetTexture;
            }
        }
        else
        {
            AddPet(id, isLarge);
            GameObject go = petCameras[id];
            pets.Add(id, go.GetComponent<PetShow>());
            var tempTexture = pets[id].SetPetShow(id, go);
            petTextures.Add(id, tempTexture);
        }
    }
    private void ResetImgSize(Camera cam,bool isLarge)
    {
        if (isLarge == true)
        {
            cam.targetTexture = new RenderTexture(512, 512, 24);
        }
        else
        {
            cam.targetTexture = new RenderTexture(256, 256, 24);
        }
    }
    public void ResetCameraState()
    {
        foreach(var cam in petCameras.Values)
        {
            cam.SetActive(false);
        }
    }

    private void PlayMotion(int id, motionType type)
    {
        // Returns quietly if the pet is missing or inactive; motion values without a case do
        // nothing.
        if (!pets.ContainsKey(id) || pets[id].pet == null || !pets[id].pet.gameObject.activeSelf)
            return;
        var p = pets[id].pet;
        switch (type)
        {
            case motionType.idle:
                p.PlayIdleMotion();
                break;
            case motionType.swim:
                p.PlaySwimMotion();
                break;
            case motionType.happy:
                p.PlayHappyMotion();
                break;
            case motionType.special:
                p.PlaySpecialMotion();
                break;

        }
    }
}
