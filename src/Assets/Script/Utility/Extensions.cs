/*
 * Extension helpers for collections: predicate counting, copying lists and dictionaries, picking
 * the item with the largest score, summing scores, end-of-list access, and dictionary upsert and
 * lookup with a fallback value.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public static class ContainerExtention
{
	public static int Count<T>(this IEnumerable arr, Predicate<T> predicate) {
		var c = 0;
		var it = arr.GetEnumerator();
		while(it.MoveNext()) {
			// Each element is cast to T, so an element of another type throws
			// InvalidCastException.
			var item = (T)it.Current;
			if(predicate(item)) c++;
		}
		return c;
	}
	public static int Count<T>(this IEnumerable<T> arr, Predicate<T> predicate) {
		var c = 0;
		foreach(var item in arr) {
			if(predicate(item)) c++;
		}
		return c;
	}
  //>> Lambda

  public static List<T> Clone<T>(this List<T> list)
  {
    List<T> newList = new List<T>(list.Count);

    // Elements that implement ICloneable are copied through their own Clone. All others, including
    // reference types without it, are shared with the source list.
    foreach (T it in list)
    {
      if (it is ICloneable)
      {
        newList.Add((T)(it as ICloneable).Clone());
      }
      else
      {
        newList.Add(it);
      }
    }

    return newList;
  }

  /// <summary>
  /// A strict greater-than keeps the first of tied items: for scores 3, 7, 7 it returns the first
  /// 7. An empty list returns default(T), as does a list whose scores all equal int.MinValue.
  /// </summary>
  public static T Max<T>(this List<T> list, Func<T, int> func)
  {
    int value = int.MinValue;
    T item = default(T);

    foreach (T it in list)
    {
      int newValue = func(it);
      if (newValue > value)
      {
        value = newValue;
        item = it;
      }
    }

    return item;
  }
	public static T Last<T>(this List<T> list) {
		// An empty list returns default(T) instead of throwing.
		if(list.Count == 0) return default(T);
		else return list[list.Count-1];
	}
	public static void RemoveLast<T>(this List<T> list) {
		if(list.Count == 0) return;
		else list.RemoveAt(list.Count-1);
	}
  public static T Max<T>(this List<T> list, Func<T, float> func)
  {
    // Items scoring at or below this start value are never picked, so such lists return
    // default(T).
    float value = -2147483648.0f;
    T item = default(T);

    foreach (T it in list)
    {
      float newValue = func(it);
      if (newValue > value)
      {
        value = newValue;
        item = it;
      }
    }

    return item;
  }

  public static int Sum<T>(this List<T> list, Func<T, int> func)
  {
    int sum = 0;

    foreach (T it in list)
    {
      sum += func(it);
    }

    return sum;
  }

  public static float Sum<T>(this List<T> list, Func<T, float> func)
  {
    float sum = 0;

    foreach (T it in list)
    {
      sum += func(it);
    }

    return sum;
  }

  //>> Dictionary
  public static void Set<K, T>(this IDictionary<K, T> dic, K key, T value)
  {
    if (dic.ContainsKey(key))
    {
      dic[key] = value;
    }
    else
    {
      dic.Add(key, value);
    }
  }

  /// <summary>
  /// A missing key returns def; nothing is inserted.
  /// </summary>
  public static T Get<K, T>(this IDictionary<K, T> dic, K key, T def = default(T))
  {
    if (dic.ContainsKey(key))
    {
      return dic[key];
    }

    return def;
  }

  public static Dictionary<K, T> Clone<K, T>(this Dictionary<K, T> dic)
  {
    Dictionary<K, T> newDic = new Dictionary<K, T>(dic.Count);

    foreach (KeyValuePair<K, T> it in dic)
    {
      K key = it.Key;
      T value = it.Value;
      // Keys are reused as-is; only values get the ICloneable copy.
      if (value is ICloneable)
      {
        newDic.Add(key, (T)(value as ICloneable).Clone());
      }
      else
      {
        newDic.Add(key, value);
      }
    }

    return newDic;
  }
}
