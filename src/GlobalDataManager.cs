using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// dataMap is static, so its values are shared by every instance and outlive scene changes.
/// </summary>
public class GlobalDataManager : CondSource {
  private static GlobalDataManager inst;
    public string key;
    static  Dictionary<string ,string> dataMap = new Dictionary<string, string>();
    // Start is called before the first frame update
    void Start() {
        if (inst != this) {
            inst = this;
        }   
    }

    // Update is called once per frame
    void Update() {
        
    }
    private void OnDestroy() {
    }

    public void Clean() {
      dataMap.Clear();  
    }

  public static GlobalDataManager GetInst() {
    return inst;
  }
  /// <summary>
  /// A missing key gives "", which makes int.Parse throw for callers that expect a number.
  /// </summary>
  public string  GetData(string key) {
        if (! dataMap.ContainsKey(key)) {
            return "";
        }
        return dataMap[key];
    }
    /// <summary>
    /// Writes under this instance's key field, not under a key passed in.
    /// </summary>
    public void SetData(string value) {
    Debug.Log("this is key=" + key + ",val=" + value);
        if (dataMap.ContainsKey(key)) {
            dataMap.Remove(key);   
        }
        dataMap.Add(key,value);
    }

  /// <summary>
  /// As a condition source, gives the value under this instance's key.
  /// </summary>
  public override string GetSource() {
    return GetData(key);
  }

  public override void OnSuccess() {
    GlobalVariablesManager.SetTrueResult();
  }

  public override void OnFailed() {
    GlobalVariablesManager.SetFalseResult();
  }
}
