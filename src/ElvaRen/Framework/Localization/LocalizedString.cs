using System;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

namespace ElvaRen.Framework.Localization
{
    /// <summary>
    /// A key into the game's strings (Resources/Strings); Text is the key itself when the strings
    /// hold nothing for it.
    /// </summary>
    [Serializable]
    public class LocalizedString
    {
        private static Dictionary<string, string> strings;
        private static TextAsset loadedFrom;

        public string key = string.Empty;

        public string Text
        {
            get
            {
                TextAsset asset = Resources.Load<TextAsset>("Strings");
                if (loadedFrom != asset)
                {
                    loadedFrom = asset;
                    strings = JsonReader.Deserialize<Dictionary<string, string>>(asset.text);
                }
                string text;
                return strings.TryGetValue(key, out text) ? text : key;
            }
        }
    }
}
