// Stand-in for the NGUI plug-in: widgets, labels, sprites, textures, anchors, NGUITools and Localization.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
}

public class UILabel : UIWidget
{
    public string text { get; set; } = "";
}

public class UISprite : UIWidget
{
}

public class UITexture : UIWidget
{
    public Texture mainTexture { get; set; }
}

public class UIAnchor : MonoBehaviour
{
}

public static class NGUITools
{
    public static bool GetActive(GameObject go) { return go && go.activeInHierarchy; }
}

/// <summary>The game's texts: `key = value` lines in Localization.txt in a Resources folder; a missing key gives the key.</summary>
public static class Localization
{
    static Dictionary<string, string> ms_Texts;

    public static string Get(string key)
    {
        if (ms_Texts == null)
        {
            ms_Texts = new Dictionary<string, string>();
            foreach (string folder in Resources.Folders)
            {
                string file = Path.Combine(folder, "Localization.txt");
                if (!File.Exists(file))
                    continue;
                foreach (string line in File.ReadAllLines(file))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0 && !ms_Texts.ContainsKey(line.Substring(0, eq).Trim()))
                        ms_Texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                }
            }
        }
        return key != null && ms_Texts.TryGetValue(key, out string text) ? text : key;
    }
}
