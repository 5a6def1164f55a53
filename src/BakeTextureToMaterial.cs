using UnityEngine;

/// <summary>
/// Sets the material's _Color to the mean of all the texture's pixels.
/// </summary>
public class BakeTextureToMaterial : MonoBehaviour
{
    public Texture2D textureToBake;
    public Material targetMaterial;

    void Start()
    {
        BakeAverageColor();
    }

    void BakeAverageColor()
    {
        if (textureToBake != null && targetMaterial != null)
        {
            // Assuming the target material has a shader with a property named "_Color"
            // You can modify this according to your material's shader
            Color[] pixels = textureToBake.GetPixels();
            Color averageColor = Color.clear;
            foreach (Color pixel in pixels)
            {
                // Adds RGBA per channel; two pixels of 0.2 and 0.6 red average to 0.4.
                averageColor += pixel;
            }

            // An empty pixel array divides by zero here.
            averageColor /= pixels.Length;

            // Set the material's color to the average color of the texture
            targetMaterial.SetColor("_Color", averageColor);
        }
        else
        {
            Debug.LogWarning("Texture or target material not assigned!");
        }
    }
}
