/*
 * Builds one language button per configured language. On a choice it stores the new locale and
 * posts LanguageChanged at once, then posts LanguageChangeCallback when the asynchronous SetLocale
 * finishes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Prime31.MessageKitLite;
using Jalnolin.Common;

namespace Jalnolin.Authoring.Ui
{
    public class LanguageChooser : MonoBehaviour
    {
        private WebglUriSettings m_webglUriSettings;
        [SerializeField] private LanguageEntry m_languageEntryTemplate;
        [SerializeField] private Transform m_Container;

        private void Awake()
        {
            for (int i = 0; i < Config.Languages.Length; i++)
            {
                var entry = Instantiate(m_languageEntryTemplate, m_Container);
                // Each entry gets its index into Config.Languages and reports back a language code
                // through this callback.
                entry.Init(i, (string e) => {ChooseLanguage(e); });
            }
            m_languageEntryTemplate.SetActive(false);
        }

        private void ChooseLanguage(string languageCode)
        {
            m_webglUriSettings = WebglUriSettings.Instance;
            // Choosing the current locale does nothing, so neither message is posted.
            if (languageCode == m_webglUriSettings.Locale)
                return;
            m_webglUriSettings.Locale = languageCode;
            MessageKitLite.Post((int)Events.LanguageChanged);
            m_webglUriSettings.SetLocale(ChooseLanguageCallback);          
        }

        private void ChooseLanguageCallback(bool value)
        {
            MessageKitLite.Post((int)Events.LanguageChangeCallback);
        }
    }
}
