/*
 * Test record for serialization. Its NonSerialized collections and nested object are each paired
 * with a same-named string field prefixed by an underscore. Its name is its uuid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class TestData : JsonSerializableBase {
    public string name;
    /// <summary>
    /// value has no string counterpart, unlike the members below.
    /// </summary>
    [NonSerialized]
    public float value;

    [NonSerialized]
    public List<int> list = new List<int>();
    [NonSerialized]
    public Dictionary<string, int> dict = new Dictionary<string, int>();

    [NonSerialized]
    public TestData2 t2 = new TestData2();
    [NonSerialized]
    public List<TestData2> test2List = new List<TestData2>();
    [NonSerialized]
    public Dictionary<string, TestData2> test2Dict = new Dictionary<string, TestData2>();

    public string _list;
    public string _dict;
    public string _t2;
    public string _test2List;
    public string _test2Dict;
    private void Start() {

  }

    private void Update() {
    }

    public override void _SetUUID() {
        __uuid = name;
    }
}
