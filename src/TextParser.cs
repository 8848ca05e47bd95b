/*
 * Pulls words one at a time out of a shared static buffer filled by SetText. Characters between
 * '<' and '>' are skipped so rich-text tags are not returned as words. Callers set the text once,
 * then call GetWord repeatedly until it returns false.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class TextParser
{
    #region --Fields--

    /// <summary>
    /// Shared by every caller, and SetText replaces its contents, so only one text can be parsed at
    /// a time.
    /// </summary>
    private static StringBuilder m_TextStringBuilder = new StringBuilder();
    private const char OPEN_TAG = '<';
    private const char CLOSE_TAG = '>';
    private const char WHITESPACE = ' ';
    #endregion --Fields--

    public static void SetText(StringBuilder text)
    {
        m_TextStringBuilder.Length = 0;
        m_TextStringBuilder.Append(text);
        // The trailing space ends the last word: for "hi" the buffer is "hi ", and GetWord returns
        // "hi" with textParseEndPosition 2.
        m_TextStringBuilder.Append(" ");
    }

    /// <summary>
    /// Restart each call at the previous textParseEndPosition, not one past it. When a word ended
    /// at '&lt;', that index is the tag's opening, and skipping it would read the tag's contents as
    /// a word.
    /// </summary>
    public static bool GetWord(int textPosition, StringBuilder word, out int wordStartPosition, out int textParseEndPosition)
    {
        word.Length = 0;
        wordStartPosition = 0;
        textParseEndPosition = 0;

        bool isInTag = false;
        bool isInWord = false;

        for (int i = textPosition; i < m_TextStringBuilder.Length; i++)
        {
            textParseEndPosition = i;

            // Punctuation also separates words, so "don't" comes back as "don" and then "t".
            if (m_TextStringBuilder[i].Equals(WHITESPACE) || char.IsPunctuation(m_TextStringBuilder[i]))
            {
                if (isInWord)
                {
                    word.Append(m_TextStringBuilder.ToString(wordStartPosition, i - wordStartPosition));
                    return true;
                }

                continue;
            }
            if (m_TextStringBuilder[i].Equals(OPEN_TAG) || char.IsPunctuation(m_TextStringBuilder[i]))
            {
                isInTag = true;

                if(isInWord)
                {
                    word.Append(m_TextStringBuilder.ToString(wordStartPosition, i - wordStartPosition));
                    return true;
                }
                
                continue;
            }
            if (m_TextStringBuilder[i].Equals(CLOSE_TAG))
            {
                isInTag = false;
                continue;
            }

            if (isInTag)
                continue;

            if (isInWord == false)
            {
                isInWord = true;
                wordStartPosition = i;
            }
        }

        // Reached when no word ends before the buffer runs out; the position then points at the
        // last index, the added space.
        textParseEndPosition = m_TextStringBuilder.Length - 1;
        return false;
    }
}
