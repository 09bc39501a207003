// Stand-in for what Unity's editor does with a scene's serialized fields, written for this
// project: a host sets a component's private [SerializeField] fields by name.
using System;
using System.Reflection;

namespace UnityEngine
{
    public static class Inspector
    {
        public static T Set<T>(this T target, string field, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo info = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    ?? t.GetField($"<{field}>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (info != null)
                {
                    info.SetValue(target, value);
                    return target;
                }
            }
            throw new ArgumentException($"{target.GetType().Name} has no field {field}");
        }
    }
}
