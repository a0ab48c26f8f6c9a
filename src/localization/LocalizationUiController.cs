/*
 * The language screen's panel. ShowLanguage names the language currently chosen by its code.
 */
using localization.scriptableObjects;
using UnityEngine.UI;

namespace localization
{
    public class LocalizationUiController : UiController<LocalizationUiController>
    {
        public Text LanguageText;

        public void ShowLanguage(PlungeText language)
        {
            LanguageText.text = language.Language;
        }
    }
}
