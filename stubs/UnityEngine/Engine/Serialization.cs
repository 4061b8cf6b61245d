// Stand-in for Unity's serializer (Unity engine): which fields are serialized, copying them for Instantiate, and the JSON form of .asset files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using LitJson;

namespace UnityEngine
{
    /// <summary>
    /// Unity's rules: public or [SerializeField] instance fields, not [NonSerialized], readonly or
    /// const, of a serializable type (primitives, enums, strings, structs, UnityEngine.Object
    /// references, [Serializable] classes, and arrays/lists of those).
    /// </summary>
    internal static class SerializedData
    {
        private const int MaxDepth = 10;

        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] GetFields(Type type)
        {
            FieldInfo[] fields;
            if (s_Fields.TryGetValue(type, out fields))
            {
                return fields;
            }
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            List<FieldInfo> result = new List<FieldInfo>();
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || Attribute.IsDefined(f, typeof(NonSerializedAttribute)))
                    {
                        continue;
                    }
                    if (!f.IsPublic && !Attribute.IsDefined(f, typeof(SerializeField)))
                    {
                        continue;
                    }
                    if (f.Name.IndexOf('<') >= 0 && !Attribute.IsDefined(f, typeof(SerializeField)))
                    {
                        continue;
                    }
                    if (!IsSerializableType(f.FieldType, 0))
                    {
                        continue;
                    }
                    result.Add(f);
                }
            }
            fields = result.ToArray();
            s_Fields[type] = fields;
            return fields;
        }

        internal static bool IsSerializableType(Type type, int depth)
        {
            if (depth > 2)
            {
                return false;
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal))
            {
                return true;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (typeof(Delegate).IsAssignableFrom(type) || type.IsPointer || type.IsInterface || type == typeof(object))
            {
                return false;
            }
            if (type.IsArray)
            {
                // The depth limit of 2 still accepts one container inside another. For example,
                // int[][] passes: the outer array at depth 0, the inner array at depth 1, then int
                // at depth 2. List<List<int>> passes the same way. Unity does not serialize fields
                // of such nested container types.
                return type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType(), depth + 1);
            }
            if (IsList(type))
            {
                return IsSerializableType(type.GetGenericArguments()[0], depth + 1);
            }
            if (type.IsValueType)
            {
                // Any struct outside the System namespaces passes here, whether or not it is
                // marked [Serializable]; Unity serializes a struct of the game's own only when it
                // carries [Serializable].
                return Nullable.GetUnderlyingType(type) == null && !type.IsGenericType
                    && (type.Namespace == null || !type.Namespace.StartsWith("System", StringComparison.Ordinal));
            }
            // [Serializable] classes of the game's own: not generic, not from the base library
            // (Dictionary, HashSet, Random... are not serialized by Unity).
            return type.IsClass && !type.IsAbstract && !type.IsGenericType
                && Attribute.IsDefined(type, typeof(SerializableAttribute), false)
                && (type.Namespace == null || !type.Namespace.StartsWith("System", StringComparison.Ordinal));
        }

        private static bool IsList(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
        }

        private static object NewInstance(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(type);
            }
        }

        // ---- copying (Instantiate) ----

        /// <summary>
        /// Copies serialized fields from source to target: plain values copied, lists and arrays
        /// rebuilt, [Serializable] objects cloned, object references remapped through the map of
        /// cloned objects (others kept). Null collections come out empty, as after Unity's
        /// deserialization.
        /// </summary>
        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in GetFields(source.GetType()))
            {
                f.SetValue(target, CopyValue(f.GetValue(source), f.FieldType, map, 0));
            }
        }

        private static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object reference = value as Object;
                if ((object)reference == null)
                {
                    return null;
                }
                Object mapped;
                if (map != null && map.TryGetValue(reference, out mapped))
                {
                    return mapped;
                }
                return reference;
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(decimal))
            {
                return value;
            }
            if (type == typeof(string))
            {
                return value ?? "";
            }
            if (depth > MaxDepth)
            {
                return value;
            }
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                Array source = value as Array;
                Array copy = Array.CreateInstance(element, source == null ? 0 : source.Length);
                for (int i = 0; source != null && i < source.Length; i++)
                {
                    copy.SetValue(CopyValue(source.GetValue(i), element, map, depth + 1), i);
                }
                return copy;
            }
            if (IsList(type))
            {
                Type element = type.GetGenericArguments()[0];
                IList copy = (IList)Activator.CreateInstance(type);
                IList source = value as IList;
                if (source != null)
                {
                    foreach (object item in source)
                    {
                        copy.Add(CopyValue(item, element, map, depth + 1));
                    }
                }
                return copy;
            }
            if (type.IsValueType)
            {
                if (value == null)
                {
                    return NewInstance(type);
                }
                // GetValue handed over a fresh box: deep-copy its reference-type fields in place.
                object boxed = value;
                foreach (FieldInfo f in GetValueFields(type))
                {
                    f.SetValue(boxed, CopyValue(f.GetValue(boxed), f.FieldType, map, depth + 1));
                }
                return boxed;
            }
            object instance = NewInstance(type);
            if (value != null)
            {
                foreach (FieldInfo f in GetFields(type))
                {
                    f.SetValue(instance, CopyValue(f.GetValue(value), f.FieldType, map, depth + 1));
                }
            }
            return instance;
        }

        /// <summary>
        /// The serialized fields of a struct that need a deep copy (reference types inside).
        /// </summary>
        private static FieldInfo[] GetValueFields(Type type)
        {
            List<FieldInfo> result = new List<FieldInfo>();
            foreach (FieldInfo f in GetFields(type))
            {
                if (!f.FieldType.IsValueType && f.FieldType != typeof(string) && !typeof(Object).IsAssignableFrom(f.FieldType))
                {
                    result.Add(f);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// What deserialization leaves in a fresh object: null lists/arrays become empty, null
        /// strings "", null [Serializable] objects new instances.
        /// </summary>
        internal static void FillDefaults(object target, int depth)
        {
            if (depth > MaxDepth)
            {
                return;
            }
            foreach (FieldInfo f in GetFields(target.GetType()))
            {
                Type type = f.FieldType;
                if (typeof(Object).IsAssignableFrom(type) || type.IsValueType)
                {
                    continue;
                }
                object value = f.GetValue(target);
                if (value == null)
                {
                    object fresh = CopyValue(null, type, null, depth);
                    f.SetValue(target, fresh);
                }
                else if (!type.IsArray && !IsList(type) && type != typeof(string))
                {
                    FillDefaults(value, depth + 1);
                }
            }
        }

        // ---- JSON (.asset files) ----

        internal static string ToJson(object source)
        {
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);
            writer.PrettyPrint = true;
            writer.IndentValue = 2;
            WriteObject(writer, source, 0);
            return sb.ToString();
        }

        private static void WriteObject(JsonWriter writer, object source, int depth)
        {
            writer.WriteObjectStart();
            foreach (FieldInfo f in GetFields(source.GetType()))
            {
                writer.WritePropertyName(f.Name);
                WriteValue(writer, f.GetValue(source), f.FieldType, depth + 1);
            }
            writer.WriteObjectEnd();
        }

        private static void WriteValue(JsonWriter writer, object value, Type type, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object reference = value as Object;
                if (reference == null)
                {
                    writer.Write((string)null);
                }
                else
                {
                    // An object reference is stored only as the object's name, and ReadValue loads
                    // it back by that name through Resources.Load. Unity's asset files refer to
                    // objects by file id and GUID, so two objects that share a name cannot be told
                    // apart here.
                    writer.Write(reference.name);
                }
                return;
            }
            if (value == null)
            {
                if (type == typeof(string))
                {
                    writer.Write("");
                }
                else if (type.IsArray || IsList(type))
                {
                    writer.WriteArrayStart();
                    writer.WriteArrayEnd();
                }
                else
                {
                    writer.Write((string)null);
                }
                return;
            }
            if (type.IsEnum)
            {
                writer.Write(Convert.ToInt64(value, CultureInfo.InvariantCulture));
                return;
            }
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: writer.Write((bool)value); return;
                case TypeCode.String: writer.Write((string)value); return;
                case TypeCode.Char: writer.Write(value.ToString()); return;
                case TypeCode.Single: writer.Write(double.Parse(((float)value).ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture)); return;
                case TypeCode.Double: writer.Write((double)value); return;
                case TypeCode.Decimal: writer.Write((decimal)value); return;
                case TypeCode.UInt64: writer.Write((ulong)value); return;
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                    writer.Write(Convert.ToInt32(value, CultureInfo.InvariantCulture)); return;
                case TypeCode.UInt32:
                case TypeCode.Int64:
                    writer.Write(Convert.ToInt64(value, CultureInfo.InvariantCulture)); return;
            }
            if (type.IsArray || IsList(type))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                writer.WriteArrayStart();
                foreach (object item in (IEnumerable)value)
                {
                    WriteValue(writer, item, element, depth + 1);
                }
                writer.WriteArrayEnd();
                return;
            }
            if (depth > MaxDepth)
            {
                writer.Write((string)null);
                return;
            }
            WriteObject(writer, value, depth);
        }

        /// <summary>
        /// Sets the target's serialized fields from a JSON object; fields the JSON lacks keep their
        /// values.
        /// </summary>
        internal static void FromJson(JsonData data, object target)
        {
            if (data == null || !data.IsObject)
            {
                return;
            }
            foreach (FieldInfo f in GetFields(target.GetType()))
            {
                if (!data.ContainsKey(f.Name))
                {
                    continue;
                }
                f.SetValue(target, ReadValue(data[f.Name], f.FieldType, f.GetValue(target), 0));
            }
        }

        private static object ReadValue(JsonData data, Type type, object current, int depth)
        {
            if (data == null)
            {
                return type.IsValueType ? (current ?? NewInstance(type)) : null;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (data.IsString)
                {
                    // A name is turned back into an object only through Resources.Load; Unity
                    // resolves asset references by file id and GUID rather than by name.
                    return Resources.Load((string)data, type);
                }
                return null;
            }
            if (type.IsEnum)
            {
                if (data.IsString)
                {
                    return Enum.Parse(type, (string)data, true);
                }
                return Enum.ToObject(type, Convert.ToInt64(Scalar(data), CultureInfo.InvariantCulture));
            }
            if (type == typeof(string))
            {
                return data.IsString ? (string)data : data.ToString();
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                object scalar = Scalar(data);
                if (type == typeof(bool) && !(scalar is bool))
                {
                    return Convert.ToDouble(scalar, CultureInfo.InvariantCulture) != 0.0;
                }
                return Convert.ChangeType(scalar, type, CultureInfo.InvariantCulture);
            }
            if (type.IsArray || IsList(type))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                List<object> items = new List<object>();
                if (data.IsArray)
                {
                    for (int i = 0; i < data.Count; i++)
                    {
                        items.Add(ReadValue(data[i], element, null, depth + 1));
                    }
                }
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        array.SetValue(items[i], i);
                    }
                    return array;
                }
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in items)
                {
                    list.Add(item);
                }
                return list;
            }
            if (!data.IsObject || depth > MaxDepth)
            {
                return current;
            }
            object instance = current ?? NewInstance(type);
            foreach (FieldInfo f in GetFields(type))
            {
                if (data.ContainsKey(f.Name))
                {
                    f.SetValue(instance, ReadValue(data[f.Name], f.FieldType, f.GetValue(instance), depth + 1));
                }
            }
            return instance;
        }

        private static object Scalar(JsonData data)
        {
            if (data.IsInt) { return (int)data; }
            if (data.IsLong) { return (long)data; }
            if (data.IsDouble) { return (double)data; }
            if (data.IsBoolean) { return (bool)data; }
            if (data.IsString) { return double.Parse((string)data, CultureInfo.InvariantCulture); }
            return 0;
        }
    }
}
