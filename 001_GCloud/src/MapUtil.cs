/*
 * Static helpers for the world map. Coroutines load prefabs through GameAssets and hand back the
 * request with the prefab, a clone or a component. Other helpers clone a template under the
 * template's own parent, and island lookups clamp ids against the player's highest island. It also
 * estimates how much island map data is still to download and offers null-tolerant setters for UI
 * text, colors, buttons and active states. Android back entries are raised through EventCenter as
 * a BackInfo carrying the window name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class MapUtil
{
    /// <summary>
    /// For a null or empty path this does nothing and never calls onComplete. Otherwise it waits
    /// for the load and passes the request with its asset cast to GameObject, which is null if the
    /// asset is not one.
    /// </summary>
    public static IEnumerator LoadGameAssetsPrefab(string assetPath, Action<GameAssetRequest, GameObject> onComplete)
    {
        if (!string.IsNullOrEmpty(assetPath))
        {
            var request = GameAssets.LoadAsync<GameObject>(assetPath);
            yield return request;
            var prefab = request.asset as GameObject;
            if (onComplete != null)
                onComplete(request, prefab);
        }
    }

    /// <summary>
    /// Hands onComplete a clone of the loaded prefab. When the prefab is null, no clone is made and
    /// onComplete is not called.
    /// </summary>
    public static IEnumerator LoadGameAssets(string assetPath, Action<GameAssetRequest, GameObject> onComplete)
    {
        yield return LoadGameAssetsPrefab(assetPath, (request, prefab) =>
        {
            if (prefab != null)
            {
                var t = GameObject.Instantiate(prefab);
                if (onComplete != null)
                {
                    onComplete(request, t);
                }
            }
        });
    }

    /// <summary>
    /// Instantiates the loaded prefab and passes the clone's component of type T to onComplete,
    /// which gets null if the clone has no such component.
    /// </summary>
    public static IEnumerator LoadGameAssetsScript<T>(string assetPath, Action<GameAssetRequest, T> onComplete)
    {
        if (!string.IsNullOrEmpty(assetPath))
        {
            var request = GameAssets.LoadAsync<GameObject>(assetPath);
            yield return request;
            var prefab = request.asset as GameObject;
            var script = GameObject.Instantiate(prefab);
            if (onComplete != null)
                onComplete(request, script.GetComponent<T>());
        }
    }

    /// <summary>
    /// 显示安卓返回
    /// </summary>
    public static void PushAndroidBackInfo(string name, UnityEngine.Events.UnityAction backCallback)
    {
        // The name identifies the entry, and backCallback is stored as the entry's close action.
        var data = new BackInfo(name);
        data.close = backCallback;
        EventCenter.Invoke("WindowChange", data);
    }

    /// <summary>
    /// 隐藏安卓返回
    /// </summary>
    public static void PopAndroidBackInfo(string name)
    {
        var data = new BackInfo(name);
        // Only the name is sent; no close callback is attached here.
        EventCenter.Invoke("CloseWindow", data);
    }

    public static int GetSceneNumFromIslandNum(int islandId)
    {
        // Clamps the id to the range 1 to maxIslandId before the lookup. With a max of 8, an id of
        // 12 becomes 8, and an id of 0 or below becomes 1.
        islandId = islandId <= Global.userData.maxIslandId ? islandId : Global.userData.maxIslandId;
        islandId = islandId > 0 ? islandId : 1;
        return AssetBundleManager.GetIslandAsset(islandId).sceneIndex;
    }

    public static int GetMaxIslandId(ToMapType toMapType)
    {
        // Adds one only for FindNewIsland, so the island about to be found is included. For
        // example, current island 5 gives 6.
        var islandId = CSharpSingleton<MapDataManager>.Instance.CurrentIslandId + (toMapType != ToMapType.FindNewIsland ? 0 : 1);
        return islandId;
    }

    public static void ResetParentAndTransformToRaw(GameObject obj, GameObject parent)
    {
        var tr = obj.transform;
        // Passing false keeps the local values rather than the world position, and the next lines
        // reset them to identity under the new parent.
        tr.SetParent(parent.transform, false);
        tr.localPosition = Vector3.zero;
        tr.localScale = Vector3.one;
        tr.localEulerAngles = Vector3.zero;
    }

    /// <summary>
    /// Replaces objArr with a new array of clones of prefab, named namePrefix plus the index
    /// (Item0, Item1, ...) and placed under the prefab's own parent, so prefab needs a parent.
    /// </summary>
    public static void DuplicateGameObjectToArray(ref GameObject[] objArr, int length, GameObject prefab, string namePrefix, Action<GameObject> onCreateItem = null)
    {
        objArr = new GameObject[length];
        for (var i = 0; i < length; i++)
        {
            objArr[i] = GameObject.Instantiate(prefab);
            objArr[i].name = namePrefix + i;
            MapUtil.ResetParentAndTransformToRaw(objArr[i], prefab.transform.parent.gameObject);
            if (onCreateItem != null) onCreateItem(objArr[i]);
        }
    }

    /// <summary>
    /// Works like DuplicateGameObjectToArray, but stores each clone's component of type T and
    /// passes the index to the callback.
    /// </summary>
    public static void DuplicateMonoBehaviourToArray<T>(ref T[] objArr, int length, GameObject prefab, string namePrefix, Action<int, T> onCreateItem = null)
    {
        objArr = new T[length];
        for (var i = 0; i < length; i++)
        {
            var ob = GameObject.Instantiate(prefab);
            ob.name = namePrefix + i;
            MapUtil.ResetParentAndTransformToRaw(ob, prefab.transform.parent.gameObject);
            objArr[i] = ob.GetComponent<T>();
            if (onCreateItem != null) onCreateItem(i, objArr[i]);
        }
    }

    /// <summary>
    /// Clones prefab beside itself under the same parent, with its local transform reset.
    /// </summary>
    public static GameObject InstantiateObjectAndSetToRaw(GameObject prefab, Action<GameObject> onCreateItem = null)
    {
        var obj = GameObject.Instantiate(prefab);
        MapUtil.ResetParentAndTransformToRaw(obj, prefab.transform.parent.gameObject);
        if (onCreateItem != null) onCreateItem(obj);
        return obj;
    }

    public static int GetUnlockIslandCountInCurrentScene()
    {
        // The current island's scene gives the highest island id it holds, capped by the player's
        // highest island. For example, scene max 10, player max 8 and current island 5 give 3.
        var sceneIndex = GetSceneNumFromIslandNum(Global.islandData.islandId);
        var maxIslandId = AssetBundleManager.GetSceneAsset(sceneIndex).maxIslandId;
        maxIslandId = maxIslandId > Global.userData.maxIslandId ? Global.userData.maxIslandId : maxIslandId;
        return maxIslandId - Global.islandData.islandId;
    }

    public static bool NeedShowResDownloadConfirm(int maxIslandId)
    {
        // Asks for confirmation only when more than three island map bundles still need
        // downloading and the device is on mobile data.
        return GetNeedLoadResourceCount(maxIslandId) > 3 && IsCarrierDataNetwork();
    }

    public static string GetNeedLoadResourceSize(int maxIslandId)
    {
        // Estimates 3.5 MB per bundle to one decimal place, so 4 bundles give 14.0M.
        return (GetNeedLoadResourceCount(maxIslandId) * 3.5f).ToString("F1") + "M";
    }

    static int GetNeedLoadResourceCount(int maxIslandId)
    {
        var count = 0;
        // Checks islands 1 through maxIslandId inclusive and counts those whose map bundle still
        // needs downloading.
        for (var i = 0; i < maxIslandId; i++)
        {
            var islandId = i + 1;
            var islandAsset = AssetBundleManager.GetIslandAsset(islandId);
            if (AssetBundleManager.NeedDownload(islandAsset.mapAssetBundle))
            {
                count++;
            }
        }
        return count;
    }

    static bool IsCarrierDataNetwork()
    {
        return Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork;
    }

    public static void SetTextSafe(Text textComponent, string text)
    {
        if (textComponent != null)
        {
            // Prefixing string.Empty turns a null text into an empty string.
            textComponent.text = string.Empty + text;
        }
    }

    public static void SetTextColorSafe(Text textComponent, string colorText)
    {
        if (textComponent != null)
        {
            textComponent.color = Utils.GetColorByHex(colorText);
        }
    }

    public static void AddButtonClickListenerSafe(Button button, UnityEngine.Events.UnityAction call)
    {
        if (button != null)
        {
            button.onClick.AddListener(call);
        }
    }

    public static void RemoveButtonClickListenerSafe(Button button, UnityEngine.Events.UnityAction call)
    {
        if (button != null)
        {
            button.onClick.RemoveListener(call);
        }
    }

    public static void SetGameObjectActiveStateSafe(bool active, GameObject gameObject)
    {
        if (gameObject != null)
        {
            gameObject.SetActive(active);
        }
    }

    public static void SetGameObjectActiveStateSafe(bool active, MonoBehaviour script)
    {
        // Unity's bool conversion also treats a destroyed component as false, so its gameObject is
        // then left alone.
        if (script)
        {
            SetGameObjectActiveStateSafe(active, script.gameObject);
        }
    }

    /// <summary>
    /// Shows exactly one of the two objects: validObject when valid is true, invalidObject
    /// otherwise. Either may be null.
    /// </summary>
    public static void ToggleMutexUiObjectState(bool valid, GameObject validObject, GameObject invalidObject)
    {
        if (validObject != null)
        {
            validObject.SetActive(valid);
        }

        if (invalidObject != null)
        {
            invalidObject.SetActive(!valid);
        }
    }

    public static void ReactivateGameObject(GameObject gameObject)
    {
        if (gameObject)
        {
            // Turning the object off and back on makes its components run OnDisable and OnEnable
            // again, restarting anything driven by them.
            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Reuses pooled items. An index equal to the list's count creates and appends a new item from
    /// the template, while a lower index returns the existing one. In both cases the item is
    /// activated.
    /// </summary>
    public static T DuplicateItem<T>(ref List<T> itemList, GameObject templeteGameObject, int index, Action<T> onCreateAction = null) where T : MonoBehaviour
    {
        if (index == itemList.Count)
        {
            var newObj = GameObject.Instantiate(templeteGameObject);
            // The parent is set keeping world position, so the local position, rotation, scale
            // and, for UI, the anchored position are reset afterward.
            newObj.transform.SetParent(templeteGameObject.transform.parent);
            newObj.SetActive(true);
            newObj.transform.localPosition = Vector3.zero;
            newObj.transform.localRotation = Quaternion.identity;
            newObj.transform.localScale = Vector3.one;
            var rectTransform = newObj.GetComponent<RectTransform>();
            if (rectTransform != null)
            {
                rectTransform.anchoredPosition3D = Vector3.zero;
            }
            var newItem = newObj.GetComponent<T>();
            // onCreateAction runs only for newly created items, not when an item is reused.
            if (onCreateAction != null)
            {
                onCreateAction(newItem);
            }
            itemList.Add(newItem);
        }

        var languageCellMono = itemList[index];
        languageCellMono.gameObject.SetActive(true);
        return itemList[index];
    }
}
