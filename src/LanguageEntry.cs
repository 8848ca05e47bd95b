/*
 * Button for one entry of Config.Languages. Init copies that entry's code and icon, makes the
 * button pass the code to the given callback, activates the entry and returns it for chaining.
 */
using System;
using Jalnolin;
using Jalnolin.Common;
using UnityEngine;
using UnityEngine.UI;



public class LanguageEntry : MonoBehaviour {

    [SerializeField]
    private Button m_languageButton;

    [SerializeField]
    private Image m_languageIcon;

    private string m_languageCode;


	public LanguageEntry Init(int index, Action<string> chooseLanguageMethod)
	{
        m_languageCode = Config.Languages[index].LanguageCode;
        m_languageIcon.sprite = Config.Languages[index].LanguageIcon;

		// The lambda reads the stored code at click time, and each Init call adds another
		// listener.
		m_languageButton.onClick.AddListener(() => { chooseLanguageMethod(m_languageCode); });

        this.SetActive(true);
        return this;
	}
}
