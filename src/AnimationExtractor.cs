/*
 * Calls ExportAnimation a single time, from Unity's Start callback.
 */
using UnityEngine;

public class AnimationExtractor : MonoBehaviour
{
    public string animationName;
    public string outputPath;

    void Start()
    {
        ExportAnimation();
    }

    void ExportAnimation()
    {
    }
}
