/*
 * Keeps a serialized list of key and object pairs and, after each deserialization, rebuilds a
 * dictionary from it so that Get and GetObject can look objects up by key. When a key repeats, the
 * first entry in the list wins, and a missing key yields null. The comparer orders entries by
 * ordinal comparison of their keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ReferenceCollectorData
{
    public string key;
    public UnityEngine.Object gameObject;
}

public class ReferenceCollectorDataComparer : IComparer<ReferenceCollectorData>
{
    public int Compare(ReferenceCollectorData x, ReferenceCollectorData y)
    {
        return string.Compare(x.key, y.key, StringComparison.Ordinal);
    }
}


public class ReferenceCollector: MonoBehaviour, ISerializationCallbackReceiver
{
    public List<ReferenceCollectorData> data = new List<ReferenceCollectorData>();
    /// <summary>
    /// Filled only in OnAfterDeserialize, so changes made to data at runtime are not seen by
    /// lookups until the next deserialization.
    /// </summary>
    private readonly Dictionary<string, UnityEngine.Object> dict = new Dictionary<string, UnityEngine.Object>();

    public T Get<T>(string key) where T : class
    {
        UnityEngine.Object obj;
        if (!this.dict.TryGetValue(key, out obj))
        {
            return default(T);
        }
        // The as-cast yields null when the stored object is not a T, so a wrong type reads the
        // same as a missing key.
        return obj as T;
    }

    public UnityEngine.Object GetObject(string key)
    {
        UnityEngine.Object obj;
        if (!this.dict.TryGetValue(key, out obj))
        {
            return null;
        }
        return obj;
    }

    #region ISerializationCallbackReceiver
    public void OnBeforeSerialize()
    {
    }

    public void OnAfterDeserialize()
    { 
        // Clearing first keeps entries removed from the list from surviving a repeated
        // deserialization.
        dict.Clear();

        foreach (ReferenceCollectorData referenceCollectorData in this.data)
        {
            if (dict.ContainsKey(referenceCollectorData.key))
            {
                continue;
            }
            dict.Add(referenceCollectorData.key, referenceCollectorData.gameObject);
        }
    }

    #endregion
}
