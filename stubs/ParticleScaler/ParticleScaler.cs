// Stand-in for the particle scaling plugin script that ParticleAdaptive drives.
using UnityEngine;

/// <summary>
/// Keeps an effect at particleScale: a changed factor is applied by its ratio to the one applied
/// before, to the object itself when alsoScaleGameobject is set (the engine stand-in's particles
/// have no size of their own).
/// </summary>
public class ParticleScaler : MonoBehaviour
{
    public float particleScale = 1f;
    public bool alsoScaleGameobject = true;

    private float appliedScale = 1f;

    void Update()
    {
        if (particleScale != appliedScale)
        {
            ChangeScale(particleScale);
        }
    }

    public void ChangeScale(float scale)
    {
        if (alsoScaleGameobject && appliedScale != 0)
        {
            transform.localScale *= scale / appliedScale;
        }
        appliedScale = scale;
        particleScale = scale;
    }
}
