/*
 * Stores values of any type by string key for behavior-tree nodes to share. SetData adds or
 * overwrites, and GetData casts the stored object back. GetData gives default(T) for a missing key
 * and throws InvalidCastException when the stored type does not match T.
 */
using System.Collections.Generic;

public class BehaviorTreeData
{
    public Dictionary<string, object> Data = new Dictionary<string, object>();

    public void SetData(string key, object value)
    {
        if (Data.ContainsKey(key))
        {
            Data[key] = value;
        }
        else
        {
            Data.Add(key, value);
        }
    }

    public T GetData<T>(string key)
    {
        if (Data.ContainsKey(key))
        {
            return (T)Data[key];
        }

        return default(T);
    }
}
