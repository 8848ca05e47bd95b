using System.Collections;
using Jalnolin.Common;
using Jalnolin.Framework;
using Stories.Framework.Api;
using UnityEngine;

namespace Jalnolin.Player {
	public class AutoBookLoader : MonoBehaviour {
		[SerializeField] private TextAsset jsonData;

		private void Start() {
			// A bundled asset with text takes precedence; fetching happens only when it is absent
			// or empty.
			if (jsonData == null || string.IsNullOrEmpty(jsonData.text)) {
				StartCoroutine(fetchBook());
			} else {
				loadBook(jsonData.text);
			}
		}

		private IEnumerator fetchBook() {
			using (WWW request = new WWW(string.Format("{0}book.json", "nopath/"))) {
				yield return request;

				// On a fetch error the dialog is shown and no scene change follows.
				if (request.error != null) {
					var msg = string.Format("There was an error fetching book data from {0}", request.url);
					this.ShowErrorDialog(msg);
					Debug.LogError(msg);
					yield break;
				}

				loadBook(request.text);
			}
		}

		private void loadBook(string json) {
			Book newBook = BookSerializer.Deserialize(json);
		
			if (newBook == null || !newBook.IsValid) {
				this.ShowErrorDialog("loaded_book_invalid".T());
				return;
			}

			// Passed by ref, so the manipulator may replace the book instance.
			new PlayerBookDataManipulator().OnAfterDeserialization(ref newBook);
			StartCoroutine(changeScene(newBook));
		}

		private IEnumerator changeScene(Book data) {
			// BookLoaded is posted before ChangeScene so the book data is available when the scene
			// switches, and only once both libraries report initialized. An empty episode, as
			// BookMerger posts, lets the libraries initialize with no assets.
			this.Post(Events.EpisodeLoaded, new Episode());
			yield return new WaitUntil(() => ImageLibrary.Instance.IsInitialized && AudioLibrary.Instance.IsInitialized);
			this.Post(Events.BookLoaded, data);
			this.Post(Events.ChangeScene, "player-main");
		}
	}
}
