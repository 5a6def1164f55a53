/*
 * Abstract test of whether a Persion meets a string-valued requirement.
 */
using UnityEngine;

public abstract class BaseCondition : MonoBehaviour {
  public abstract bool IsRequired(Persion persion,string value);
    
}
