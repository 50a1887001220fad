/*
 * Extension helpers that make dictionaries and lists grow on write: setters insert or replace, and
 * pad lists or resize arrays up to the given index. Getters fall back to an empty or default value
 * for a missing key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Core
{
    public static class ExtensionMethod
    {
        public static int ToInt(this string s)
        {
            // Convert.ToInt32 returns 0 for a null string and throws on text that is not a number.
            return Convert.ToInt32(s);
        }

        public static void Set<K, V>(this Dictionary<K, V> dict, K key, V val)
        {
            if (dict.ContainsKey(key))
            {
                dict[key] = val;
            }
            else
            {
                dict.Add(key, val);
            }
        }

        /// <summary>
        /// A missing key gets a new empty list stored under it, so items the caller adds to the
        /// returned list stay in the dictionary.
        /// </summary>
        public static List<int> Get(this Dictionary<int, List<int>> dict, int key)
        {
            if (dict.ContainsKey(key))
            {
                return dict[key];
            }
            var list = new List<int>();

            dict.Add(key, list);

            return list;
        }

        public static V Get<K, V>(this Dictionary<K, V> dict, K key)
        {
            if (dict.ContainsKey(key))
            {
                return dict[key];
            }

            // A missing key returns default(V) and adds nothing to the dictionary.
            return default(V);
        }

        public static void Set(this Dictionary<int, int[]> container, int key, int idx, int val)
        {
            if (!container.ContainsKey(key))
            {
                container.Add(key, new int[1]);
            }

            var arr = container[key];
            if (idx >= arr.Length)
            {
                // Array.Resize makes a new array, so it must be stored back under the key; setting
                // index 3 on a length-1 array gives length 4 with zeros in the new slots.
                Array.Resize(ref arr, idx + 1);
                container[key] = arr;
            }

            arr = container[key];
            arr.SetValue(val, idx);
        }

        public static void Set(this List<int> list, int idx, int val)
        {
            if (idx >= list.Count)
            {
                // Pads with zeros up to idx, so setting index 5 on a 3-element list adds 3 zeros
                // and then writes index 5.
                var len = idx - list.Count + 1;
                for (int i = 0; i < len; ++i)
                {
                    list.Add(0);
                }
            }

            list[idx] = val;
        }

        public static void Set(this List<Tuple2> list, int idx, Tuple2 val)
        {
            if (idx >= list.Count)
            {
                var len = idx - list.Count + 1;
                for (int i = 0; i < len; ++i)
                {
                    list.Add(new Tuple2(0, 0));
                }
            }

            list[idx] = val;
        }

        public static void Set(this List<MonsterGradeInfo> list, int idx, MonsterGradeInfo val)
        {
            if (idx >= list.Count)
            {
                var len = idx - list.Count + 1;
                for (int i = 0; i < len; ++i)
                {
                    list.Add(new MonsterGradeInfo());
                }
            }

            list[idx] = val;
        }

        public static void Set(this List<MonsterRemodelInfo> list, int idx, MonsterRemodelInfo val)
        {
            if (idx >= list.Count)
            {
                var len = idx - list.Count + 1;
                for (int i = 0; i < len; ++i)
                {
                    list.Add(new MonsterRemodelInfo());
                }
            }

            list[idx] = val;
        }
    }
}
