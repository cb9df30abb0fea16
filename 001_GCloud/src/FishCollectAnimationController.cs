/*
 * Plays a collect-fish effect: a sound, then the _fishsRoot group appears at a fixed point, moves
 * for 0.6 s to the point matching the UI camera's world origin, waits 0.1 s, and flies for 0.95 s
 * to the screen position of _target. SetTarget must be called before Play, because the second move
 * reads _target. When the group arrives, a second sound plays and Global.locked is cleared.
 */
using UnityEngine;
using DG.Tweening;

public class FishCollectAnimationController : MonoBehaviour
{
    [SerializeField]
    public GameObject _fishsRoot;
    [SerializeField]
	public GameObject[] _singleFishArr;
    [SerializeField]
    private GameObject _objFishCollectAnimation = null;

    private const float DisperseTime = 0.6f;
    private const float GotoDestinationTime = 0.95f;
    private Transform _target;

    public void SetTarget(Transform target)
    {
        _target = target;
    }

    public float GetTotalTime()
    {
        // Returns 0.6 + 0.95 = 1.55 s; the 0.1 s delay before the second move is not included.
        return DisperseTime + GotoDestinationTime;
    }

    public void Play()
    {
        AudioPlayer.Play("CollectFish.mp3");
        _fishsRoot.SetActive(true);
        // A UI-camera world point goes to screen pixels and then back through the main camera at
        // depth 0.55, so the group sits where that UI point appears on screen.
        var screenSpacePos = Global.uiCamera.WorldToScreenPoint(new Vector3(1.3f, -3.9f, 0));
        screenSpacePos.z = 0.55f;
        var worldSpacePos = UnityEngine.Camera.main.ScreenToWorldPoint(screenSpacePos);
        screenSpacePos = Global.uiCamera.WorldToScreenPoint(new Vector3(0, 0, 0));
        screenSpacePos.z = 0.55f;
        var worldSpace2 = UnityEngine.Camera.main.ScreenToWorldPoint(screenSpacePos);
        _fishsRoot.transform.localScale = Vector3.one;
        _fishsRoot.SetActive(true);
        _fishsRoot.transform.position = worldSpacePos;
        _fishsRoot.transform.DOMove(worldSpace2, DisperseTime).SetEase(Ease.OutQuint).OnComplete(() =>
        {
            GoToDestination(_fishsRoot);
        });
    }

    void GoToDestination(GameObject obj)
    {
        var targetTransform = obj.transform;

		// The target is converted the same way, so the group ends where _target appears on the UI.
		var screenSpacePos = Global.uiCamera.WorldToScreenPoint(_target.transform.position);
		screenSpacePos.z = 0.55f;

        var destPos = UnityEngine.Camera.main.ScreenToWorldPoint(screenSpacePos);
        targetTransform.DOMove(destPos, GotoDestinationTime).SetEase(Ease.InCubic).SetDelay(0.1f).OnComplete(() =>
        {
            ArriveAtDestination();
        });
    }

    void ArriveAtDestination()
    {
        AudioPlayer.Play("MapCollectFish.mp3");
        Global.locked = false;
    }
}
