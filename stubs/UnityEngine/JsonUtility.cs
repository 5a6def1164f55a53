// Stand-in for the engine's JsonUtility (UnityEngine): hands on to System.Text.Json with the
// engine's field rules: public and [SerializeField] fields, not [NonSerialized] ones and not
// properties; a null string is written as "", as the engine writes it.
using System;
using System.Collections;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => obj == null ? "" : ToNode(obj).ToJsonString();

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            // Any type gets a new instance here, including types derived from UnityEngine.Object.
            // Unity's FromJson refuses those types, such as MonoBehaviour, and only
            // FromJsonOverwrite accepts them.
            object obj = Activator.CreateInstance(type, true);
            Fill(JsonNode.Parse(json) as JsonObject, obj);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite) =>
            Fill(JsonNode.Parse(json) as JsonObject, objectToOverwrite);

        static bool Supported(Type t) =>
            t.IsPrimitive || t == typeof(string) || t.IsEnum || t.IsArray && Supported(t.GetElementType())
            || Serialization.IsList(t) && Supported(t.GetGenericArguments()[0]) || Serialization.IsSerializableClass(t)
            || t.IsValueType && t.IsSerializable;

        static JsonObject ToNode(object obj)
        {
            var o = new JsonObject();
            foreach (var f in Serialization.Fields(obj.GetType()).Where(f => Supported(f.FieldType)))
                o[f.Name] = ToValue(f.GetValue(obj), f.FieldType);
            return o;
        }

        static JsonNode ToValue(object v, Type t)
        {
            if (t == typeof(string)) return JsonValue.Create((string)v ?? "");
            if (t.IsPrimitive || t.IsEnum) return JsonSerializer.SerializeToNode(v, t);
            if (t.IsArray || Serialization.IsList(t))
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var a = new JsonArray();
                foreach (var item in (IEnumerable)v ?? new object[0]) a.Add(ToValue(item, e));
                return a;
            }
            return ToNode(v ?? Activator.CreateInstance(t, true));
        }

        static void Fill(JsonObject node, object obj)
        {
            if (node == null) return;
            foreach (var f in Serialization.Fields(obj.GetType()).Where(f => Supported(f.FieldType)))
                if (node.TryGetPropertyValue(f.Name, out var value) && value != null)
                    f.SetValue(obj, FromValue(value, f.FieldType));
        }

        static object FromValue(JsonNode n, Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return n.Deserialize(t);
            if (t.IsArray || Serialization.IsList(t))
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = ((JsonArray)n).Select(i => FromValue(i, e)).ToArray();
                IList list = t.IsArray ? Array.CreateInstance(e, items.Length) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Length; i++)
                    if (t.IsArray) list[i] = items[i]; else list.Add(items[i]);
                return list;
            }
            object obj = Activator.CreateInstance(t, true);
            Fill(n as JsonObject, obj);
            return obj;
        }
    }
}
