/*
 * Minimal serializable record whose name is also its uuid.
 */
using System;

[Serializable]
public class TestData2 : JsonSerializableBase {
    public string name;
    public override void _SetUUID() {
        __uuid = name;
    }

}
