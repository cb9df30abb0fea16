/*
 * Popup for picking a nickname and an avatar index. Initialize must finish as a coroutine first,
 * or Show returns null. ShowInternal opens the popup, resets head to 0 and fills both fields from
 * the user data. It then starts an animation that steps head upward until it reaches the last
 * index or the user steps manually. The head setter wraps out-of-range values and broadcasts
 * "head/N" to the children, and OnSave writes the head and the nick back.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using XLua;

public class ChangeNickPanel : MonoBehaviour {
  static ChangeNickPanel mInstance;
  public InputField inputField;
  public Text placeholder;
  int totalCount;
  int mHead;
  bool stopAnimation;
  Popup popup;
  
  [LuaHotfix]
  void Awake() {
    popup = this.GetComponentInChildren<Popup>();
  }

  [LuaHotfix]
  public static IEnumerator Initialize() {
    if (mInstance == null) {
      var request = Resources.LoadAsync<GameObject>("Prefabs/NewbieGuide/ChangeNickPanel");
      yield return request;
      var prefab = request.asset as GameObject;
      var go = GameObject.Instantiate(prefab);
      mInstance = go.GetComponent<ChangeNickPanel>();
    }
  }

  [LuaHotfix]
  public static GameObject Show() {
    if (mInstance != null) {
      mInstance.StartCoroutine(mInstance.ShowInternal());
      return mInstance.gameObject;
    }
    return null;
  }

  [LuaHotfix]
  public IEnumerator ShowInternal() {
    // totalCount is the highest allowed index, so 10 heads give indexes 0..7.
    totalCount = Global.assets.heads.Length - 3;
    yield return popup.Show();
    // If mHead is already 0, the setter returns early and no broadcast is sent.
    head = 0;
    placeholder.text = Global.userData.nick;
    inputField.text = Global.userData.nick;
    stopAnimation = false;
    StartCoroutine(HeadAnimation());
  }

  [LuaHotfix]
  public IEnumerator HeadAnimation() {
    while (true) {
      yield return new WaitForSeconds(0.05f);
      // With totalCount 7, the animation takes 7 steps of 0.05s each, about 0.35s.
      if (stopAnimation == true || head == totalCount) {
        yield break;
      }
      ++head;
    }
  }

  [LuaHotfix]
  public void PreviousHead() {
    // Any manual step cancels the auto-advance.
    stopAnimation = true;
    --head;
  }

  [LuaHotfix]
  public void NextHead() {
    stopAnimation = true;
    ++head;
  }

  [LuaHotfix]
  public void OnSave() {
    var str = inputField.text.Trim();
    // A blank or whitespace-only entry keeps the current nick.
    if (string.IsNullOrEmpty(str)) {
      str = Global.userData.nick;
    }
    Global.userData.head = mHead;
    Global.userData.nick = str;
    StartCoroutine(popup.Hide());
  }

  [LuaHotfix]
  int head {
    get { return mHead; }
    set {
      // Out-of-range values wrap, so -1 becomes totalCount and totalCount+1 becomes 0.
      if (value < 0) {
        value = totalCount;
      }
      else if (value > totalCount) {
        value = 0;
      }
      if (mHead == value) {
        return;
      }
      mHead = value;
      if (popup.gameObject.activeSelf) {
        BroadcastMessage("updateData", Utils.Hash("head", "head/" + mHead));
      }
    }
  }
}
