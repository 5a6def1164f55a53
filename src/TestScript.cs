/*
 * On start, builds a TestData with a nested object, a list entry and a dictionary entry. It
 * serializes that to a string, deserializes it back and logs a dictionary entry's name to show the
 * round trip.
 */
using UnityEngine;

public class TestScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Test();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void Test() {
        //测试序列化和反序列化 

        TestData2 data2 = new TestData2();
        data2.name = "listname";

        TestData2 data3 = new TestData2();
        data3.name = "dictname";
        TestData data = new TestData();
        data.t2.name = "t2name";
        data.test2List.Add(data2);
        data.test2Dict[data3.name] = data3;
        string rs = JsonSerializableBase.SerializeObject(data);
        Debug.Log("test " + rs);
        TestData testData2 = JsonSerializableBase.DeserializeObject<TestData>(rs);
        // The lookup throws if the dictionary entry did not survive the round trip.
        Debug.Log("test2 name is  " + testData2.test2Dict["dictname"].name);
    }
}
