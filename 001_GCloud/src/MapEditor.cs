using System;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

[ExecuteInEditMode]
public class MapEditor : MonoBehaviour {
  [Range(1, 100)]
  public float mapIndex = 8;
  public Transform bigMap;
  public Transform islands;

  private float mRotation;

  void Update() {
  }

  private float startEulerAngles = 2.600044f;
  private float perEulerAngles = 9.6154f;

  private float rotation {
    get {
      return mRotation;
    }

    set {
      if (mRotation != value) {
        mRotation = value;
        bigMap.localEulerAngles = mRotation * Vector3.right;
        islands.localEulerAngles = mRotation * Vector3.right;
      }
    }
  }
}
