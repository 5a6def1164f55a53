/*
 * Evaluates a tree of conditions. A node with a non-empty andList passes when all of its children
 * pass, checked in order up to the first failure. Otherwise a non-empty orList passes at the first
 * child that passes. Otherwise the node compares its source's value with condData. With
 * isAfterCall set, each node reports its own result to its source through OnSuccess or OnFailed.
 */
using System;
using UnityEngine;

[Serializable]
public class CondOperator {
  public string name;
  public CondType type;
  public CondOperator[] andList;
  public CondOperator[] orList;
  public CondSource source;
  public CondData condData;
  /// <summary>
  /// isNot inverts only the leaf comparison in _Execute, never an and/or result.
  /// </summary>
  public bool isNot;

  public bool isAfterCall;
  public bool Execute() {
    if (andList != null && andList.Length > 0) {
      Debug.Log("start t0 and cond =" + name);
      bool ret = CheckAnd();
      CallEvent(ret);
      return ret;
    }
    if (orList != null && orList.Length > 0) {
      Debug.Log("start t0 or cond =" + name);
      bool ret = CheckOr();
      CallEvent(ret);
      return ret;
    }
    Debug.Log("start t0 normal =" + name);
    // Leaf nodes need source and condData; and/or nodes read source only in CallEvent.
    bool ret2 = _Execute(source.GetSource());
    CallEvent(ret2);
    return ret2;
  }

  /// <summary>
  /// Runs after every node's evaluation, including nodes nested in and/or lists, so children with
  /// isAfterCall report before their parent does.
  /// </summary>
  private void CallEvent(bool rs) {

    if (!isAfterCall) {
      return;
    }
    if (rs) {
      Debug.Log($"this is name={name} on success");
      source.OnSuccess();
    } else {
      Debug.Log($"this is name={name} on failed");
      source.OnFailed();
    }
  }
    /// <summary>
    /// The number path uses double.Parse on both sides, with a decimal point whatever the locale,
    /// and throws on text that is not a number.
    /// Text supports only Is; any other type returns false before isNot is applied.
    /// </summary>
    private bool _Execute(string source) {
        
    bool result = false;
    // Example: source "3.5" and val "3" with type Above give 3.5 > 3, so true; with isNot set the
    // node returns false.
    if (condData.isNumber) {
      double v1 = double.Parse(source, System.Globalization.CultureInfo.InvariantCulture);
      double v2 = double.Parse(condData.val, System.Globalization.CultureInfo.InvariantCulture);
      if (type == CondType.Is) {
        result = v1 == v2;
      } else if (type == CondType.Above) {
        result = v1 > v2;
      } else if (type == CondType.Below) {
        result = v1 < v2;
      } else {
        return false;
      }
    } else {
      if (type == CondType.Is) {
        result = source == condData.val;
      } else {
        return false;
      }
    }
    Debug.Log("start t0 normal =" + name + ",rs=" + result + ",source=" + source);
    if (isNot) {
      return !result;
    }
    return result;
  }
    public bool CheckAnd() {
    // Stops at the first failing child, so later children are not evaluated and fire no events.
    for (int i = 0; i < andList.Length; i++) {
      if (!andList[i].Execute()) {
        return false;
      }
    }
    return true;
  }
    public bool CheckOr() {
    // Stops at the first passing child, so later children are not evaluated and fire no events.
    for (int i = 0; i < orList.Length; i++) {
      if (orList[i].Execute()) {
        return true;
      }
    }

    return false;
  }
}
