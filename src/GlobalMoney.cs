/*
 * Reads and changes the player's money, stored as a string in an AC global variable and parsed as
 * an int on every access, so a non-integer value makes int.Parse throw. The increment and
 * decrement methods parse, adjust and write back. The check methods compare against an amount, and
 * the action-facing ones store the outcome in the GL_RET_VALUE boolean. When money is short,
 * DecMoney and the check actions run the assigned action list instead.
 */
using UnityEngine;

public class GlobalMoney : MonoBehaviour
{
  private static GlobalMoney inst;
  public AC.ActionList actionList;
    // Start is called before the first frame update
    void Start()
    {
        // The last instance to start becomes the one GetInst returns.
        if (inst != this) {
            inst = this;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
  public static GlobalMoney GetInst() { 
        return inst;
    }
  public void IncMoney(int value) { 
    string val = AC.GlobalVariables.GetStringValue(GlobalVariablesManager.GL_MONEY);
        int ival=  int.Parse(val);
    int before = ival;
    ival += value;
    UpdateMoney(ival);
    Debug.Log("add money before=" +before + ",after=" + ival);

  }
  public void IncMoneyWithParam(string param) { 
    // Drops the first two characters and the last one, so "${price}" yields "price", which is
    // looked up in GlobalDataManager and parsed as the amount.
    string v = param.Substring(2, param.Length-3);
    Debug.Log("this is IncMoneyWithParam  is " + v);
    string val = AC.GlobalVariables.GetStringValue(GlobalVariablesManager.GL_MONEY);
    int ival=  int.Parse(val);
    int before = ival;
    ival += int.Parse(GlobalDataManager.GetInst().GetData(v));
    UpdateMoney(ival);
    Debug.Log("add money before=" +before + ",after=" + ival);

  }
    public bool CheckEnough(int value) {
    string val = AC.GlobalVariables.GetStringValue(GlobalVariablesManager.GL_MONEY);
        // An exact match counts as enough, since the test is greater than or equal.
        return int.Parse(val)>=value;
    }
  /// <summary>
  /// Example: with 100 money, DecMoney(150) runs the action list and keeps 100, while DecMoney(60)
  /// leaves 40.
  /// </summary>
  public void  DecMoney(int value) {
    if (! CheckEnough(value)) {
      if (actionList != null) {
        actionList.Interact();
      }
      return;
    }

        string val = AC.GlobalVariables.GetStringValue(GlobalVariablesManager.GL_MONEY);
        int ival=  int.Parse(val);
    int before = ival;
    ival -= value;
        UpdateMoney(ival);
    Debug.Log("inc money before=" +before + ",after=" + ival);

  }

    private void UpdateMoney(int result) {
        // Written back as a decimal string so the int.Parse calls can read it again.
        AC.GlobalVariables.SetStringValue(GlobalVariablesManager.GL_MONEY, result + "", true);
    }
    
    public int GetMoney() { 
        string val = AC.GlobalVariables.GetStringValue(GlobalVariablesManager.GL_MONEY);
        return  int.Parse(val);
    }

    public void CheckEnoughWithValueAction(int value) { 
        if (!CheckEnough(value)) {
            AC.GlobalVariables.SetBooleanValue(GlobalVariablesManager.GL_RET_VALUE, false);
            if (actionList != null) {
                actionList.Interact();
            }
            return;
        }
        AC.GlobalVariables.SetBooleanValue(GlobalVariablesManager.GL_RET_VALUE, true);
    }
  public void CheckEnoughWithParamsAction(string key) { 
        // An absent key gives an empty string, which int.Parse rejects, so the key must name an
        // integer entry.
        string val = GlobalDataManager.GetInst().GetData(key);

        int v = int.Parse(val);
        if (!CheckEnough(v)) {
            AC.GlobalVariables.SetBooleanValue(GlobalVariablesManager.GL_RET_VALUE, false);
            if (actionList != null) {
                actionList.Interact();
            }
            return;
        }
        AC.GlobalVariables.SetBooleanValue(GlobalVariablesManager.GL_RET_VALUE, true);
    }
}
