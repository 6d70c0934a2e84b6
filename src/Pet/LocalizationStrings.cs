using System.Collections.Generic;
using UnityEngine;

namespace Pet
{
    /// <summary>
    /// The game's strings in one language, by key.
    /// </summary>
    [System.Serializable]
    public class LocalizationStrings
    {
        public SystemLanguage language;
        public Dictionary<string, string> dictionary = new Dictionary<string, string>();
    }
}
