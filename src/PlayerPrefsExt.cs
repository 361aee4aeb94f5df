/*
 * Keeps key-value settings in one Hashtable that is stored as a single JSON string under the
 * PlayerPrefs key "Data". Every public method first loads that string once through CheckLoad. Each
 * setter rewrites and saves the whole table, while the getters with a default put that default in
 * memory only, so it is persisted by the next Save.
 */
using System.Text;
using System.Collections;
using UnityEngine;

public class PlayerPrefsExt
{
    private const string FILE_PATH = "player_prefs.json";
    public static Hashtable data = new Hashtable();

    private static bool _loaded = false;

    public static void Load()
    {
        if (_loaded)
            return;
        // Set before decoding so the stored string is read at most once per session.
        _loaded = true;
        if (PlayerPrefs.HasKey("Data"))
        {
            data = (Hashtable)MiniJSON.jsonDecode(PlayerPrefs.GetString("Data"));
        }
    }

    public static void Save()
    {
        CheckLoad();
        PlayerPrefs.SetString("Data", data.toJson());
        PlayerPrefs.Save();
    }

    public static void SetInt(string key, int value)
    {
        CheckLoad();
        data[key] = value;
        Save();
    }

    /// <summary>
    /// After a reload, stored numbers come back as doubles, which GetInt32 converts back to int.
    /// </summary>
    public static int GetInt(string key, int defaultValue)
    {
        CheckLoad();
        if (HasKey(key))
            return data.GetInt32(key);

        data[key] = defaultValue;
        return defaultValue;
    }

    public static int GetInt(string key)
    {
        CheckLoad();
        return data.GetInt32(key);
    }

    public static void SetString(string key, string value)
    {
        CheckLoad();
        data[key] = value;
        Save();
    }

    public static string GetString(string key, string defaultValue)
    {
        CheckLoad();
        if (HasKey(key))
            return data.GetString(key);

        data[key] = defaultValue;
        return defaultValue;
    }

    public static string GetString(string key)
    {
        CheckLoad();
        return data.GetString(key);
    }

    public static bool HasKey(string key)
    {
        CheckLoad();
        return data.ContainsKey(key);
    }

    private static void CheckLoad()
    {
        if (!_loaded)
            Load();
    }
}
