/*
 * Shows or hides obj each frame from a tree of conditions. A component with and-children or
 * or-children combines their DoCheck results, and one with neither asks its BaseCondition about
 * persion and value. When obj is unassigned, group results are written to the AC global boolean
 * GL_RET_VALUE instead. Start and Update evaluate only when obj is set, so an obj-less component
 * runs only when OnCheck or DoCheck is called on it or it is checked as a child.
 */
using AC;
using System;
using UnityEngine;

public class UIDisplayCondition : MonoBehaviour
{
    public string uuid;
    public static bool isDebug = true;
    public string value;
    public Persion persion;
    public BaseCondition condition;

    public GameObject obj;
    
    //双与
    public UIDisplayCondition[] andConditions;
    
    //双或
    public UIDisplayCondition[] orConditions;

    private void Start()
    {
        // A new GUID is made at every Start, replacing any value set in the Inspector.
        uuid = Guid.NewGuid().ToString();
        if (obj != null)
        {
            OnCheck();
        }
    }

    private void Update()
    {
        if (obj != null)
        {
            OnCheck();
        }
    }

    private bool IsEmpty(UIDisplayCondition[] conditions)
    {
        return conditions == null || conditions.Length == 0;
    }

    public void OnCheck()
    {
        if (obj == null)
        {
            // Without obj, the global is reset to false first; a group's DoCheck then overwrites
            // it, while a leaf leaves it false.
            AC.GlobalVariables.SetBooleanValue(GlobalVariablesManager.GL_RET_VALUE, false);
        }
        // A leaf never toggles obj here; only and/or groups drive visibility.
        if (!IsEmpty(andConditions) || !IsEmpty(orConditions))
        {
            if (!DoCheck())
            {
                if (obj != null)
                {
                    obj.SetActive(false);
                }
            }
            else
            {
                if (obj != null)
                {
                    obj.SetActive(true);
                }
            }
        }
    }

    public bool DoCheck()
    {
        if (!IsEmpty(andConditions) && !IsEmpty(orConditions))
        {
            // A component may have and-children or or-children, but not both.
            throw new Exception("and or condition are not the same null");
        }
        if (!IsEmpty(andConditions) || !IsEmpty(orConditions))
        {
            if (!IsEmpty(andConditions))
            {
                bool result = true;
                // There is no early exit, so every child is checked: results true, false, true
                // still run three checks and give false.
                for (int i = 0; i < andConditions.Length; i++)
                {
                    if (!andConditions[i].DoCheck())
                    {
                        result = false;
                    }
                }
                if (obj == null)
                {
                    // This is written after the children ran, so this group's result replaces
                    // anything nested obj-less groups stored.
                    AC.GlobalVariables.SetBooleanValue(GlobalVariablesManager.GL_RET_VALUE, result);
                }
                return result;
            }
            else if (!IsEmpty(orConditions))
            {
                // The loop stops at the first child that returns true, and later children are not
                // evaluated.
                for (int i = 0; i < orConditions.Length; i++)
                {
                    if (orConditions[i].DoCheck())
                    {
                        if (obj == null)
                        {
                            AC.GlobalVariables.SetBooleanValue(GlobalVariablesManager.GL_RET_VALUE, true);
                        }
                        return true;
                    }
                }
            }
            if (obj == null)
            {
                AC.GlobalVariables.SetBooleanValue(GlobalVariablesManager.GL_RET_VALUE, false);
            }
            return false;
        }
        else if (IsEmpty(andConditions) && IsEmpty(orConditions))
        {
            // A leaf must have both persion and condition, or it throws instead of returning
            // false.
            if (persion == null)
            {
                throw new Exception("persion is null");
            }
            if (condition == null)
            {
                throw new Exception("condition is  null");
            }
            return condition.IsRequired(persion, value);
        }
        return false;
    }


}
