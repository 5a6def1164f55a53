/*
 * Base for components that refresh themselves, with a shared static registry by name in which
 * UpdateMe replaces any earlier entry.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class RefreshData : MonoBehaviour {
  public static Dictionary<string, RefreshData> map = new Dictionary<string, RefreshData>();
  public abstract void OnRefresh();
  public bool IsExist(string name) {
    return map.ContainsKey(name);
  }
  public void UpdateMe(string name) {
    map[name] = this;
  }
}
