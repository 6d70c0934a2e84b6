/*
 * Buttons that switch the language, show their own fader and hide the other. Languages are picked
 * by position in AvailableLanguages, with Ru at index 1 and En at index 0, so that list must keep
 * this order.
 */
using GameToolkit.Localization;
using UnityEngine;

namespace GameToolkit.Localization
{
    public class SetLanguage : MonoBehaviour
    {
        public GameObject ruFader;
        public GameObject enFader;

        public void Ru()
        {
            ruFader.SetActive(true);
            enFader.SetActive(false);

            Localization.Instance.CurrentLanguage =
            LocalizationSettings.Instance.AvailableLanguages[1];
        }

        public void En()
        {
            ruFader.SetActive(false);
            enFader.SetActive(true);

            Localization.Instance.CurrentLanguage =
            LocalizationSettings.Instance.AvailableLanguages[0];
        }
    }
}
