/*
 * Moves a hot balloon along a curve through six points offset from posBase as the runtime island
 * value goes from _startIslandId to _endIslandId. Meanwhile mapHotBallon bobs up and down without
 * end.
 */
using UnityEngine;
using DG.Tweening;

public class TropicalSceneHotBalloonController : SpecSceneScriptBase
{
    [SerializeField]
    private Transform mapHotBallon;
    [SerializeField]
    private float _startIslandId;
    [SerializeField]
    private float _endIslandId;

    public Vector3 posBase = new Vector3(199.12f, 3.9f, 200.74f);
    public Vector3 pos0 = new Vector3(2.18f, 0.03f, -1.21f);
    public Vector3 pos1 = new Vector3(0.92f, 0.04f, -0.89f);
    public Vector3 pos2 = new Vector3(1.38f, 0.17f, -0.6f);
    public Vector3 pos3 = new Vector3(1.59f, -0.07f, -1.48f);
    public Vector3 pos4 = new Vector3(-0.77f, 0.69f, 0.46f);
    public Vector3 pos5 = new Vector3(0.05f, 0.26f, -0.21f);

    private void Start()
    {
        RectTransform rectTransform = mapHotBallon.GetComponent<RectTransform>();
        // The anchored Y swings to 35 and back, taking 1.5 s each way and looping forever.
        rectTransform.DOAnchorPosY(35f, 1.5f, false)
            .SetEase(Ease.Linear)
            .SetLoops(-1, LoopType.Yoyo);
    }

    public override void UpdateOnRuntimeIslandChanged(int currentSceneIndex, float runtimeIslandValue)
    {
        // Values at or past the end clamp to 1, while values below the start make t negative; for
        // example, start 3, end 5 and value 4 give t = 0.5.
        float t = runtimeIslandValue >= _endIslandId
            ? 1f
            : (runtimeIslandValue - _startIslandId) / (_endIslandId - _startIslandId);
        transform.position = Bezier.GetPoint(posBase + pos0, posBase + pos1, posBase + pos2, posBase + pos3, posBase + pos4, posBase + pos5, t);
    }
}
