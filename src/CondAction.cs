/*
 * Runs one condition and fires its success or failed proxy, while ActionRoot is the abstract owner
 * that lists register with.
 */
using System;
using UnityEngine;

public abstract class ActionRoot : MonoBehaviour {
  public abstract void Execute();
  public abstract void SetAction(CondActionList action);
  public abstract  CondActionList GetAction(string name);
}
[Serializable]
public class CondAction {
  public string name;
  public SceneActionProxy success;
  public SceneActionProxy failed;
  public CondOperator op;

  /// <summary>
  /// Returns true only when the condition holds and a success proxy is set; a missing operator or a
  /// failed check returns false, which lets CondActionList try its next action.
  /// </summary>
  public bool Execute() {
    if (op == null) {
      return false;
    }
    bool rs = op.Execute();
    if (rs) {
      if (success != null) {
        success.Call();
        return true;
      }
    } else { 
      if (failed != null) {
        failed.Call();
        return false;
      }
    }
    return false;
  }

  private void Update() { 
  }
}
