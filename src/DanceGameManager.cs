using UnityEngine;

/// <summary>
/// Holds the dance game's level, read by every DanceArrow for its speed.
/// </summary>
public class DanceGameManager : MonoBehaviour
{
    public static DanceGameManager instance;
    public int level;

    void Awake()
    {
        instance = this;
    }
}
