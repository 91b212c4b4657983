using System;
using UnityEngine;

/// <summary>
/// Reads a JSON array through JsonUtility, which only reads objects: the array sits in a document's "Items" field,
/// {"Items": [...]}.
/// </summary>
public static class JsonHelper
{
    public static T[] FromJson<T>(string json)
    {
        Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(json);
        return wrapper.Items;
    }

    [Serializable]
    private class Wrapper<T>
    {
        public T[] Items;
    }
}
