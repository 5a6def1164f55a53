/// <summary>
/// Holds when the Persion's affection is at least the value, as Persion.CheckHaoganEnough compares
/// it.
/// </summary>
public class HaoGanEnoughCondition : BaseCondition {
  public override bool IsRequired(Persion persion, string value) {
    return persion.GetHaoGan() >= int.Parse(value);
  }
}
