/*
 * Serializable per-name set of flags, all true by default, whose name is its uuid. UserData
 * creates one on the first request for a name.
 */
using System;
using UnityEngine;

[Serializable]
public class UserClothData : JsonSerializableBase {
    public string name;
    public bool coats = true;
    public bool skirt = true;
    public bool panty = true;
    public bool shirt = true;
    public bool neck = true;
  public bool shooe = true;
  public bool stock = true;
  public bool bra = true;
  public override void _SetUUID() {
        __uuid = name;
    }
}
