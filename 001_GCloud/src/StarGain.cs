/*
 * Plays a star flying toward this UI object. A "StarFly" event carrying a start position runs Fly,
 * which loads the star prefab on first use, places a copy under the world canvas, waits for its
 * flight and then triggers the "rotate" animation. While any star is flying, Update converts this
 * object's position into world space and publishes it.
 */
using System;
using System.Collections;
using UnityEngine;

public class StarGain : MonoBehaviour
{
    /// <summary>
    /// Static, so the last Update from any instance sets it.
    /// </summary>
    public static Vector3 worldPosition;
    public ParticleSystem effect;
    [SerializeField]
    private Animator aniController;

    private GameAssetRequest request;
    private GameObject starPrefab;

    private void Awake()
    {
        EventCenter.AddListener("StarFly", new UnityEngine.Events.UnityAction<object>(this.OnFly));
        // Each Awake resets the shared active-flight counter to zero.
        StarFly.activeCount = 0;
    }

    private void Update()
    {
        if (StarFly.activeCount > 0)
        {
            Vector3 vector = Global.uiCamera.WorldToScreenPoint(base.transform.position);
            // Sets the depth at which the world camera places the point.
            vector.z = 7f;
            worldPosition = Global.camera.cameraComponent.ScreenToWorldPoint(vector);
        }
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener("StarFly", new UnityEngine.Events.UnityAction<object>(this.OnFly));
        if (this.request != null)
        {
            // Releases the asset loaded for the star prefab.
            this.request.Unload();
        }
        this.starPrefab = null;
    }

    private void OnFly(object args)
    {
        // args must be a boxed Vector3.
        CoroutineProxy.Start(this.Fly((Vector3)args));
    }

    private IEnumerator Fly(Vector3 startPosition)
    {
        // Once loaded, the prefab is kept for later flights.
        if (this.starPrefab == null)
        {
            this.request = GameAssets.LoadAsync<GameObject>("Island/StarFly");
            yield return this.request;
            this.starPrefab = this.request.asset as GameObject;
        }
        GameObject starObject = UnityEngine.Object.Instantiate(this.starPrefab);
        StarFly fly = starObject.GetComponent<StarFly>();
        // false keeps the prefab's local position, rotation and scale under the new parent.
        fly.transform.SetParent(Global.canvas.world.transform, false);
        yield return fly.Fly(startPosition);
        // Fires only after the star's flight finishes.
        this.aniController.SetTrigger("rotate");
    }
}
