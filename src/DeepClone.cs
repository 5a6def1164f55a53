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
        foreach (Transform child in parent) {
            // Clones are added to the parent during the foreach over that parent.
            GameObject clonedChild = Instantiate(child.gameObject);
            clonedChild.transform.SetParent(parent);
            clonedChild.name = RemoveNumbersAndDots(child.name);
            CloneChildren(clonedChild.transform); // 递归克隆子物体  
        }
    }
  string RemoveNumbersAndDots(string name) {
    // Removes digit runs together with an optional dot after them, so "Arm.001" becomes "Arm".
    return System.Text.RegularExpressions.Regex.Replace(name, @"\d+(\.)?", "");
  }
}
