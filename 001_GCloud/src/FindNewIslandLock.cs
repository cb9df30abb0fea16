/*
 * Turns on a locked island's placeholder and shadow and prepares an unlock effect that
 * NewIslandShowAnim later moves to the island and shows.
 */
using UnityEngine;

public class FindNewIslandLock : MonoBehaviour {

	public GameObject emptyIslandMode; 
	public GameObject Shadow; 
	public GameObject emptyIslandEffectPrefab; 
    private GameObject emptyIslandEffect;

	private void Awake(){
		emptyIslandMode.SetActive (true);
		Shadow.SetActive (true);
		InitUnLockEffect ();
	}

    private void OnDestroy()
    {
        Release();
    }

    #region emptyIslandLock effect

    void InitUnLockEffect() {
        // The effect is created without a parent, so it outlives this object unless Release
        // destroys it; OnDestroy calls Release for that.
        emptyIslandEffect = Instantiate<GameObject>(emptyIslandEffectPrefab);
        emptyIslandEffect.SetActive(false);
    }

    /// <summary>
    /// Plays the unlock effect where the locked island stands.
    /// </summary>
    public void NewIslandShowAnim() {
        emptyIslandEffect.transform.position = transform.position;
        emptyIslandEffect.SetActive(true);
    }

    public void Release() {
        if (emptyIslandEffect != null)
        {
            Destroy(emptyIslandEffect);
        }
    }
    #endregion
}
