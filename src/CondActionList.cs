/*
 * Runs its conditional actions in order and stops at the first one that succeeds, on request or
 * every frame when autoCheck is set. Start registers the list with its root.
 */
using UnityEngine;

public class CondActionList : MonoBehaviour {

  public string name;
  public CondAction[] actions;
  public ActionRoot root;

  public bool autoCheck;

  private void Start() {
    Debug.Log("start to init data " + root);
    if (root != null) {
      root.SetAction(this);
    }
  }

  public void Execute() {
    if (actions == null || actions.Length == 0) {
      return;
    }

    for (int i = 0; i < actions.Length; i++) {
      if (actions[i].Execute()) {
        break;
      }
    }
  }

  public void Update() { 
    if (!autoCheck) {
      return;
    }
    Execute();
  }
}
