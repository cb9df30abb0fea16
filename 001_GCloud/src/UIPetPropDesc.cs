/*
 * Shows a text description popup next to a given RectTransform, keeping one instance in a static
 * field. The static Show coroutine first runs Initialize, which loads and instantiates the prefab
 * only when no instance exists; Awake on that new object stores it in _propDesc. ShowPanel then
 * fills the text, waits a frame, places the popup below the target and resets its scale to zero,
 * and Update grows it to full size. A left click or Escape hides it, and OnDestroy unloads the
 * loaded asset and clears the static instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using XLua;

[Hotfix]
public class UIPetPropDesc : MonoBehaviour
{
    private static UIPetPropDesc _propDesc;
    private static GameAssetRequest _request;
    [SerializeField]
    private Text _content;

    private RectTransform trans;
    private float _delta;

    private void Awake()
    {
        _propDesc = this;
        // The popup starts hidden and at zero scale until ShowPanel is called.
        gameObject.SetActive(false);
        trans = transform as RectTransform;
        trans.localScale = Vector3.zero;
    }

    public static IEnumerator Show(RectTransform trans, string desc)
    {
        // Initialize has to finish first, because _propDesc is only set by Awake when Instantiate
        // runs.
        yield return Initialize();

        yield return _propDesc.ShowPanel(trans, desc);
    }

    private static IEnumerator Initialize()
    {
        if (_propDesc == null)
        {
            _request = GameAssets.LoadAsync<GameObject>("Pet/UI_PetPropDesc");

            yield return _request;

            Instantiate(_request.asset);
        }
    }

    private IEnumerator ShowPanel(RectTransform rect, string desc)
    {
        // Sends false here; Update sends the matching true when the popup is hidden.
        EventCenter.Invoke("PetCarryEffect", false);
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
        _content.text = desc;

        // Waits one frame so that rect.width reflects the new text before the pivot is computed
        // from it.
        yield return null;

        // Puts the pivot 52 units in from the left edge at the top; for example, a width of 260
        // gives a pivot x of 0.2.
        trans.pivot = new Vector2(52 / trans.rect.width, 1);
        trans.position = rect.position;
        trans.anchoredPosition += new Vector2(0, -35);
        trans.localScale = Vector3.zero;

    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0)|| Input.GetKeyDown(KeyCode.Escape))
        {
            gameObject.SetActive(false);
            trans.localScale = Vector3.zero;
            EventCenter.Invoke("PetCarryEffect", true);
            return;
        }
        if (trans.localScale.x >= 1)
            return;
        // At 4 per second, the scale grows from 0 to 1 in about a quarter of a second, and the
        // next check clamps any overshoot.
        _delta = Time.deltaTime * 4;
        trans.localScale += new Vector3(_delta,_delta,_delta);
        if (trans.localScale.x > 1)
            trans.localScale = Vector3.one;

    }

    void OnDestroy()
    {
        _request.Unload();
        _propDesc = null;
    }
}
