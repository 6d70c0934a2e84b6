/*
 * Logs localized text whenever the locale changes: enabling the component subscribes two handlers
 * to LocalizationManager.OnLocaleChange, and disabling removes them. One handler fills a localized
 * format string with a float value, and the other reads a string straight from the current
 * localization's dictionary.
 */
using UnityEngine;
using System.Text;

namespace Pet {
    public class CodeExamples : MonoBehaviour {
        public GameToolkit.Localization.LocalizedAssetBase textAsset1With1Param;
        public GameToolkit.Localization.LocalizedAssetBase textAsset2NoParams;

        StringBuilder strBuilder;
        LocalizationStrings curLocalization;
        private void OnEnable() {
            LocalizationManager.OnLocaleChange += ExampleHowTo1; //subscribe to locale change event
            LocalizationManager.OnLocaleChange += ExampleHowTo2; //subscribe to locale change event
        }
        private void OnDisable()  {
            LocalizationManager.OnLocaleChange -= ExampleHowTo1;//don't forget to unsubscribe when not needed
            LocalizationManager.OnLocaleChange -= ExampleHowTo2; //unsubscribe from locale change event
        }
        void Start() {
            strBuilder = new StringBuilder();
        }

        void ExampleHowTo1() {
            // Clears the shared builder so text from an earlier locale change is not kept.
            strBuilder.Length = 0;

            float random = 0.5f;
            // The localized string is used as the format string, so a {0} in it receives 0.5; for
            // example "Speed: {0}" logs "Speed: 0.5".
            strBuilder.AppendFormat(LocalizationManager.Instance.GetLocalizedString(textAsset1With1Param.name), random);
            Debug.Log(strBuilder.ToString());
        }
        void ExampleHowTo2() {
            strBuilder = new StringBuilder(30);
            strBuilder.Length = 0;
            curLocalization = LocalizationManager.Instance.currentLocalization;

            // Looks the text up by the asset's name in the active localization's dictionary
            // instead of calling GetLocalizedString.
            strBuilder.AppendFormat(curLocalization.dictionary[textAsset2NoParams.name]);
            Debug.Log(strBuilder.ToString());
        }
    }
}
