/*
 * Player save record with name, level, money and a timestamp, plus clothing, favourite and
 * extension entries keyed by name. The dictionaries are NonSerialized and paired with
 * underscore-prefixed string fields. The cloth and favourite getters create and store a default
 * entry on first request, so they never return null. GetExtData returns null for an unknown name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class UserData : JsonSerializableBase {
    public string name = "lumine";
    public int level = 0;
    public int money = 1500;
    public float lastUpdate;

    [NonSerialized]
    public Dictionary<string, UserClothData> cloths = new Dictionary<string, UserClothData>();
    [NonSerialized]
    public Dictionary<string, FavoriteData> favoriteDatas = new Dictionary<string, FavoriteData>();
  
    [NonSerialized]
    public Dictionary<string, UserExtData> extDatas = new Dictionary<string, UserExtData>();
    public string _cloths;
    public string _favoriteDatas;
    public string _extDatas;

    /// <summary>
    /// Example: on empty data, GetCloth("a") adds an entry named "a" with every flag true and
    /// returns it, and a second call returns the same object.
    /// </summary>
    public UserClothData GetCloth(string name) {
        if (!IsExistCloth(name)) {
            UserClothData data = new UserClothData();
            data.name = name;
            cloths[name] = data;
        }
        return cloths[name];
    }
    public bool IsExistCloth(string name) {
        return cloths.ContainsKey(name);
    }
    public FavoriteData GetFavoriteData(string name) {
        if (!IsExistsFavoriteData(name)) {
            FavoriteData data = new FavoriteData();
            favoriteDatas[name] = data;
            data.name = name;
        }
        return favoriteDatas[name];
    }
    public bool IsExistsFavoriteData(string name) {
        return favoriteDatas.ContainsKey(name);
    }
  public bool IsExistExtData(string name) {
    return extDatas.ContainsKey(name);
  }
  public UserExtData GetExtData(string name) {
    if (!IsExistExtData(name)) {
      return null;
    }
    return extDatas[name];    
  }
  /// <summary>
  /// A new name stores the given object itself. A known name copies its four value fields into the
  /// stored object, so holders of the stored entry see the change.
  /// </summary>
  public void SetExtData(UserExtData extData) { 
      if (!IsExistExtData(extData.name)) {
      extDatas[extData.name] = extData;    
          return;
      }

    extDatas[extData.name].strVal = extData.strVal;
    extDatas[extData.name].val = extData.val;
    // mapVal and listVal are assigned, not copied, so the stored entry then shares these
    // collections with extData.
    extDatas[extData.name].mapVal = extData.mapVal;
    extDatas[extData.name].listVal = extData.listVal;
  }
  public override void _SetUUID() {
        __uuid = name;
    }
}
