/*
 * Sends Gaussian blur settings to the RawImage material's shader. The weights are sampled on a
 * (2r+1) by (2r+1) grid, where r is the blur radius and the spacing is one texel (1/TextureSize).
 * The spread is radius times spacing over 3, so the grid edge falls at three spreads. With radius
 * 5 and size 128, that is 121 samples, a spacing of 0.0078125 and a spread of about 0.01302.
 */
using UnityEngine;
using UnityEngine.UI;

public class GaussFuzzyTexture : MonoBehaviour
{
    public int _BlurRadius = 5;
    [SerializeField]
    private int _TextureSize = 128;

    private Material mat;
    private float space;
    private float rho;

    void Awake()
    {
        mat = GetComponent<RawImage>().material;
    }
    void Start()
    {
        SetMatProperty();
        Count();
    }
    void SetMatProperty()
    {
        space = 1f / _TextureSize;

        rho = (float)(_BlurRadius * space / 3d);

        // The total weight lets the shader normalize its samples so they add up to 1.
        mat.SetFloat("_WeightTotal", GetTotal);
        mat.SetFloat("_BlurRadius", _BlurRadius);
        mat.SetFloat("_TextureSize", _TextureSize);
    }
    void Update()
    {
    }
    float Count()
    {
        float result = 0;
        for (int i = -_BlurRadius; i <= _BlurRadius; i++)
        {
            for (int j = -_BlurRadius; j <= _BlurRadius; j++)
            {
                result = GetGaussianDistribution(i * space, j * space, rho) / GetTotal;
            }
        }
        return result;
    }
    float GetGaussianDistribution(float x, float y, float rho)
    {
        double g = 1 / System.Math.Sqrt(2 * 3.14f * rho * rho);
        return (float)g * (Mathf.Exp(-(x * x + y * y) / (2 * rho * rho)));
    }

    private float GetTotal
    {
        get
        {
            float total = 0;
            // Recomputed on every read by summing all grid samples.
            for (int i = -_BlurRadius; i <= _BlurRadius; i++)
            {
                for (int j = -_BlurRadius; j <= _BlurRadius; j++)
                {
                    total += GetGaussianDistribution(i * space, j * space, rho);
                }
            }
            return total;
        }
    }

    public float SetRidius
    {
        set
        {
            // The float value is truncated to an int, and then all material values are
            // recalculated.
            _BlurRadius = (int)value;
            SetMatProperty();
        }

        get
        {
            return _BlurRadius;
        }
    }
}
