/*
 * Holds static build flags: IS_TRAIL controls EnvManager's trailObj, and isDebug gates
 * SceneCheck's action list.
 */
using UnityEngine;
public class PlayerVersion : MonoBehaviour
    {
        public static string version_no = "v1.12";
        public static bool isRiver = true;
        public static bool isDebug = false;

        public static bool IS_TRAIL = true;

    public static string LANG = "jp";
}
