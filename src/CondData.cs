/*
 * Comparison value for a condition, and whether to compare it numerically.
 */
using System;

[Serializable]
public class CondData {
  public string val;
  public bool isNumber;
}
