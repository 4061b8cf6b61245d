/*
 * Provides the base for config rows, each carrying an id and a key. ConfigDataBase<T> keeps static
 * tables for each row type: a list in registration order plus indexes by id and by key, which rows
 * join by calling Init. The static accessors read only these tables, so rows must be registered
 * before any lookup, including the key lookups Assignment makes when one table refers to another.
 * Dispose empties the tables of one row type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SuperConfig
{

        /// <summary>
        /// Static fields are separate for each closed generic type, so every T gets its own three
        /// tables.
        /// </summary>
        public abstract class ConfigDataBase<T> : ConfigDataBase
        {
            /// <summary>
            /// Rows in registration order; All hands out this same list, so callers share it and
            /// can modify it.
            /// </summary>
            private static readonly List<T> Data = new List<T>();
            private static readonly Dictionary<int, T> DataWithId = new Dictionary<int, T>();
            private static readonly Dictionary<string, T> DataWithKey = new Dictionary<string, T>();

            /// <summary>
            /// Sets id and key only; the row joins the tables only once Init is called.
            /// </summary>
            protected ConfigDataBase(int id, string key)
            {
                this.id = id;
                this.key = key;
            }

            /// <summary>
            /// 初始化配置项，将配置项添加到配置表中
            /// </summary>
            /// <param name="child"></param>
            protected void Init(T child)
            {
                // Ids and keys must be unique per T, because Dictionary.Add throws on a duplicate
                // id or key, and on a null key.
                Data.Add(child);
                DataWithId.Add(id, child);
                DataWithKey.Add(key, child);
            }

            /// <summary>
            /// 根据ID找一个
            /// </summary>
            /// <param name="id"></param>
            /// <returns></returns>
            public static T Get(int id)
            {
                // Throws KeyNotFoundException for an unknown id; check with Contains first when
                // the id may be absent.
                return DataWithId[id];
            }

            /// <summary>
            /// 根据唯一键找一个
            /// </summary>
            /// <param name="key"></param>
            /// <returns></returns>
            public static T Get(string key)
            {
                // Same for keys; Assignment reaches this overload by reflection to resolve
                // references between tables.
                return DataWithKey[key];
            }

            /// <summary>
            /// 第一个
            /// </summary>
            public static T First => Data.First();

            /// <summary>
            /// 最后一个
            /// </summary>
            public static T Last => Data.Last();

            /// <summary>
            /// 所有的配置
            /// </summary>
            public static List<T> All => Data;

            /// <summary>
            /// 找到全部满足match条件的
            /// </summary>
            /// <param name="match"></param>
            /// <returns></returns>
            public static List<T> FindAll(Predicate<T> match)
            {
                return Data.FindAll(match);
            }

            /// <summary>
            /// 找到第一个满足match条件的
            /// </summary>
            /// <param name="match"></param>
            /// <returns></returns>
            public static T Find(Predicate<T> match)
            {
                return Data.Find(match);
            }

            /// <summary>
            /// 判断是否包含指定id的配置
            /// </summary>
            /// <param name="id"></param>
            /// <returns></returns>
            public static bool Contains(int id)
            {
                return DataWithId.ContainsKey(id);
            }

            /// <summary>
            /// 判断是否包含指定key的配置
            /// </summary>
            /// <param name="key"></param>
            /// <returns></returns>
            public static bool Contains(string key)
            {
                return DataWithKey.ContainsKey(key);
            }

            /// <summary>
            /// 判断是否有满足match条件的
            /// </summary>
            /// <param name="match"></param>
            /// <returns></returns>
            public static bool Exists(Predicate<T> match)
            {
                return Data.Exists(match);
            }

            /// <summary>
            /// Clears all three tables for this T and forces a garbage collection; after this, Get
            /// throws until rows are registered again.
            /// </summary>
            public static void Dispose()
            {
                Data.Clear();
                DataWithId.Clear();
                DataWithKey.Clear();
                GC.Collect();
            }
        }


    /// <summary>
    /// Non-generic base, so code such as Assignment can handle any row without knowing T.
    /// </summary>
    public abstract class ConfigDataBase
    {
        public int id { get; set; }
        public string key { get; set; }

        protected bool Equals(ConfigDataBase other)
        {
            // Two rows are equal when both id and key match, the same two fields that GetHashCode
            // combines.
            return id == other.id && string.Equals(key, other.key);
        }

        public override int GetHashCode()
        {
            // Multiplication binds before XOR, so id 2 with a null key gives 2*397 ^ 0 = 794.
            return id * 397 ^ (key != null ? key.GetHashCode() : 0);
        }

        public override string ToString()
        {
            // Gives the full type name, then "@", then the key, so a row with key "a1" prints as
            // the type name followed by "@a1".
            return GetType() + "@" + key;
        }

        /// <summary>
        /// Empty hook for subclasses to override.
        /// </summary>
        public virtual void OnLoad()
        {
        }
    }

    /// <summary>
    /// Thrown by Assignment when config data cannot be converted.
    /// </summary>
    public class ConfigException : Exception
    {
        public ConfigException()
        {
        }

        public ConfigException(string msg) : base(msg)
        {
        }
    }
}
