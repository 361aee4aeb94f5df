/*
 * Lazily created singleton that keeps screenshot records in two PlayerPrefs JSON tables. ShotData
 * maps slot numbers, as strings, to shot ids. PathData maps shot ids to the path returned when
 * saving to the device gallery. Screenshot files are stored under persistent data as shot<id>.png.
 * Readers look up a slot's shot id to find its file.
 */
using System;
using System.Collections;
using System.IO;
using NatCamU.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Screen = UnityEngine.Screen;

public class ImageManager
{
    public const int MAX_SCREENSHOTS = 21; // count from 1
    
    private static ImageManager _instance;

    private Hashtable _data;
    private Hashtable _pathData; // phone data: path to image in Camera Roll
    
    private bool _loaded;

    public static ImageManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ImageManager();
                // The stored tables are read as soon as the instance is created.
                _instance.Load();
            }
            return _instance;
        }
    }

    public int ScreenshotCount {
        // The number of filled slots, at most 21.
        get { return _data.Count; }
    }

    public int ShotId {
        get { return PlayerPrefsExt.GetInt("ShotId"); }
        set { PlayerPrefsExt.SetInt("ShotId", value); }
    }

    public void Load() {
        if (_loaded) {
            return;
        }
        _loaded = true;

        _data = LoadDictionary("ShotData");
        _pathData = LoadDictionary("PathData");
    }

    private Hashtable LoadDictionary(string key) {
        string s = PlayerPrefsExt.GetString(key);
        // With nothing stored yet, an empty table is used.
        if (string.IsNullOrEmpty(s)) {
            return new Hashtable(); 
        }
        return (Hashtable) MiniJSON.jsonDecode(s);
    }

    public string ScreenshotPath(int id) {
        return Application.persistentDataPath + "/shot" + id + ".png";
    }

    public void SaveToGallery(Texture2D texture) {
        // textrues are always consistent size
        // so we can save texture directly
        File.WriteAllBytes(ScreenshotPath(ShotId), texture.EncodeToPNG());
    }

    public string SaveToCameraRoll(Texture2D texture) {
        // The file is named after the current tick count, with a jpg extension.
        return NativeGallery.SaveImageToGallery2(texture, "BuildBear", DateTime.Now.Ticks + ".jpg");
    }

    public void SaveToCameraRoll(string id, Texture2D texture) {
        if (!IsSavedToCameraRoll(id)) {
            string path = SaveToCameraRoll(GameController.Instance.shotCamera.Image(texture));
            // The row is keyed by the slot's shot id, which IsSavedToCameraRoll checks for.
            _pathData.Add(_data[id], path);
            PlayerPrefsExt.SetString("PathData", MiniJSON.jsonEncode(_pathData));
        }
    }
    
    /// <summary>
    /// The next slot is the entry count + 1; once all 21 are filled, the oldest is replaced in turn,
    /// 1 to 21 again. SaveToGallery writes under the
    /// current ShotId, so it must run after this increment for the entry to find its file.
    /// </summary>
    public void CreateScreenshot() {
        ShotId++;

        int count = _data.Count + 1;
        if (count > MAX_SCREENSHOTS) {
            // Example: with 21 entries, ShotId rising to 22 gives (22 - 1) % 21 + 1 = 1, so slot 1
            // now points to shot 22.
            count = (ShotId - 1) % MAX_SCREENSHOTS + 1;
        }
        if (_data.ContainsKey(count.ToString())) {
            _data[count.ToString()] = ShotId.ToString();
        } else {
            _data.Add(count.ToString(), ShotId.ToString());
        }
        PlayerPrefsExt.SetString("ShotData", MiniJSON.jsonEncode(_data));
    }

    public Texture2D GetTexture(string id) {
        GameController.Instance.Lock(true);
        // The loading locker is on while this waits for the slot's file to appear.
        while (!File.Exists(ScreenshotPath(int.Parse(_data.GetString(id))))) {
            Debug.Log("No file:" + ScreenshotPath(int.Parse(_data.GetString(id))));
        }
        GameController.Instance.Lock(false);
        byte[] data = File.ReadAllBytes(ScreenshotPath(int.Parse(_data.GetString(id))));
        // LoadImage replaces the texture's size and content with the decoded image.
        Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        texture.LoadImage(data);
        return texture;
    }

    public bool IsSavedToCameraRoll(string id) {
        string shotId = _data.GetString(id);
        return _pathData.ContainsKey(shotId);
    }

    public string TempPath(string id) {
        if (_data.ContainsKey(id)) {
            return ScreenshotPath(int.Parse(_data.GetString(id)));
        }
        // For an unknown slot, a message string is returned instead of a path.
        return "No path: " + id;
    }

    public bool ScreenshotExists(string id) {
        // A slot counts as existing only when it has a table entry and its file is on disk.
        return _data.ContainsKey(id) && File.Exists(ScreenshotPath(int.Parse(_data.GetString(id))));
    }
}
