using System.Collections;
using UnityEngine;

/// <summary>
/// Guide shown when the pearl mine opens: a finger points at the mine until the player has gone
/// there. While it runs, mapGoldGuide holds it and the mine's level-0 data is not refetched.
/// </summary>
public class MapGoldGuide : MonoBehaviour
{
    public static bool IsForceGuiding;
    public static MapGoldGuide mapGoldGuide;

    private static GameAssetRequest request;

    [SerializeField]
    private GuideClick click;

    public static IEnumerator GuideByForce()
    {
        if (mapGoldGuide != null || PearlController.Instance == null)
            yield break;
        IsForceGuiding = true;
        request = GameAssets.LoadAsync<GameObject>("Guide/MapGoldGuide");
        yield return request;
        GameObject guideObject = Instantiate(request.asset as GameObject);
        guideObject.name = "MapGoldGuide";
        mapGoldGuide = guideObject.GetComponent<MapGoldGuide>();
        mapGoldGuide.click.gameObject.SetActive(true);
        mapGoldGuide.click.Show(new GuideClickTarget(PearlController.Instance.transform, 1.5f, Vector3.up * 0.4f), 0.5f);
        while (Global.camera.status != CameraStatus.MapGold)
            yield return null;
        mapGoldGuide.Finish();
    }

    private void Finish()
    {
        click.Hide();
        IsForceGuiding = false;
        mapGoldGuide = null;
        Destroy(gameObject);
        request.Unload();
        request = null;
    }
}
