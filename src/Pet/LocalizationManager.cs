/*
 * Loads the current language's key=value strings from a Resources text asset into a fresh
 * dictionary at Start and on each locale change, then raises OnLocaleChange for listeners. Awake
 * sets the static Instance that callers use.
 */
using System;
using GameToolkit.Localization;
using UnityEngine;

namespace Pet
{
    /// <summary>
    /// Keeps the strings of GameToolkit's current language, read from the text asset
    /// Localization/{language} of plain key=value lines, and reloads them when it changes.
    /// </summary>
    public class LocalizationManager : MonoBehaviour
    {
        public static LocalizationManager Instance;
        public static event Action OnLocaleChange;

        public LocalizationStrings currentLocalization;

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            LoadStrings();
            // OnDestroy removes this handler again, so a destroyed manager stops reloading.
            Localization.Instance.LocaleChanged += ChangeLocale;
        }

        private void OnDestroy()
        {
            Localization.Instance.LocaleChanged -= ChangeLocale;
        }

        private void ChangeLocale()
        {
            LoadStrings();
            if (OnLocaleChange != null)
                OnLocaleChange();
        }

        private void LoadStrings()
        {
            currentLocalization = new LocalizationStrings();
            currentLocalization.language = Localization.Instance.CurrentLanguage;

            TextAsset strings = Resources.Load<TextAsset>("Localization/" + currentLocalization.language);
            foreach (string line in strings.text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // A limit of 2 splits only at the first '=', so a value may itself contain '=';
                // for example "a=b=c" gives key "a" and value "b=c".
                string[] pair = line.Split(new[] { '=' }, 2);
                // A repeated key keeps its last value.
                currentLocalization.dictionary[pair[0]] = pair[1];
            }
        }

        public string GetLocalizedString(string key)
        {
            return currentLocalization.dictionary[key];
        }
    }
}
