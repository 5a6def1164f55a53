/*
 * Component holding only a name, with no behaviour of its own.
 */
using UnityEngine;

public class UserCloth : MonoBehaviour {
  public string name;

  private void Start() {
  }

  private void Update() {
  }
}
