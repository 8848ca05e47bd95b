/*
 * Maps input to player events. One handler posts a scene change back to authoring, with a callback
 * that converts a book from player form to authoring form. The other posts a left or right
 * page-turn message depending on swipe direction.
 */
using Jalnolin.Common;
using Jalnolin.Framework;
using Jalnolin.Framework.Input;
using Jalnolin.Player;
using Jalnolin.Player.Display;
using UnityEngine;
using System;

namespace Jalnolin.Player
{
    public class ControlManager : MonoBehaviour
    {
        [SerializeField]
        private InputManager inputManager;

        void Start()
        {
        }

        private void returnToAuthoring(KeyCode key)
        {
            // The callback runs the player pre-serialization step and then the authoring
            // post-deserialization step on the same book, in that order.
            this.Post<string, Action<Jalnolin.Framework.Book>>(Events.ChangeScene, "book-auth", delegate (Jalnolin.Framework.Book bookData)
            {
                new PlayerBookDataManipulator().OnBeforeSerialization(ref bookData);
                new Jalnolin.Framework.AuthoringBookDataManipulator().OnAfterDeserialization(ref bookData);
            });
        }

        private void turnThePage(Vector2 vector)
        {
            // A positive x sends TURNTHEPAGELEFT; zero or negative x sends TURNTHEPAGERIGHT.
            if (vector.x > 0)
            {
                this.PostMessage(Events.TURNTHEPAGELEFT);
                return;
            }
            this.PostMessage(Events.TURNTHEPAGERIGHT);
        }
    }
}
