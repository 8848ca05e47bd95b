using System.Globalization;

namespace Jalnolin.Tools
{
    /// <summary>
    /// Counts and averages of one book, as BookAnalytics.Analyse gives them.
    /// </summary>
    public class BookAnalyticsResponse
    {
        public int episodeId;
        public int totalImages;
        public int totalTexts;
        public int totalVideos;
        public int totalAnimations;
        public int totalSounds;
        public int totalLinks;
        public int totalPlaylists;
        public int uniqueWords;
        public float wordsInBook;
        public float wordsPerPage;
        public float charsPerPage;
        public float charsPerWord;

        /// <summary>
        /// One CSV line, numbers in invariant culture, in the order of the fields above.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},{12}",
                episodeId, totalImages, totalTexts, totalVideos, totalAnimations, totalSounds, totalLinks,
                totalPlaylists, uniqueWords, wordsInBook, wordsPerPage, charsPerPage, charsPerWord);
        }
    }
}
