using System.Collections;
using UnityEngine;

/// <summary>
/// Makes a group of items pop in one after another, gap seconds apart, each time it is enabled or
/// Show is called; without items it uses its own children.
/// </summary>
public class UIGroupAppear : MonoBehaviour
{
    public GameObject[] items;
    public float gap = 0.05f;
    //单个元素从 0 缩放到 1 的时间
    public float duration = 0.15f;

    void OnEnable()
    {
        Show();
    }

    public void Show()
    {
        StopAllCoroutines();
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(Appear());
        }
    }

    private IEnumerator Appear()
    {
        var targets = items;
        if (targets == null || targets.Length == 0)
        {
            targets = new GameObject[transform.childCount];
            for (int i = 0; i < targets.Length; i++)
            {
                targets[i] = transform.GetChild(i).gameObject;
            }
        }
        foreach (var item in targets)
        {
            if (item != null)
            {
                item.transform.localScale = Vector3.zero;
            }
        }
        foreach (var item in targets)
        {
            if (item != null)
            {
                StartCoroutine(ScaleIn(item.transform));
            }
            yield return new WaitForSeconds(gap);
        }
    }

    private IEnumerator ScaleIn(Transform item)
    {
        for (float t = 0; t < duration; t += Time.deltaTime)
        {
            item.localScale = Vector3.one * (t / duration);
            yield return null;
        }
        item.localScale = Vector3.one;
    }
}
