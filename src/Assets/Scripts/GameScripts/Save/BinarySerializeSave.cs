using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// Writes and reads the save file with the BinaryFormatter.
/// </summary>
public static class BinarySerializeSave
{
    public static void Save(object obj, string path)
    {
        string directory = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
        {
            Directory.CreateDirectory(directory);
        }

        BinaryFormatter formatter = new BinaryFormatter();
        using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
        {
            formatter.Serialize(stream, obj);
        }
    }

    /// <summary>
    /// The object saved at path, or null when there is no file or it cannot be read as a T.
    /// </summary>
    public static T Load<T>(string path) where T : class
    {
        if (!File.Exists(path))
        {
            Debug.Log("No save file at " + path);
            return null;
        }

        try
        {
            BinaryFormatter formatter = new BinaryFormatter();
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                T loaded = formatter.Deserialize(stream) as T;
                if (loaded == null)
                {
                    Debug.Log("Save file at " + path + " does not hold a " + typeof(T).Name);
                }
                return loaded;
            }
        }
        catch (Exception e)
        {
            Debug.Log("Could not read the save file at " + path + ": " + e.Message);
            return null;
        }
    }
}
