/*
 * On Awake, gives the serialized book cacher a new AuthoringBookDataManipulator, so the cacher
 * works with the authoring manipulator from the start.
 */
using Jalnolin.Authoring.Ui;
using Jalnolin.Common.Ui;
using UnityEngine;  

namespace Jalnolin.Authoring {

    public class AuthoringManager : MonoBehaviour {
        [SerializeField]
        private Common.Ui.BookCacher bookCacher;
        
        private void Awake() {  
            bookCacher.Manipulator = new Jalnolin.Framework.AuthoringBookDataManipulator();
        }
    }
}
