/*
 * Walks every spread, page and element of a book once, adding to counters in one response. Spreads
 * with a playlist and elements of each kind are tallied as they are met, while text elements also
 * feed the running word, character and distinct-word totals. The averages are worked out only
 * after the walk, from the page, word and character totals.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Jalnolin.Framework;
using Jalnolin.Framework.Elements;

namespace Jalnolin.Tools
{
    /// <summary>
    /// Statistics of a book: elements by kind, elements with an animation, sound or link, spreads
    /// with a playlist, and the words of its texts with rich-text tags left out. Averages are 0
    /// when there is nothing to divide by.
    /// </summary>
    public static class BookAnalytics
    {
        private static readonly Regex tagPattern = new Regex("<[^>]*>");
        private static readonly Regex wordPattern = new Regex(@"\w+(?:'\w+)*");

        public static BookAnalyticsResponse Analyse(Book book)
        {
            var response = new BookAnalyticsResponse();
            var uniqueWords = new HashSet<string>();
            int pages = 0;
            int words = 0;
            int chars = 0;

            foreach (Spread spread in book.Spreads)
            {
                // A spread counts once if either its playlist or its playlist id list has entries,
                // even when both do.
                if ((spread.Playlist != null && spread.Playlist.Count > 0) || (spread.PlaylistIds != null && spread.PlaylistIds.Count > 0))
                {
                    response.totalPlaylists++;
                }

                foreach (Page page in spread.Pages)
                {
                    pages++;
                    foreach (Element element in page.Elements)
                    {
                        // The type checks are separate ifs, so an element adds to every kind it
                        // matches.
                        if (element is Image) { response.totalImages++; }
                        if (element is Video) { response.totalVideos++; }
                        if (element is Text)
                        {
                            response.totalTexts++;
                            string text = ((Text)element).DisplayedText ?? string.Empty;
                            // Tags are replaced with a space, not removed, so "Hello<b>world</b>"
                            // gives two words. An apostrophe between letters stays inside a word,
                            // so "don't" is one word of 5 characters.
                            foreach (Match match in wordPattern.Matches(tagPattern.Replace(text, " ")))
                            {
                                words++;
                                chars += match.Length;
                                // Distinct words ignore case, so "The" and "the" count once.
                                uniqueWords.Add(match.Value.ToLowerInvariant());
                            }
                        }
                        if (element.Animation != null) { response.totalAnimations++; }
                        // A sound counts whether it is still a saved name or already resolved to
                        // an id.
                        if (element.SoundId.HasValue || !string.IsNullOrEmpty(element.Sound)) { response.totalSounds++; }
                        if (!string.IsNullOrEmpty(element.Link)) { response.totalLinks++; }
                    }
                }
            }

            // Analyse does not set episodeId, so it stays 0. For example, 3 pages with 30 words of
            // 120 characters give 10 words per page, 40 characters per page and 4 characters per
            // word.
            response.uniqueWords = uniqueWords.Count;
            response.wordsInBook = words;
            response.wordsPerPage = pages > 0 ? (float)words / pages : 0f;
            response.charsPerPage = pages > 0 ? (float)chars / pages : 0f;
            response.charsPerWord = words > 0 ? (float)chars / words : 0f;
            return response;
        }
    }
}
