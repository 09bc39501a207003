// Stand-in for Unity's JsonUtility, written for this project: System.Text.Json does the work, told
// Unity's rules: public and [SerializeField] fields, no properties, [NonSerialized] left out,
// [FormerlySerializedAs] names read, enums as numbers.
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using UnityEngine.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { UnityFields } }
        };

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), Options);
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, Options);
        }

        private static void UnityFields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object)
            {
                return;
            }
            info.Properties.Clear();
            // The root and nested objects are built through their parameterless constructor where
            // they have one, and left unconstructed otherwise.
            Type type = info.Type;
            ConstructorInfo constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            info.CreateObject = constructor != null ? () => constructor.Invoke(null) : () => RuntimeHelpers.GetUninitializedObject(type);
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField));
                    if (!serialized || field.IsDefined(typeof(NonSerializedAttribute)))
                    {
                        continue;
                    }
                    FieldInfo f = field;
                    JsonPropertyInfo property = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                    property.Get = f.GetValue;
                    property.Set = f.SetValue;
                    info.Properties.Add(property);
                    FormerlySerializedAsAttribute former = f.GetCustomAttribute<FormerlySerializedAsAttribute>();
                    if (former != null)
                    {
                        JsonPropertyInfo old = info.CreateJsonPropertyInfo(f.FieldType, former.oldName);
                        old.Set = f.SetValue;
                        old.ShouldSerialize = (_, _) => false;
                        info.Properties.Add(old);
                    }
                }
            }
        }
    }
}
