/*
 * Loads JSON config tables, either from an AssetBundle or from Resources paths listed in a path
 * log file, builds one config object per row and fills its properties. Each load raises a shared
 * pending-load counter with IsDone = false and lowers it with IsDone = true when it ends; the
 * async variants chain one asset at a time through completion callbacks. ParseFormJson constructs
 * each row's object at once but queues its attributed property assignments in Postpones and its
 * OnLoad in LoadComplete. When the counter drops to zero, every queued assignment runs, then every
 * OnLoad, so assignments run only after all rows of the overlapping loads have been constructed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LitJson;
using UnityEngine;
using UObject = UnityEngine.Object;
using Object = System.Object;

namespace SuperConfig
{
    #region ConfigManager
    public static class ConfigManager
    {
        /// <summary>
        /// 延后赋值操作
        /// </summary>
        private static readonly List<Action> Postpones = new List<Action>();
        /// <summary>
        /// 加载完成事件
        /// </summary>
        private static readonly List<Action> LoadComplete = new List<Action>();

        /// <summary>
        /// Counts loads that have started but not yet finished; it spans overlapping sync and async
        /// loads, and the queued work is flushed only when it returns to zero or below.
        /// </summary>
        private static int _count;

        public static bool IsDone
        {
            get => _count <= 0;
            // Setting false counts a load in and setting true counts it out. For two async loads
            // started together, _count goes 1, then 2, then 1 when the first ends (nothing runs),
            // then 0 when the second ends, which runs all assignments before any OnLoad and
            // empties both lists.
            private set
            {
                if (value) _count--;
                else _count++;

                if (_count <= 0)
                {
                    Postpones.ForEach(e => e());
                    LoadComplete.ForEach(e => e());
                    Postpones.Clear();
                    LoadComplete.Clear();

                    System.GC.Collect();
                }
            }
        }

        #region AB包
        /// <summary>
        /// 同步加载ab包中的配置表
        /// </summary>
        /// <param name="bundle"></param>
        public static void LoadByBundle(AssetBundle bundle)
        {
            IsDone = false;

            foreach (var asset in bundle.GetAllAssetNames())
            {
                ParseFormJson(JsonMapper.ToObject(bundle.LoadAsset<TextAsset>(asset).text));
            }
            IsDone = true;
        }

        /// <summary>
        /// 异步加载ab包中的配置表
        /// </summary>
        /// <param name="bundle"></param>
        /// <param name="done"></param>
        /// <returns></returns>
        public static ConfigRequest LoadByBundleAsync(AssetBundle bundle, Action done = null)
        {
            IsDone = false;

            var assets = new Queue<string>(bundle.GetAllAssetNames());
            // done is invoked after IsDone = true, so the queued assignments and OnLoad callbacks
            // have already run if no other load is still pending.
            LoadBundleQueue(bundle, assets, () =>
            {
                IsDone = true;
                done?.Invoke();
            });

            // The request polls the shared IsDone, so it reports done only when every overlapping
            // load has finished, not just this bundle.
            return new ConfigRequest(() => IsDone);
        }

        private static void LoadBundleQueue(AssetBundle bundle, Queue<string> pathQue, Action done)
        {
            // An empty queue finishes at once, so a bundle with no assets still counts itself out;
            // otherwise each step starts the next only from its completion callback, so assets are
            // parsed one at a time.
            if (pathQue.Count <= 0)
            {
                done.Invoke();
                return;
            }

            LoadBundleStep(bundle, pathQue.Dequeue(), () =>
            {
                LoadBundleQueue(bundle, pathQue, done);
            });
        }

        private static void LoadBundleStep(AssetBundle bundle, string path, Action done)
        {
            var res = bundle.LoadAssetAsync<TextAsset>(path);
            res.completed += op =>
            {
                // The exception is thrown inside the completion callback, so it does not reach the
                // caller of LoadByBundleAsync; done is not invoked and the counter stays raised.
                if (res.asset == null)
                    throw new ConfigException("指定了路径，却不存在配置文件：" + path + "\r\n");

                ParseFormJson(JsonMapper.ToObject(((TextAsset)res.asset).text));
                done.Invoke();
            };
        }
        #endregion

        #region AB包路径
        /// <summary>
        /// 同步加载路径记录文件，加载其中指定的所有配置表文件
        /// </summary>
        /// <param name="pathLogFile"></param>
        public static void LoadByPath(string pathLogFile)
        {
            IsDone = false;

            // The log file is a Resources text asset whose JSON holds a "path" array; each entry
            // is a Resources path to one config table.
            foreach (var item in JsonMapper.ToObject<JsonData>(Resources.Load<TextAsset>(pathLogFile).text)["path"])
            {
                var asset = Resources.Load<TextAsset>(item.ToString());
                if (asset == null)
                    throw new ConfigException(string.Format("指定了路径，却不存在配置文件：{0}\r\n", item));

                ParseFormJson(JsonMapper.ToObject(asset.text));
            }

            IsDone = true;
        }

        /// <summary>
        /// 异步加载路径记录文件，之后异步加载其中指定的所有配置文件
        /// </summary>
        /// <param name="pathLogFile"></param>
        /// <param name="done"></param>
        /// <returns></returns>
        public static ConfigRequest LoadByPathAsync(string pathLogFile, Action done = null)
        {
            IsDone = false;

            var request = Resources.LoadAsync<TextAsset>(pathLogFile);
            request.completed += op =>
            {
                // For a TextAsset, ToString returns its text, so this parses the same content the
                // synchronous variant reads through .text.
                var file = JsonMapper.ToObject<JsonData>(request.asset.ToString());
                var paths = new Queue<string>();
                foreach (var item in file["path"])
                    paths.Enqueue(item.ToString());

                LoadPathQueue(paths, () =>
                {
                    IsDone = true;
                    done?.Invoke();
                });
            };
            return new ConfigRequest(() => IsDone);
        }

        private static void LoadPathQueue(Queue<string> pathQue, Action done)
        {
            if (pathQue.Count <= 0)
            {
                done.Invoke();
                return;
            }

            LoadPathStep(pathQue.Dequeue(), () =>
            {
                LoadPathQueue(pathQue, done);
            });
        }

        private static void LoadPathStep(string path, Action done)
        {
            var res = Resources.LoadAsync<TextAsset>(path);
            res.completed += op =>
            {
                if (res.asset == null)
                    throw new ConfigException("指定了路径，却不存在配置文件：" + path + "\r\n");

                ParseFormJson(JsonMapper.ToObject(((TextAsset)res.asset).text));
                done.Invoke();
            };
        }
        #endregion

        /// <summary>
        /// 解析成字典
        /// </summary>
        /// <param name="jd"></param>
        private static void ParseFormJson(JsonData jd)
        {
            // Rows without an id are numbered from one past the highest id seen so far in this
            // file. For example, with rows {id 5}, {}, {} the last two get 6 and 7.
            var autoId = 0;
            // The type string must resolve through Type.GetType to a class deriving from
            // ConfigDataBase; otherwise the as-cast below yields null.
            var type = jd["type"].ToString();
            Type definition = Type.GetType(type);
            if (definition == null)
                throw new ConfigException("正在创建一个未知的类型：" + type + "，如果是修改了配置表命名空间后引发此异常，请删除旧的json文件\r\n");

            foreach (JsonData data in jd["datas"])
            {
                #region id&key

                // The (int) cast requires the id to be a JSON integer. A missing key falls back to
                // the id's text, so a row with id 7 gets the key "7".
                if (!data.ContainsKey("id")) data["id"] = autoId++;
                else autoId = Math.Max((int)data["id"] + 1, autoId);
                if (!data.ContainsKey("key")) data["key"] = data["id"].ToString();

                #endregion
                #region 创建

                // Every config type needs a constructor (public or not) taking two parameters, an
                // id and a key; First throws if there is none.
                ConstructorInfo con = definition.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                    .First(info => info.GetParameters().Length == 2);
                ConfigDataBase configBase = con.Invoke(new object[]
                {
                    int.Parse(data["id"].ToString().Trim()),
                    data["key"].ToString().Trim()
                }) as ConfigDataBase;
                #endregion

                #region 赋值
                // Only public properties carrying an Assignment attribute are filled, each from
                // the JSON field with exactly the property's name, and only once the load counter
                // reaches zero.
                PropertyInfo[] properties = definition.GetProperties();
                for (int i = 0; i < properties.Length; i++)
                {
                    PropertyInfo propertyInfo = properties[i];
                    Assignment ass = propertyInfo.GetCustomAttribute<Assignment>();
                    if (ass != null)
                        Postpones.Add(() =>
                            {
                                try
                                {
                                    ass.Assign(propertyInfo, configBase, data[propertyInfo.Name]);
                                }
                                catch (Exception e)
                                {
                                    // Wraps any assignment failure with the table type, row key
                                    // and column name, using rich-text color tags for the Unity
                                    // console.
                                    throw new ConfigException("配置表赋值异常:\r\n<color=red>表→<" + type + ">\r\n" +
                                                              $"行→<{data["key"]}>\r\n" +
                                                              $"列→<{propertyInfo.Name}></color>" +
                                                              "\r\n-------------------------------\r\n" +
                                                              "<color=brown>" + e.Message + "</color>" +
                                                              "\r\n-------------------------------\r\n" +
                                                              e.StackTrace);
                                }
                            }
                        );
                }

                #endregion

                // OnLoad runs after every deferred assignment of the same flush, so it sees the
                // filled properties.
                LoadComplete.Add(configBase.OnLoad);
            }
        }

    }

    #endregion
}
