/*
 * Hides the assigned child each time this object is enabled and shows it again after delayTime
 * seconds.
 */
using UnityEngine;

public class Delay : MonoBehaviour {
  public GameObject child;
  public float delayTime = 1f;

  private void OnEnable() {
    if (this.child != null) {
      this.child.SetActive(false);
      Invoke("DelayFunc", this.delayTime);
    }
  }

  private void DelayFunc() {
    this.child.SetActive(true);
  }
}
