using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

[ExecuteInEditMode]
public class BackedGISaver : MonoBehaviour {
  public int islandId;
  void Start() {
    if (islandId == 0) {
      Debug.LogError("请在Island的BackedGISaver组件上设置islandId.");
      return;
    }

    Debug.Log("[重要提示]:Island的BackedGISaver组件上设置的islandId为" + islandId + ", 请确保其正确.否则Lightmap的AssetBundle Label 将不能被正确设置.");
  }
}
