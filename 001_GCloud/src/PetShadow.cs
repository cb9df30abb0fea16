using UnityEngine;

/// <summary>
/// Lays a pet's shadow on the sea surface under the target while enabled; disabling it hides the
/// shadow.
/// </summary>
public class PetShadow : MonoBehaviour
{
    [SerializeField]
    private Transform target;
    [SerializeField]
    private Transform shadow;

    void OnEnable()
    {
        shadow.gameObject.SetActive(true);
        LateUpdate();
    }

    void OnDisable()
    {
        shadow.gameObject.SetActive(false);
    }

    void LateUpdate()
    {
        // The shadow keeps the target's x and z on the sea plane and turns with it about y.
        Vector3 position = target.position;
        position.y = Global.seaPlaneY;
        shadow.position = position;
        shadow.rotation = Quaternion.Euler(0f, target.eulerAngles.y, 0f);
    }
}
