/*
 * Sets key to value on a Dictionary, overwriting an existing entry or adding a new one.
 */
using System.Collections.Generic;

public static class DictionaryExtensions
{
    public static void AddOrReplace<TKey, TValue>(this Dictionary<TKey, TValue> self, TKey key, TValue value)
    {
        if (self.ContainsKey(key))
        {
            self[key] = value;
        }
        else
        {
            self.Add(key, value);
        }
    }
}
