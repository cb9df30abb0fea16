using UnityEngine;

/// <summary>
/// A guide hand that shows a drag: it moves from one anchored position to another over duration
/// seconds, rests a moment, and starts over until hidden.
/// </summary>
public class GuideDrag : MonoBehaviour
{
    private const float RestTime = 0.5f;

    public RectTransform hand;

    private Vector2 _from;
    private Vector2 _to;
    private float _duration = 1f;
    private float _time;

    public void Show(Vector2 from, Vector2 to, float duration = 1f)
    {
        _from = from;
        _to = to;
        _duration = duration;
        _time = 0f;
        hand.anchoredPosition = from;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void Update()
    {
        _time = (_time + Time.deltaTime) % (_duration + RestTime);
        hand.anchoredPosition = Vector2.Lerp(_from, _to, _time / _duration);
    }
}
