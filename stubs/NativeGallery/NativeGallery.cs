// Stands in for NativeGallery, the plugin that saves pictures to the phone's gallery: an album is a
// folder beside the data folder.
using System.IO;
using UnityEngine;

public static class NativeGallery
{
    public static string SaveImageToGallery2(Texture2D texture, string album, string fileName)
    {
        string folder = Path.Combine(Path.GetDirectoryName(Application.persistentDataPath.TrimEnd('/')), album);
        Directory.CreateDirectory(folder);
        string path = Path.Combine(folder, fileName);
        File.WriteAllBytes(path, texture.EncodeToPNG());
        Debug.Log("Gallery: saved " + path);
        return path;
    }
}
