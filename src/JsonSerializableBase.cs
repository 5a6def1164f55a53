/*
 * Turns objects that hold lists, dictionaries and nested objects into flat text that JsonUtility
 * can store, and rebuilds them afterwards. Before serializing, each field X that is not a
 * primitive or string is encoded into a string companion field _X, recursing into nested
 * JsonSerializableBase values. After deserializing, the companions are decoded back into X. Every
 * encoded item is Base64 of its UTF-8 text followed by a newline, with dictionary entries written
 * as key:value. The static helpers call the steps in the needed order: OnBeforeSerialize then
 * ToJson, and FromJson then OnAfterDeserialize.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;


/// <summary>
/// Subclasses must declare a string companion _X for every field X that is not a primitive or
/// string; both passes throw when one is missing.
/// </summary>
public abstract class JsonSerializableBase
{
    /// <summary>
    /// Being a string, this field is skipped by both passes and is left to JsonUtility like any
    /// other string field.
    /// </summary>
    public string __uuid;
    public void OnBeforeSerialize() {
        // _SetUUID runs first, so every object encoded here, nested ones included, has its hook
        // called before its JSON is taken.
        _SetUUID();
        // Fields are read from the runtime type, so subclass fields are covered. Companions are
        // found by name, so a repeated field name (such as a field hidden with new) is refused
        // before anything is written.
        FieldInfo[] fields = this.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (fields.GroupBy(f => f.Name).Any(g => g.Count() > 1)) {
            throw new Exception("父类和子类中有相同的属性名");
        }
        foreach (var f in fields) {
            if (f.IsStatic || f.IsLiteral) continue;
            Type ft = f.FieldType;
            // Primitives and strings, companions included, are left to JsonUtility. Any other
            // field type must have a companion, even a type that no branch below encodes.
            if (!(ft.IsPrimitive || ft == typeof(string))) {
                string name = "_" + f.Name;
                FieldInfo companion = this.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (companion == null) {
                    throw new Exception("类 " + this.GetType().Name + " 的属性 " + f.Name + " 没有实现 string " + name + " 这个属性");
                }
                if (ft.IsGenericType) {
                    if (ft.GetGenericTypeDefinition() == typeof(List<>) || ft.GetGenericTypeDefinition() == typeof(Dictionary<,>)) {
                        if (ft.GetGenericTypeDefinition() == typeof(List<>)) {
                            // A null or empty list gives an empty companion. Example: List<int>
                            // {1, 23} becomes "MQ==\nMjM=\n", the Base64 of "1" and of "23", each
                            // closed by a newline.
                            var obj = f.GetValue(this) as ICollection;
                            string msg2 = "";
                            if (obj != null && obj.Count > 0) {
                                foreach (var a in obj) {
                                    if (a is JsonSerializableBase) {
                                        var b = a as JsonSerializableBase;
                                        // Nested items get their own companions filled before
                                        // ToJson; without this step their list, dictionary and
                                        // object fields would not reach the JSON.
                                        b.OnBeforeSerialize();
                                        msg2 += Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonUtility.ToJson(a))) + "\n";
                                    } else {
                                        // Null items are saved as empty strings.
                                        msg2 += (Convert.ToBase64String(Encoding.UTF8.GetBytes(a?.ToString() ?? ""))) + "\n";
                                    }
                                }
                            }
                            companion.SetValue(this, msg2);
                            continue;
                        }
                        if (ft.GetGenericTypeDefinition() == typeof(Dictionary<,>)) {
                            Type[] ts = ft.GetGenericArguments();
                            Type keyType = ts[0];
                            Type valueType = ts[1];
                            // Keys are always written and read back as strings, so any other key
                            // type is refused.
                            if (keyType != typeof(string)) {
                                throw new Exception("类 " + this.GetType().Name + " 的属性 " + f.Name + "  dict key 没有实现 string ");
                            }
                            string msg = "";
                            object d = f.GetValue(this);
                            // Base64 never contains ':', so the one colon between key and value
                            // stays unambiguous when the text is split. Example: {"a": 5} becomes
                            // "YQ==:NQ==\n".
                            if (valueType.IsPrimitive || valueType == typeof(string)) {
                                // A null dictionary is saved as an empty one.
                                if (d == null) {
                                    companion.SetValue(this, msg);
                                    continue;
                                } else {
                                    foreach (DictionaryEntry kvp in d as IDictionary) {
                                        object key = kvp.Key;
                                        object value = kvp.Value;
                                        msg += Convert.ToBase64String(Encoding.UTF8.GetBytes(key?.ToString() ?? "")) + ":" + Convert.ToBase64String(Encoding.UTF8.GetBytes(value?.ToString() ?? "")) + "\n";
                                    }
                                    companion.SetValue(this, msg);
                                }
                            } else {
                                if (d == null) {
                                    companion.SetValue(this, msg);
                                    continue;
                                }
                                foreach(DictionaryEntry kvp in d as IDictionary) {
                                    object key = kvp.Key;
                                    object value = kvp.Value;
                                    // Only values that are JsonSerializableBase are written here.
                                    // Null values and values of any other type are left out of the
                                    // companion, so those entries are absent after decoding.
                                    if (value is JsonSerializableBase) {
                                        string str = Convert.ToBase64String(Encoding.UTF8.GetBytes(key?.ToString() ?? ""));
                                        var a = value as JsonSerializableBase;
                                        a.OnBeforeSerialize();
                                        string v = Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonUtility.ToJson(value))) + "\n";
                                        msg += str + ":" + v;
                                    }
                                }
                                companion.SetValue(this, msg);
                            }
                        }
                    }
                }
                // Non-generic fields reach this test, and so do dictionary fields after the branch
                // above; a dictionary type never matches it.
                if (typeof(JsonSerializableBase).IsAssignableFrom(ft)) {
                    var nested = f.GetValue(this) as JsonSerializableBase;
                    // A null nested object is saved as an empty string.
                    nested?.OnBeforeSerialize();
                    // The whole nested JSON, including its own filled companions, is
                    // Base64-encoded into one string.
                    string msg = nested == null ? "" : Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonUtility.ToJson(f.GetValue(this))));
                    companion.SetValue(this, msg);
                }
            }
        }
    }

    /// <summary>
    /// Called at the start of every OnBeforeSerialize, for the root object and for each nested
    /// object reached through lists, dictionaries and fields.
    /// </summary>
    public abstract void _SetUUID();

    /// <summary>
    /// Must run after JsonUtility has filled the companions. It decodes each companion and assigns
    /// a new collection or object to the matching field, recursing into nested objects.
    /// </summary>
    public void OnAfterDeserialize() {
        FieldInfo[] fields = this.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        foreach (var f in fields) {
            if (f.IsStatic || f.IsLiteral) continue;
            Type ft = f.FieldType;
            if (!(ft.IsPrimitive || ft == typeof(string))) {
                string name = "_" + f.Name;
                FieldInfo companion = this.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (companion == null) {
                    throw new Exception("类 " + this.GetType().Name + " 的属性 " + f.Name + " 没有实现 string " + name + " 这个属性");
                }
                if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) {
                   var sv = companion.GetValue(this) as string;
                    // A companion holding exactly "[]" leaves the list field as it is.
                    if (sv == "[]") {
                        continue;
                    }
                    Type eleType = ft.GetGenericArguments()[0];
                    // An empty companion splits into one empty segment, which SkipLast drops, so
                    // the result is an empty list.
                    string[] ss = sv.Split('\n');
                    List<string> list = new List<string>();
                    // Every item ends with a newline, so only the text after the last one is skipped.
                    foreach (var s in ss.SkipLast(1)) {
                        byte[] bs = Convert.FromBase64String(s);
                        string aa = Encoding.UTF8.GetString(bs);
                        list.Add(aa);
                    }
                    // Items are parsed back with the helpers below. A null item was saved as "",
                    // so it comes back as 0 or false with an error logged, or as "" in a string
                    // list. Element types not listed here leave the field unchanged.
                    if (eleType == typeof(int)) {
                        var il = new List<int>();
                        foreach (var item in list) {
                            il.Add(StringToInt(item));
                        }
                        f.SetValue(this, il);
                    } else if (eleType == typeof(byte)) {
                        var il = new List<byte>();
                        foreach (var item in list) {
                            il.Add(StringToByte(item));
                        }
                        f.SetValue(this, il);
                    }else if (eleType == typeof(short)) {
                        var il = new List<short>();
                        foreach (var item in list) {
                            il.Add(StringToShort(item));
                        }
                        f.SetValue(this, il);
                    }else if (eleType == typeof(float)) {
                        var il = new List<float>();
                        foreach (var item in list) {
                            il.Add(StringToFloat(item));
                        }
                        f.SetValue(this, il);
                    }else if (eleType == typeof(double)) {
                        var il = new List<double>();
                        foreach (var item in list) {
                            il.Add(StringToDouble(item));
                        }
                        f.SetValue(this, il);
                    }else if (eleType == typeof(bool)) {
                        var il = new List<bool>();
                        foreach (var item in list) {
                            il.Add(StringToBool(item));
                        }
                        f.SetValue(this, il);
                    }else if (eleType == typeof(string)) {
                        f.SetValue(this, list);
                    } else if (typeof(JsonSerializableBase).IsAssignableFrom(eleType)) {
                        // The list is built through reflection so that its runtime type is
                        // List<eleType>, which the field can hold.
                        var li = Activator.CreateInstance(typeof(List<>).MakeGenericType(new Type[] { eleType })) as IList;
                        foreach (var item in list) {
                            var et = JsonUtility.FromJson(item, eleType);
                            var b = et as JsonSerializableBase;
                            b.OnAfterDeserialize();
                            li.Add(et);
                        }
                        f.SetValue(this, li);
                    }
                } else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(Dictionary<,>)) {
                    // An empty companion yields no entries, so the field gets an empty dictionary.
                    var sv = companion.GetValue(this) as string;
                    
                    Type[] ts = ft.GetGenericArguments();
                    Type valueType = ts[1];
                    string[] ss = sv.Split('\n');
                    var dict = new Dictionary<string, string>();
                    foreach (var item in ss) {
                        // Blank segments are skipped, including the one that follows the final
                        // newline.
                        if (item == "") continue;
                        var keyvalue = item.Split(":");
                        byte[] keyby = Convert.FromBase64String(keyvalue[0]);
                        byte[] valueby = Convert.FromBase64String(keyvalue[1]);
                        string key = Encoding.UTF8.GetString(keyby);
                        string value = Encoding.UTF8.GetString(valueby);
                        // If a key appears more than once, its last value wins.
                        dict[key] = value;
                    }
                    if (valueType == typeof(int)) {
                        var il = new Dictionary<string, int>();
                        foreach(var item in dict) {
                            il[item.Key] = StringToInt(item.Value);
                        }
                        f.SetValue(this, il);
                    } else if (valueType == typeof(byte)) {
                        var il = new Dictionary<string, byte>();
                        foreach (var item in dict) {
                            il[item.Key] = StringToByte(item.Value);
                        }
                        f.SetValue(this, il);
                    } else if (valueType == typeof(short)) {
                        var il = new Dictionary<string, short>();
                        foreach (var item in dict) {
                            il[item.Key] = StringToShort(item.Value);
                        }
                        f.SetValue(this, il);
                    } else if (valueType == typeof(float)) {
                        var il = new Dictionary<string, float>();
                        foreach (var item in dict) {
                            il[item.Key] = StringToFloat(item.Value);
                        }
                        f.SetValue(this, il);
                    } else if (valueType == typeof(double)) {
                        var il = new Dictionary<string, double>();
                        foreach (var item in dict) {
                            il[item.Key] = StringToDouble(item.Value);
                        }
                        f.SetValue(this, il);
                    } else if (valueType == typeof(bool)) {
                        var il = new Dictionary<string, bool>();
                        foreach (var item in dict) {
                            il[item.Key] = StringToBool(item.Value);
                        }
                        f.SetValue(this, il);
                    } else if (typeof(JsonSerializableBase).IsAssignableFrom(valueType)) {
                        // Values are added through a reflected Add on a Dictionary<string,
                        // valueType>. The keys are already unique at this point, so Add never
                        // meets a duplicate.
                        var dictType = typeof(Dictionary<,>).MakeGenericType(new Type[] { typeof(string), valueType });
                        var inst = Activator.CreateInstance(dictType);
                        foreach (var item in dict) {
                            var et = JsonUtility.FromJson(item.Value, valueType);
                            var b = et as JsonSerializableBase;
                            b.OnAfterDeserialize();
                            dictType.GetMethod("Add").Invoke(inst, new object[] { item.Key, et });
                        }
                        f.SetValue(this, inst);
                    } else if (valueType == typeof(string)) {
                        // The intermediate string dictionary is assigned to the field as it is.
                        f.SetValue(this, dict);
                    } else {
                        // Any other value type is converted with Convert.ChangeType, which throws
                        // for types that are not IConvertible.
                        var li = Activator.CreateInstance(ft) as IDictionary;
                        foreach (var item in dict) {
                            li[item.Key] = Convert.ChangeType(item.Value, valueType);
                        }
                        f.SetValue(this, li);
                    }
                } else if (typeof(JsonSerializableBase).IsAssignableFrom(ft)) {
                    // An empty companion decodes to zero bytes and sets the field to null,
                    // matching how a null object was saved.
                    byte[] b = Convert.FromBase64String(companion.GetValue(this) as string);
                    var a = b.Length == 0 ? null : JsonUtility.FromJson(Encoding.UTF8.GetString(b), ft) as JsonSerializableBase;
                    a?.OnAfterDeserialize();
                    f.SetValue(this, a);
                }
            }
        }
    }
    
    /// <summary>
    /// Each parser returns the parsed value. When the text does not parse, for example an empty
    /// string, it logs an error and returns false or 0.
    /// </summary>
    public static bool StringToBool(string str) {
        if (bool.TryParse(str, out bool result)) {
            return result;
        } else {
            Debug.LogError("Invalid bool string: " + str);
            return false;
        }
    }
    public static short StringToShort(string str) {
        if (short.TryParse(str, out short result)) {
            return result;
        } else {
            Debug.LogError("Invalid short string: " + str);
            return 0;
        }
    }
    public static byte StringToByte(string str) {
        if (byte.TryParse(str, out byte result)) {
            return result;
        } else {
            Debug.LogError("Invalid byte string: " + str);
            return 0;
        }
    }
    public static int StringToInt(string str) {
        if (int.TryParse(str, out int result)) {
            return result;
        } else {
            Debug.LogError("Invalid int string: " + str);
            return 0;
        }
    }

    /// <summary>
    /// Float and double text is written by ToString and read back by TryParse, and both use the
    /// current culture.
    /// </summary>
    public static float StringToFloat(string str) {
        if (float.TryParse(str, out float result)) {
            return result;
        } else {
            Debug.LogError("Invalid float string: " + str);
            return 0;
        }
    }
    public static double StringToDouble(string str) {
        if (double.TryParse(str, out double result)) {
            return result;
        } else {
            Debug.LogError("Invalid double string: " + str);
            return 0;
        }
    }


    /// <summary>
    /// Fills every companion first, then lets JsonUtility write the object.
    /// </summary>
    public static string SerializeObject<T>(T obj) where T : JsonSerializableBase {
        obj.OnBeforeSerialize();
        return JsonUtility.ToJson(obj);
    }
    
    /// <summary>
    /// JsonUtility fills the fields and companions first; the decode pass then rebuilds the
    /// collections and nested objects.
    /// </summary>
    public static T DeserializeObject<T>(string json) where T : JsonSerializableBase {
        var c = JsonUtility.FromJson<T>(json);
        c.OnAfterDeserialize();
        return c;
    }
    
    /// <summary>
    /// Works like the overload above but fills an existing instance. The fields decoded here are
    /// replaced by new collections or objects.
    /// </summary>
    public static void DeserializeObject<T>(string json,T obj) where T : JsonSerializableBase {
        JsonUtility.FromJsonOverwrite(json,obj);
        obj.OnAfterDeserialize();
    }
}
