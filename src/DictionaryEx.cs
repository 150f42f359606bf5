/*
 * A Dictionary that also keeps its keys in a list in the order they were added, with Add, Remove,
 * the indexer and Clear updating both. These members hide the base ones, so they take effect only
 * through a DictionaryEx-typed reference.
 */
using System.Collections.Generic;
using UnityEngine;

public class DictionaryEx<TKey, TValue> : Dictionary<TKey, TValue>
{
    public List<TKey> mList = new List<TKey>();
    public DictionaryEx()
    {

    }
    public void Add(TKey tkey, TValue tvalue)
    {
        mList.Add(tkey);
        base.Add(tkey, tvalue);
    }
    public bool Remove(TKey tkey)
    {

        mList.Remove(tkey);
        return base.Remove(tkey);

    }
    public TValue this[TKey tkey]
    {
        set
        {
            if (ContainsKey(tkey))
            {
                base[tkey] = value;
            }
            else
            {
                Add(tkey, value);
            }
        }
        get
        {
            return base[tkey];
        }
    }
    public new bool ContainsKey(TKey tkey)

    {
        // Searches the key list, so lookup time grows with the number of keys.
        return mList.Contains(tkey);
    }
    public new void Clear()
    {
        mList.Clear();
        base.Clear();
    }
}
