/*
 * Returns display text for a key from a key=value text resource. The resource is parsed into a
 * dictionary on the first call, and the key itself is returned when no entry matches.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VallaTra.Utils
{
    public class LocalizationService : Singleton<LocalizationService>
    {
        private const string LOCALIZATION_FILE = "Localization/English";

        private Dictionary<string, string> texts;

        public string GetTextByKey(string key)
        {
            if (texts == null)
            {
                texts = new Dictionary<string, string>();
                foreach (var line in Resources.Load<TextAsset>(LOCALIZATION_FILE).text.Split('\n'))
                {
                    var separator = line.IndexOf('=');
                    // Lines with no '=' or starting with '=' are skipped. For "title=Play\r" the
                    // key is "title" and the value is "Play". A repeated key overwrites the
                    // earlier one.
                    if (separator > 0)
                    {
                        texts[line.Substring(0, separator)] = line.Substring(separator + 1).TrimEnd('\r');
                    }
                }
            }

            string text;
            return texts.TryGetValue(key, out text) ? text : key;
        }
    }
}
