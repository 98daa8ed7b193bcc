/*
 * Lazily loads the shared photo configuration asset from Resources and caches it.
 */
using UnityEngine;
using System.Collections.Generic;

public class MostWantedConfig : ScriptableObject
{
    const string ISNSettingsAssetName = "LevelConfigSettings";
    const string ISNSettingsPath = "Resources";
    const string ISNSettingsAssetExtension = ".asset";

    public Texture2D flaska;
    public List<Photo> photos = new List<Photo>() { };


    private static MostWantedConfig _instance = null;
    public static MostWantedConfig instance
    {
        get
        {
            if (_instance == null)
            {
                // If no asset named LevelConfigSettings is found, an empty in-memory instance is
                // created, so callers get an empty photo list rather than null.
                _instance = Resources.Load(ISNSettingsAssetName) as MostWantedConfig;
                if (_instance == null)
                {
                    _instance = ScriptableObject.CreateInstance<MostWantedConfig>();
                }
            }
            return _instance;
        }
    }
}
