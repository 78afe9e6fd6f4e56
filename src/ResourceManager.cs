using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Reads and writes the game's data files as XML under Application.dataPath/Resources, so a file
/// that is written is what the next read returns.
/// </summary>
public static class ResourceManager
{
    /// <summary>
    /// Writes obj as XML to Resources/path, making its folder where needed; false, with the error
    /// logged, when the file cannot be written.
    /// </summary>
    public static bool SerializeToTextFile(string path, object obj)
    {
        string fullPath = GetFullPath(path);
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
            XmlSerializer serializer = new XmlSerializer(obj.GetType());
            using (StreamWriter writer = new StreamWriter(fullPath))
            {
                serializer.Serialize(writer, obj);
            }
            return true;
        }
        catch (IOException e)
        {
            Debug.LogError("Could not write " + fullPath + ": " + e.Message);
        }
        catch (System.UnauthorizedAccessException e)
        {
            Debug.LogError("Could not write " + fullPath + ": " + e.Message);
        }
        return false;
    }

    /// <summary>
    /// Reads Resources/path back as a T; null when the file is missing.
    /// </summary>
    public static T DeserializeFromTextFile<T>(string path) where T : class
    {
        string fullPath = GetFullPath(path);
        if (!File.Exists(fullPath))
        {
            Debug.LogWarning("Data file not found: " + fullPath);
            return null;
        }

        XmlSerializer serializer = new XmlSerializer(typeof(T));
        using (StreamReader reader = new StreamReader(fullPath))
        {
            return serializer.Deserialize(reader) as T;
        }
    }

    private static string GetFullPath(string path)
    {
        return Path.Combine(Application.dataPath, "Resources", path);
    }
}
