/*
 * Builds one playable book from all episodes of a project. MergeEpisodes fetches the project and
 * requests every episode. Each response is deserialized, its asset ids go to the image, gif, audio
 * and video libraries, and the book is stored at its episode's position in a shared list that
 * starts full of nulls. A coroutine waits until no null is left, runs the player
 * post-deserialization step on each book, and mergeBooks joins them so each episode's last spread
 * is completed by the next episode's first right page. After all four libraries finish preloading,
 * the merged book is posted and the scene changes to the book player.
 */
using LanneTra.Utils.RestUtil;
using Jalnolin.Framework;
using Jalnolin.Player;
using Stories.Framework.Api;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Jalnolin.Common
{
    public class BookMerger : MonoBehaviour
    {
        /// <summary>
        /// Points at the first BookMerger to run Awake; any later one destroys its own game object,
        /// so this keeps pointing at the first.
        /// </summary>
        public static BookMerger Instance;

        private void Awake()
        {
            if (Instance != null)
            {
                Destroy(gameObject);
            }
            else
            {
                Instance = this;
            }
        }

        public void MergeEpisodes(int projectId)
        {
            // The scene add is posted before the project request, so it happens whether or not the
            // request succeeds.
            this.Post(Events.AddScene, "vr-player-module");
            RestManager.GetProject(projectId, delegate (Project projectData)
            {
                // Building the list from an array gives one null slot per episode. A slot that is
                // still null means that episode's book has not arrived, which is what
                // waitForEpisodeData checks.
                List<Jalnolin.Framework.Book> books = new List<Jalnolin.Framework.Book>(new Jalnolin.Framework.Book[projectData.Episodes.Count]);
                // One request per episode; responses can arrive in any order, so each book is
                // stored at its episode's place.
                foreach (Episode item in projectData.Episodes)
                {
                    getEpisodeData(projectData, books, item);
                }
                // The coroutine starts as soon as the requests are sent, not when they finish; it
                // polls the shared list instead.
                StartCoroutine(waitForEpisodeData(books, projectData));
            }, delegate (RestCallError error)
            {
                this.PostMessage(Events.HideLoadingScreen);
                // Uses the server's message when a response body exists, and the transport error
                // text otherwise.
                this.ShowErrorDialog("error_request_failed".T(error.Response != null ? error.Response.Message : error.Error));
            });
        }

        /// <summary>
        /// With no response body, the localized request-failed text is formatted with the error
        /// code and error text; otherwise the server's message is shown.
        /// </summary>
        private void showError(RestCallError error, System.Action onDismissal = null)
        {
            if (error.Response == null)
            {
                showError(string.Format("error_request_failed".T(error.Code, error.Error)), onDismissal);
                return;
            }
            showError(error.Response.Message, onDismissal);
        }

        private void showError(string error, System.Action onDismissal = null)
        {
            this.ShowErrorDialog(error, onDismissal);
        }

        private void getEpisodeData(Project projectData, List<Jalnolin.Framework.Book> books, Episode item)
        {
            // On success the book is stored in the shared list; on a failed or invalid book nothing
            // is stored, so its place stays empty.
            RestManager.GetEpisode(item.Id, delegate (Episode episode)
            {
                Jalnolin.Framework.Book book = BookSerializer.Deserialize(episode.Book);

                // A null result and a book failing IsValid are handled alike. The episode number
                // given to the message is its zero-based position in the project.
                if (book == null || !book.IsValid)
                {
                    this.PostMessage(Events.HideLoadingScreen);
                    this.ShowErrorDialog("error_loading_book".T(projectData.Episodes.IndexOf(item), item.Title));
                    return;
                }
                // gatherAssets returns ids in the order images, gifs, sounds, videos, and the four
                // indexes below rely on that order.
                List<int>[] assetIds = gatherAssets(book);
                ImageLibrary.Instance.AddAssets(episode.Id, assetIds[0]);
                GifLibrary.Instance.AddAssets(episode.Id, assetIds[1]);
                AudioLibrary.Instance.AddAssets(episode.Id, assetIds[2]);
                VideoLibrary.Instance.AddAssets(episode.Id, assetIds[3]);
                books[projectData.Episodes.IndexOf(item)] = book;
            }, delegate (RestCallError error)
            {
                this.PostMessage(Events.HideLoadingScreen);
                this.ShowErrorDialog("error_request_failed".T(error.Response != null ? error.Response.Message : error.Error));
            });
        }

        private IEnumerator waitForEpisodeData(List<Jalnolin.Framework.Book> books, Project projectData)
        {
            // WaitUntil checks again every frame; the coroutine resumes only when every slot holds
            // a book.
            yield return new WaitUntil(() => !books.Contains(null));
            PlayerBookDataManipulator manipulator = new PlayerBookDataManipulator();
            Episode mergedEpisode = new Episode();
            // An empty Episode is posted as the loaded episode before any merging happens.
            this.Post(Events.EpisodeLoaded, mergedEpisode);

            books.ForEach(delegate (Jalnolin.Framework.Book book)
            {
                // The book is passed by ref, but the lambda parameter is its own variable, so only
                // changes made to the book object reach the list; a reassignment would not.
                manipulator.OnAfterDeserialization(ref book);
            });

            Jalnolin.Framework.Book mergedBook = mergeBooks(projectData, books);

            // Preloading, hiding the loading screen and the scene change happen only for a valid
            // merged book.
            if (mergedBook.IsValid)
            {
                StartCoroutine(waitToProceed(mergedBook));
            }
        }

        private IEnumerator waitToProceed(Jalnolin.Framework.Book bookData)
        {
            // All four libraries start preloading before the wait, so their loads can overlap.
            ImageLibrary.Instance.PreloadAssets();
            GifLibrary.Instance.PreloadAssets();
            AudioLibrary.Instance.PreloadAssets();
            VideoLibrary.Instance.PreloadAssets();
            yield return new WaitUntil(() => AudioLibrary.Instance.AssetsPreloaded && ImageLibrary.Instance.AssetsPreloaded && VideoLibrary.Instance.AssetsPreloaded && GifLibrary.Instance.AssetsPreloaded);
            // Order matters here: hide the loading screen, post the book, then change the scene.
            this.PostMessage(Events.HideLoadingScreen);
            this.Post(Events.BookLoaded, bookData);
            this.Post(Events.ChangeScene, "book-player");
        }

        /// <summary>
        /// Collects the distinct asset ids of one book: the book background image, each spread's
        /// playlist sounds, page background images, keyframe sounds and element sounds, image
        /// elements (sorted by IsGif into gifs or images), and video elements. Page backgrounds and
        /// image elements with id -1 are skipped.
        /// </summary>
        private List<int>[] gatherAssets(Jalnolin.Framework.Book bookData)
        {
            HashSet<int> imageIds = new HashSet<int>();
            HashSet<int> soundIds = new HashSet<int>();
            HashSet<int> videoIds = new HashSet<int>();
            HashSet<int> gifIds = new HashSet<int>();
            if (bookData.Settings.Background.HasValue)
            {
                imageIds.Add(bookData.Settings.Background.Value.ImageId);
            }

            bookData.Spreads.ForEach(delegate (Jalnolin.Framework.Spread spread)
            {
                for (int i = 0; i < spread.PlaylistIds.Count; i++)
                {
                    soundIds.Add(spread.PlaylistIds[i]);
                }
                spread.Pages.ForEach(delegate (Jalnolin.Framework.Page page)
                {
                    if (page.Settings.HasValue && page.Settings.Value.Background.HasValue && page.Settings.Value.Background.Value.ImageId != -1)
                    {
                        imageIds.Add(page.Settings.Value.Background.Value.ImageId);
                    }
                    page.Elements.ForEach(delegate (Jalnolin.Framework.Elements.Element element)
                    {
                        if (element.Animation != null)
                        {
                            foreach (Jalnolin.Framework.Keyframe item in element.Animation.Keyframes)
                            {
                                if (item.Sound != null && item.Sound.Id.HasValue)
                                {
                                    soundIds.Add(item.Sound.Id.Value);
                                }
                            }
                        }

                        if (element.SoundId.HasValue)
                        {
                            soundIds.Add(element.SoundId.Value);
                        }
                        if (element is Jalnolin.Framework.Elements.Image && ((Jalnolin.Framework.Elements.Image)element).Id != -1)
                        {
                            Jalnolin.Framework.Elements.Image image = (Jalnolin.Framework.Elements.Image)element;
                            if (image.IsGif)
                            {
                                gifIds.Add(image.Id);
                            }
                            else
                            {
                                imageIds.Add(image.Id);
                            }
                        }
                        if (element is Jalnolin.Framework.Elements.Video)
                        {
                            videoIds.Add(((Jalnolin.Framework.Elements.Video)element).Id);
                        }
                    });
                });
            });
            // Zero is removed from all four sets after collection, so id 0 never reaches a
            // library.
            imageIds.Remove(0);
            soundIds.Remove(0);
            videoIds.Remove(0);
            gifIds.Remove(0);

            // Order is images, gifs, sounds, videos. For example, a book with image 5, gif 7 and
            // sound 3 gives [[5],[7],[3],[]].
            return new List<int>[]
            {
                imageIds.ToList(),
                gifIds.ToList(),
                soundIds.ToList(),
                videoIds.ToList()
            };
        }

        /// <summary>
        /// Joins the episode books in project order. The merged book takes its name from the
        /// project title and its size from book 0. Book 0's first spread opens it, each book adds
        /// its spreads after the first, and the last spread added gets the next book's first-spread
        /// right page and playlist.
        /// </summary>
        private Jalnolin.Framework.Book mergeBooks(Project projectData, List<Jalnolin.Framework.Book> books)
        {
            // Settings and room names are filled in on every book before any spread is copied, so
            // the copied pages carry the resolved values.
            persistSettings(projectData, books);

            Jalnolin.Framework.Book mergedBook = new Jalnolin.Framework.Book
            {
                Name = projectData.Title
            };
            if (projectData.Episodes.Count > 0)
            {
                // If the only episode has the state description "cover" (in any letter case), an
                // error is shown and the named but empty book is returned.
                if (projectData.Episodes.Count == 1 && projectData.Episodes[0].State.Description.ToLower().Equals("cover"))
                {
                    showError("error_book_invalid_only_cover");
                    return mergedBook;
                }
                mergedBook.Size = books[0].Size;

                int startIndex = 0;
                // Book 0's first spread is copied whole and becomes spread 0.
                mergedBook.Spreads.Add(books[0].Spreads[0]);

                // With a cover first, the cover's second-spread left page and book 1's first right
                // page form one normal spread, and the loop starts at book 1. For covers C, A and
                // B, the result is [C.s0, {C.s1.left, A.s0.right}, A.s1…, B.s1…], where A's last
                // spread gains B.s0.right.
                if (projectData.Episodes[0].State.Description.ToLower().Equals("cover"))
                {
                    Jalnolin.Framework.Spread spread = new Jalnolin.Framework.Spread();
                    spread.Pages.Add(books[0].Spreads[1].LeftPage);
                    spread.Pages.Add(books[1].Spreads[0].RightPage);
                    spread.Playlist.AddRange(books[0].Spreads[1].Playlist);
                    spread.PlaylistIds.AddRange(books[0].Spreads[1].PlaylistIds);
                    spread.Playlist.AddRange(books[1].Spreads[0].Playlist);
                    spread.PlaylistIds.AddRange(books[1].Spreads[0].PlaylistIds);
                    spread.Type = Jalnolin.Framework.Spread.Types.Normal;

                    mergedBook.Spreads.Add(spread);
                    startIndex = 1;
                }

                for (int i = startIndex; i < books.Count; i++)
                {
                    // Text elements without a style get this book's font before its spreads are
                    // copied. In the cover case, book 0 is not passed here.
                    figureCorrectFontStyleSettings(books[i]);
                    mergedBook.Spreads.AddRange(books[i].Spreads.Skip(1));

                    // InRange checks that a next book exists; the last book's final spread is left
                    // as it is.
                    if (books.InRange(i + 1))
                    {
                        // Only the right page and playlist of the next book's first spread are
                        // taken; they go into this book's last copied spread, whose type is then
                        // set to Normal.
                        mergedBook.Spreads.Last().Pages.Add(books[i + 1].Spreads[0].RightPage);
                        mergedBook.Spreads.Last().Playlist.AddRange(books[i + 1].Spreads[0].Playlist);
                        mergedBook.Spreads.Last().PlaylistIds.AddRange(books[i + 1].Spreads[0].PlaylistIds);
                        mergedBook.Spreads.Last().Type = Jalnolin.Framework.Spread.Types.Normal;
                    }
                }
            }
            else
            {
                showError("error_book_invalid_no_episodes");
            }

            return mergedBook;
        }

        /// <summary>
        /// Books are matched to episodes by list position, the episode order they are stored in.
        /// </summary>
        private void persistSettings(Project projectData, List<Jalnolin.Framework.Book> books)
        {
            foreach (Jalnolin.Framework.Book book in books)
            {
                foreach (Jalnolin.Framework.Spread spread in book.Spreads)
                {
                    // Each spread records its episode's state description as its ThreeDRoom.
                    spread.ThreeDRoom = projectData.Episodes[books.IndexOf(book)].State.Description;
                    if (spread.HasLeftPage)
                    {
                        // Left and right page settings are each resolved against this book's own
                        // settings.
                        spread.LeftPage.Settings = figureCorrectSettings(spread.LeftPage.Settings, book.Settings);
                    }
                    if (spread.HasRightPage)
                    {
                        spread.RightPage.Settings = figureCorrectSettings(spread.RightPage.Settings, book.Settings);
                    }
                }
            }
        }
        /// <summary>
        /// Gives every Text element on both sides of every spread the book font when its style is
        /// null. The exact type check leaves subclasses of Text unchanged.
        /// </summary>
        private void figureCorrectFontStyleSettings(Jalnolin.Framework.Book bookData)
        {
            for (int spreadIndex = 0; spreadIndex < bookData.Spreads.Count; spreadIndex++)
            {
                for (int left = 0; left < bookData.Spreads[spreadIndex].LeftPageElements.Count; left++)
                {
                    if (bookData.Spreads[spreadIndex].LeftPageElements[left].GetType() == typeof(Jalnolin.Framework.Elements.Text))
                    {
                        Jalnolin.Framework.Elements.Text txt = (Jalnolin.Framework.Elements.Text)bookData.Spreads[spreadIndex].LeftPageElements[left];
                        if (txt.Style == null)
                        {
                            txt.Style = bookData.Settings.Font;
                        }
                    }
                }

                for (int right = 0; right < bookData.Spreads[spreadIndex].RightPageElements.Count; right++)
                {
                    if (bookData.Spreads[spreadIndex].RightPageElements[right].GetType() == typeof(Jalnolin.Framework.Elements.Text))
                    {
                        Jalnolin.Framework.Elements.Text txt = (Jalnolin.Framework.Elements.Text)bookData.Spreads[spreadIndex].RightPageElements[right];
                        if (txt.Style == null)
                        {
                            txt.Style = bookData.Settings.Font;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves page settings against the book defaults. No settings means the defaults are
        /// used whole. Settings without a background get the default background. Otherwise the
        /// page's settings are kept.
        /// </summary>
        private PageSettings figureCorrectSettings(PageSettings? settings, PageSettings defaultSettings)
        {
            if (!settings.HasValue)
            {
                return defaultSettings;
            }
            else if (settings.Value.Background == null)
            {
                // Built from the page's settings, with only Background replaced by the default.
                return new PageSettings(settings.Value)
                {
                    Background = defaultSettings.Background
                };
            }
            return settings.Value;
        }
    }
}
