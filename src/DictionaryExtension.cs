/*
 * Adds a Dictionary extension that looks up a key without throwing when it is absent.
 */
using System.Collections.Generic;
using UnityEngine;


public static class DictionaryExtension
{
    /// <summary>
    /// A null key still throws, because Dictionary.TryGetValue rejects null keys.
    /// </summary>
    public static Tvalue TryGet<Tkey, Tvalue>(this Dictionary<Tkey, Tvalue> dict, Tkey key)
    {
        Tvalue tv;
        // 如果获取失败，会返回默认值
        dict.TryGetValue(key, out tv);

        return tv;
    }
}
