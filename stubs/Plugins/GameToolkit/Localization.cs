// Stand-in for the GameToolkit localization plug-in's Localization: the current language and its change event.
using UnityEngine;

namespace GameToolkit.Localization
{
    public class Localization
    {
        private static Localization instance;

        public static Localization Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Localization();
                }
                return instance;
            }
        }

        public event System.Action LocaleChanged;

        private SystemLanguage currentLanguage = SystemLanguage.English;

        public SystemLanguage CurrentLanguage
        {
            get { return currentLanguage; }
            set
            {
                if (currentLanguage == value)
                {
                    return;
                }
                currentLanguage = value;
                if (LocaleChanged != null)
                {
                    LocaleChanged();
                }
            }
        }
    }
}
