// Stand-in for NGUI (written from the callers in src/): NGUITools, RealTime and Localization.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class NGUITools
{
    /// <summary>
    /// A copy of prefab as a child of parent (an empty object when prefab is null): local position
    /// zero, rotation identity, scale one, on the parent's layer.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go;
        if (prefab != null)
        {
            go = parent != null
                ? (GameObject)Object.Instantiate(prefab, parent.transform)
                : (GameObject)Object.Instantiate(prefab);
        }
        else
        {
            go = new GameObject("GameObject");
            if (parent != null)
            {
                go.transform.parent = parent.transform;
            }
        }
        if (parent != null)
        {
            Transform t = go.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>Whether the object exists and is active in the hierarchy.</summary>
    public static bool GetActive(GameObject go)
    {
        return go != null && go.activeInHierarchy;
    }

    /// <summary>The first T on go or one of its parents.</summary>
    internal static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null)
        {
            return null;
        }
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T found = t.GetComponent<T>();
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}

/// <summary>Time that runs whatever Time.timeScale is.</summary>
public static class RealTime
{
    public static float time
    {
        get { return Time.realtimeSinceStartup; }
    }

    public static float deltaTime
    {
        get { return Time.unscaledDeltaTime; }
    }
}

/// <summary>
/// The game's texts, from the CSV text asset "Localization": a header row "KEY,English,Spanish,..."
/// then one row a key. Fields may be quoted ("a, b" and "" for a quote, line breaks allowed inside
/// quotes); \n in a text is a line break. The language is kept in PlayerPrefs under "Language".
/// </summary>
public static class Localization
{
    private const string LanguageKey = "Language";

    private static bool _loaded;
    private static string[] _languages = new string[0];
    private static Dictionary<string, string[]> _texts = new Dictionary<string, string[]>();
    private static string _language;
    private static int _column = -1;

    /// <summary>
    /// The current language: the saved one if the file has it, else the first (English). Setting
    /// a language the file has makes it current and saves it.
    /// </summary>
    public static string language
    {
        get
        {
            Load();
            return _language;
        }
        set
        {
            Load();
            int column = System.Array.IndexOf(_languages, value);
            if (column < 0)
            {
                Debug.LogWarning("Localization: no language " + value);
                return;
            }
            _language = value;
            _column = column;
            PlayerPrefs.SetString(LanguageKey, value);
        }
    }

    /// <summary>The key's text in the current language, else in English, else the key itself.</summary>
    public static string Get(string key)
    {
        Load();
        string[] texts;
        if (key == null || !_texts.TryGetValue(key, out texts))
        {
            return key;
        }
        if (_column >= 0 && _column < texts.Length && !string.IsNullOrEmpty(texts[_column]))
        {
            return texts[_column];
        }
        int english = System.Array.IndexOf(_languages, "English");
        if (english >= 0 && english < texts.Length && !string.IsNullOrEmpty(texts[english]))
        {
            return texts[english];
        }
        return key;
    }

    private static void Load()
    {
        if (_loaded)
        {
            return;
        }
        _loaded = true;

        TextAsset asset = Resources.Load("Localization", typeof(TextAsset)) as TextAsset;
        if (asset == null)
        {
            Debug.LogError("Localization: the text asset \"Localization\" is missing");
        }
        else
        {
            List<List<string>> rows = ParseCsv(asset.text);
            if (rows.Count > 0)
            {
                List<string> header = rows[0];
                _languages = header.GetRange(1, header.Count - 1).ConvertAll(name => name.Trim()).ToArray();
                for (int i = 1; i < rows.Count; i++)
                {
                    List<string> row = rows[i];
                    string key = row.Count > 0 ? row[0].Trim() : "";
                    if (key.Length == 0)
                    {
                        continue;
                    }
                    string[] texts = new string[_languages.Length];
                    for (int c = 0; c < texts.Length && c + 1 < row.Count; c++)
                    {
                        texts[c] = row[c + 1].Replace("\\n", "\n");
                    }
                    _texts[key] = texts;
                }
            }
        }

        string saved = PlayerPrefs.GetString(LanguageKey, "");
        _column = System.Array.IndexOf(_languages, saved);
        if (_column < 0 && _languages.Length > 0)
        {
            _column = 0;
        }
        _language = _column >= 0 ? _languages[_column] : "English";
    }

    private static List<List<string>> ParseCsv(string text)
    {
        List<List<string>> rows = new List<List<string>>();
        List<string> row = new List<string>();
        StringBuilder field = new StringBuilder();
        bool quoted = false;
        bool rowHasData = false;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quoted)
            {
                if (c == '"')
                {
                    if (i + 1 < text.Length && text[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else
                    {
                        quoted = false;
                    }
                }
                else
                {
                    field.Append(c);
                }
            }
            else if (c == '"')
            {
                quoted = true;
                rowHasData = true;
            }
            else if (c == ',')
            {
                row.Add(field.ToString());
                field.Clear();
                rowHasData = true;
            }
            else if (c == '\n' || c == '\r')
            {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                {
                    i++;
                }
                if (rowHasData || field.Length > 0)
                {
                    row.Add(field.ToString());
                    rows.Add(row);
                }
                row = new List<string>();
                field.Clear();
                rowHasData = false;
            }
            else
            {
                field.Append(c);
                rowHasData = true;
            }
        }
        if (rowHasData || field.Length > 0)
        {
            row.Add(field.ToString());
            rows.Add(row);
        }
        return rows;
    }
}
