/*
 * Named extension record holding a string, an int, a string map and a string list. The map and
 * list are NonSerialized and paired with the _mapVal and _listVal strings. The name is its uuid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UserExtData : JsonSerializableBase {

  public string name = "extData";
  public string strVal;
  public int val;
  [NonSerialized]
  public Dictionary<string, string> mapVal = new Dictionary<string, string>();
  [NonSerialized]
  public List<string> listVal = new List<string>();
  
  public string _mapVal;
  public string _listVal;
  public override void _SetUUID() {
    __uuid = name;
  }

  public string GetStrVal() {
    return strVal;
  }
  public void SetStrVal(string val) {
    strVal = val;
  }
    public int GetVal() {
    return val;
  }
  public void SetVal(int val) {
    this.val = val;
  }
  /// <summary>
  /// Returns defval when the key is absent, so a missing entry never throws.
  /// </summary>
  public string GetMapVal(string key, string defval) {
    if (!mapVal.ContainsKey(key)) {
      return defval;
    }
    return mapVal[key];
  }
  /// <summary>
  /// Adds the key or overwrites its existing value.
  /// </summary>
  public void SetMapVal(string key, string val) {
    mapVal[key] = val;
  }
}
