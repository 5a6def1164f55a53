using UnityEngine;

/// <summary>
/// Clones each child under target, and recurses into each clone.
/// </summary>
public class DeepClone : MonoBehaviour {
    public GameObject target;
    void Start() {
        CloneChildren(target.transform);
    }

    void CloneChildren(Transform parent) {
        // Only the children there before the loop are cloned; the clones join the same parent.
        int count = parent.childCount;
        for (int i = 0; i < count; i++) {
            Transform child = parent.GetChild(i);
            GameObject clonedChild = Instantiate(child.gameObject);
            clonedChild.transform.SetParent(parent);
            clonedChild.name = RemoveNumbersAndDots(child.name);
            CloneChildren(clonedChild.transform); // 递归克隆子物体  
        }
    }
  string RemoveNumbersAndDots(string name) {
    // Removes digit runs together with a dot on either side of them, so "Arm.001" becomes "Arm".
    return System.Text.RegularExpressions.Regex.Replace(name, @"\.?\d+\.?", "");
  }
}
