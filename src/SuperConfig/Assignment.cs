/*
 * Fills the properties of config objects from LitJson data by reflection. Assign handles one
 * property marked with this attribute: scalar types go to ConvertData, and list types go to
 * ConvertList, which checks nesting with GetDep and then converts each element through
 * ConvertData. ConvertData turns the JSON text into a primitive, a Unity vector or an enum. It
 * also builds an inline object wrapped in <jsonData> tags by calling Assign again on each marked
 * property, or finds a row of another table by its key. Most conversion failures come out as
 * ConfigException, while vector parse errors and unsupported list element types are only logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using LitJson;
using UnityEngine;

namespace SuperConfig
{
    /// <summary>
    /// Only properties can carry this marker; ConvertData scans a type's properties for it when
    /// building inline objects.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class Assignment : Attribute
    {
        /// <summary>
        /// A property type with no generic arguments is converted directly; any other type is
        /// treated as a list whose element type comes from unwrapping the generic arguments.
        /// </summary>
        public void Assign(PropertyInfo pi, ConfigDataBase db, JsonData data)
        {
            if (pi.PropertyType.GenericTypeArguments == null ||
                pi.PropertyType.GenericTypeArguments.Length == 0)
            {
                pi.SetValue(db, ConvertData(pi.PropertyType, data, pi));
            }
            else
            {
                Type t = pi.PropertyType;
                // Walks to the innermost generic argument, so List<int> and List<List<int>> both
                // end at Int32; the actual nesting depth is checked later by GetDep.
                while (t.GenericTypeArguments != null && t.GenericTypeArguments.Length > 0)
                {
                    t = t.GenericTypeArguments[0];
                }

                object value = null;
                // The element type is matched by its lowercase CLR name, so only these cases are
                // supported; any other type logs an error and leaves value null, which is still
                // assigned below.
                switch (t.Name.ToLower())
                {
                    case "single": value = ConvertList<float>(t, data, pi); break;
                    case "string": value = ConvertList<string>(t, data, pi); break;
                    case "int32": value = ConvertList<int>(t, data, pi); break;
                    //Custom type
                    case "cfg_marble": value = ConvertList<CFG_Marble>(t, data, pi); break;
                    case "cfg_regionlevels": value = ConvertList<CFG_RegionLevels>(t, data, pi); break;
                    case "cfg_dialogue": value = ConvertList<CFG_Dialogue>(t, data, pi); break;
                    case "vector2": value = ConvertList<Vector2>(t, data, pi); break;
                    default:
                        Debug.LogError("CONFIG_未添加List逻辑的类型 : " + t.Name.ToLower()); 
                        break;
                }

                pi.SetValue(db, value);
            }
        }

        /// <summary>
        /// Trimmed, case-insensitive "false", "0" or blank give false; any other text, such as
        /// "yes" or "2", gives true.
        /// </summary>
        private static bool ConvertBool(string value)
        {
            string param = value.Trim().ToLower();
            if (param == "false" || param == "0" || param == "")
                return false;
            return true;
        }

        /// <summary>
        /// Expects three comma-separated floats, so "1,2.5,3" gives (1, 2.5, 3); missing parts or
        /// bad numbers are logged and yield Vector3.zero instead of throwing.
        /// </summary>
        private static Vector3 ConverVector3(string value)
        {
            var vector3 = Vector3.zero;
            try
            {
                var strArr = value.Split(',');
                vector3 = new Vector3(float.Parse(strArr[0]), float.Parse(strArr[1]), float.Parse(strArr[2]));
            }
            catch (System.Exception exc)
            {
                Debug.LogError(value + " 转换 Vector3 出错,错误信息:\n" + exc.Message);
                Debug.LogError("错误数值:" + value);
            }

            return vector3;
        }

        /// <summary>
        /// Same as ConverVector3 with two parts; on failure it logs and returns Vector2.zero.
        /// </summary>
        private static Vector2 ConverVector2(string value)
        {
            var vector2 = Vector2.zero;
            try
            {
                var strArr = value.Split(',');
                vector2 = new Vector2(float.Parse(strArr[0]), float.Parse(strArr[1]));
            }
            catch (System.Exception exc)
            {
                Debug.LogError(value + " 转换 Vector2 出错,错误信息:\n" + exc.Message);
                Debug.LogError("错误数值:" + value);
            }

            return vector2;
        }

        /// <summary>
        /// Matches a value wrapped entirely in &lt;jsonData&gt;...&lt;/jsonData&gt;, which marks an
        /// inline JSON object rather than a key into another table.
        /// </summary>
        private static readonly Regex JsonDataReg = new Regex(@"^<jsonData>.*</jsonData>$");

        /// <summary>
        /// Dispatches on the lowercase CLR type name. For numeric and text types, a null or empty
        /// value yields the type's zero, or null for string, rather than an error.
        /// </summary>
        private static object ConvertData(Type baseType, JsonData data, PropertyInfo pi)
        {
            try
            {
                switch (baseType.Name.ToLower())
                {
                    case "string": return data == null || string.IsNullOrEmpty(data.ToString()) ? null : data.ToString();
                    case "single": return data == null || string.IsNullOrEmpty(data.ToString()) ? 0f : float.Parse(data.ToString());
                    case "int32": return data == null || string.IsNullOrEmpty(data.ToString()) ? 0 : int.Parse(data.ToString());
                    case "uint64": return data == null || string.IsNullOrEmpty(data.ToString()) ? 0ul : ulong.Parse(data.ToString());
                    case "boolean": return data != null && !string.IsNullOrEmpty(data.ToString()) && ConvertBool(data.ToString());
                    case "double": return data == null || string.IsNullOrEmpty(data.ToString()) ? 0d : double.Parse(data.ToString());
                    case "int64": return data == null || string.IsNullOrEmpty(data.ToString()) ? 0L : long.Parse(data.ToString());
                    case "int16": return data == null || string.IsNullOrEmpty(data.ToString()) ? (short)0 : short.Parse(data.ToString());
                    case "char": return data == null || string.IsNullOrEmpty(data.ToString()) ? '\0' : char.Parse(data.ToString());
                    case "uint32": return data == null || string.IsNullOrEmpty(data.ToString()) ? 0U : uint.Parse(data.ToString());
                    case "byte": return data == null || string.IsNullOrEmpty(data.ToString()) ? (byte)0 : byte.Parse(data.ToString());
                    case "decimal": return data == null || string.IsNullOrEmpty(data.ToString()) ? decimal.Zero : decimal.Parse(data.ToString());
                    // Unlike the cases above, these call ToString without a null check; a null
                    // value is caught below and reported as ConfigException.
                    case "vector3":
                        return ConverVector3(data.ToString());
                    case "vector2":
                        return ConverVector2(data.ToString());
                    default:
                        // A blank enum value becomes 0 for a [Flags] enum, and otherwise becomes
                        // the first public static field that reflection returns.
                        if (baseType.IsEnum)
                        {
                            //没定义
                            if (data == null || string.IsNullOrEmpty(data.ToString()))
                            {
                                //标注[Flags]表示位运算的枚举
                                if (Attribute.IsDefined(baseType, typeof(FlagsAttribute)))
                                    return Enum.ToObject(baseType, 0);
                                else //不是位运算的枚举则采用默认的第一个值
                                    return baseType.GetFields(BindingFlags.Static | BindingFlags.Public)[0].GetValue(pi);
                            }
                            // Numeric text is taken as the underlying value, so "2" gives the
                            // member whose value is 2; any other text is parsed as a member name
                            // by Enum.Parse.
                            int value;
                            if (int.TryParse(data.ToString(), out value))
                                return Enum.ToObject(baseType, value);
                            return Enum.Parse(baseType, data.ToString());
                        }
                        // Any other type with a blank value is left null.
                        if (data == null || string.IsNullOrEmpty(data.ToString()))
                            return null;
                        if (JsonDataReg.IsMatch(data.ToString()))
                        {
                            var t = data.ToString();
                            // Strips the tags: "<jsonData>" is 10 characters and "</jsonData>" is
                            // 11, so a 25-character input keeps the 4 characters starting at index
                            // 10.
                            t = t.Substring(10, t.Length - 21);
                            var json = JsonMapper.ToObject(t);
                            // Builds the object through the first parameterless constructor,
                            // public or not. It then fills each property marked with this
                            // attribute from the JSON member of the same name by calling Assign
                            // recursively.
                            var type = baseType.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).First(info => info.GetParameters().Length == 0).Invoke(null) as ConfigDataBase;
                            var prs = baseType.GetProperties();
                            for (int i = 0; i < prs.Length; i++)
                            {
                                var pr = prs[i];
                                var ass = pr.GetCustomAttribute<Assignment>();
                                if (ass != null)
                                {
                                    try
                                    {
                                        ass.Assign(pr, type, json[pr.Name]);
                                    }
                                    catch (Exception)
                                    {
                                        // A failure in any nested property is reported as
                                        // ConfigException naming the type and the property.
                                        throw new ConfigException(string.Format("※data中数据异常：{0}.{1}", baseType, pr.Name));
                                    }
                                }
                            }
                            return type;
                        }
                        else
                        {
                            // Otherwise the text is a key into another table. The static
                            // Get(string) is looked up on the row type's base class, the
                            // ConfigDataBase<T> it derives from, and invoked; for a static method
                            // the target argument is ignored.
                            var m = baseType.BaseType.GetMethod("Get", new[] { typeof(string) });
                            return m.Invoke(pi, new[] { data.ToString() });
                        }
                }
            }
            catch (Exception e)
            {
                // ConfigException from a nested conversion passes through as it is; anything else,
                // such as a parse error or a missing key, is rewrapped with a message naming the
                // table and the value.
                if (e is ConfigException) throw e;
                throw new ConfigException(string.Format("查询表 <{0}> 的数据<{1}> 时出错。请检查：\r\n1.是否存在id/key为<{2}>的数据？\r\n2.在<{3}>中是否有空行导致表数据不完整？\r\n3.数据类型是否匹配？",
                    baseType, data, data, baseType));
            }
        }

        /// <summary>
        /// Returns null for null data or a non-array value. A flat array converts each element with
        /// ConvertData and casts it to T; deeper nesting only logs an error and returns an empty
        /// list.
        /// </summary>
        private static List<T> ConvertList<T>(Type baseType, JsonData datas, PropertyInfo pi)
        {
            if (datas == null) return null;
            int dep = GetDep(datas);
            if (dep <= 0) return null;
            List<T> result = new List<T>();
            if (dep <= 1)
            {
                foreach (JsonData data in datas)
                {
                    result.Add((T)ConvertData(baseType, data, pi));
                }
            }
            else
            {
                Debug.LogError("CONFIG_未定义多重嵌套list的逻辑");
            }

            return result;
        }

        private static Type CreateType(Type baseType, int dep)
        {
            Type result = baseType;
            for (int i = 0; i < dep; i++)
            {
                result = Type.GetType("System.Collections.Generic.List`1").MakeGenericType(result);
            }

            return result;
        }

        /// <summary>
        /// Estimates array nesting from the serialized JSON. Inline &lt;jsonData&gt; blocks and
        /// quoted strings are removed so their brackets don't count, then '[' characters are
        /// counted until the first ']'. For example, [[1,2],[3]] gives 2, [1,2] gives 1 and a plain
        /// number gives 0.
        /// </summary>
        private static int GetDep(JsonData jd)
        {
            string str = jd.ToJson();
            str = Regex.Replace(str, "<jsonData>.*?</jsonData>", "");
            str = Regex.Replace(str, "\".*?\"", "");
            int dep = 0;
            foreach (char c in str.ToCharArray())
            {
                if (c == '[') dep++;
                else if (c == ']') break;
            }

            return dep;
        }
    }
}
