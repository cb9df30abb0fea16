/*
 * Sets the inherited red point's offset and starts the "content" child at zero scale.
 */
using UnityEngine;
using DG;
using DG.Tweening;

public class ActButton : ActBtnBase
{

    // Use this for initialization
    void Start()
    {
        _redPoint.anchoredPosition = new Vector2 (30f, 29.5f);
		transform.FindChild ("content").transform.localScale = Vector3.zero;

    }

}
