using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class AnimQuit : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// Opens the album folder in Explorer before quitting. The path must match the folder that
    /// takePhoto writes to.
    /// </summary>
    public void Quit()
    {
        string str = Application.dataPath;
        // Drops the last path segment, so the album sits beside the data folder rather than inside
        // it.
        str = str.Remove(str.LastIndexOf('/'));
        str = str + "/PhotoAlbum/";

        ShowExplorer(str);
        Application.Quit();
    }

    public void ShowExplorer(string itemPath)
    {
        itemPath = itemPath.Replace(@"/", @"\");   // explorer doesn't like front slashes
        Process.Start("explorer.exe", "/open," + itemPath);
    }
}
