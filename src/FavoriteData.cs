/*
 * Serializable named record with two integer fields; its name serves as its uuid.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class FavoriteData : JsonSerializableBase {
    public string name;
    public int value;
  public int sex_times;
  public override void _SetUUID() {
        __uuid = name;
    }
}
