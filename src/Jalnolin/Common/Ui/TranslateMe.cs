using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Common.Ui
{
    /// <summary>
    /// Shows the current locale's text for a key in the Text on its object.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class TranslateMe : MonoBehaviour
    {
        public void Translate(string key)
        {
            GetComponent<Text>().text = key.T();
        }
    }
}
