// Stand-in for the GameToolkit localization plug-in's LocalizationSettings: the languages the game offers.
using System.Collections.Generic;
using UnityEngine;

namespace GameToolkit.Localization
{
    public class LocalizationSettings
    {
        private static LocalizationSettings instance;

        public static LocalizationSettings Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LocalizationSettings();
                }
                return instance;
            }
        }

        public List<SystemLanguage> AvailableLanguages = new List<SystemLanguage>
        {
            SystemLanguage.English,
            SystemLanguage.Russian
        };
    }
}
