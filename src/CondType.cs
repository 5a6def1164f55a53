/// <summary>
/// How CondOperator compares its source with its CondData: Is for equal numbers or text, Above and
/// Below for numbers only.
/// </summary>
public enum CondType {
  Is,
  Above,
  Below
}
