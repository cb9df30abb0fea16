/*
 * Loads the background prefab once, parents it under this object, combines its "YuanJing" child
 * for static batching, then disables this component.
 */
using UnityEngine;
using System.Collections;

public class Background : MonoBehaviour {
    GameObject go; 

    public IEnumerator Initialize(){
		// The null check turns repeated calls into no-ops once the background exists.
		if(go == null){
            GameAssetRequest request = GameAssets.LoadAsync<GameObject>("Common/Scene/Background"); yield return request;
			GameObject prefab = request.asset as GameObject;
			go = (GameObject)Instantiate (prefab);
            go.transform.SetParent(transform);
            StaticBatchingUtility.Combine(go.transform.FindChild("YuanJing").gameObject);
			enabled = false;
		}
	}
}
