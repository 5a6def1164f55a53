/*
 * Supplies the string a condition compares, and receives the condition's outcome.
 */
using UnityEngine;

public abstract class CondSource : MonoBehaviour {
  public abstract string  GetSource();
  public abstract void OnSuccess();
  public abstract void OnFailed();
}
