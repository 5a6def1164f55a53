using System.Collections.Generic;

/// <summary>
/// Keeps the CondActionLists that register through SetAction under their name; Execute runs them
/// all.
/// </summary>
public class CondActionRoot : ActionRoot {
  private Dictionary<string, CondActionList> actions = new Dictionary<string, CondActionList>();

  public override void Execute() {
    foreach (CondActionList action in actions.Values) {
      action.Execute();
    }
  }

  public override void SetAction(CondActionList action) {
    actions[action.name] = action;
  }

  public override CondActionList GetAction(string name) {
    if (!actions.ContainsKey(name)) {
      return null;
    }
    return actions[name];
  }
}
