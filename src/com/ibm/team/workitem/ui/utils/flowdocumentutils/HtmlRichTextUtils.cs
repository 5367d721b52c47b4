/*
 * Splits rich text into plain-text runs and tags marked by the HtmlTags opening and closing
 * tokens, then tests or rewrites single tags. GetChunks produces tag strings, and the other
 * methods each take one such tag. IsWhiteListedTag combines the delimiter check of IsHtmlTag with
 * a name lookup in HtmlTags.WhiteListedTags through GetTagName. AddERTTag and InsertAttributeToTag
 * return rewritten copies of a tag. All members are static and keep no state of their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace com.ibm.team.workitem.ui.utils.flowdocumentutils
{
    public class HtmlRichTextUtils
    {
        /// <summary>
        /// Determine if a token is a valid HTML tag
        /// </summary>
        /// <param name="chunk">Chunk to be tested</param>
        public static bool IsHtmlTag(string chunk)
        {
            if (!string.IsNullOrEmpty(chunk))
            {
                // Trimming lets surrounding whitespace pass, so " <b> " counts as a tag if the
                // tokens are < and >; the text between the tokens is not checked.
                chunk = chunk.Trim();
                if (chunk.StartsWith(HtmlTags.OpeningToken.ToString()))
                {
                    if (chunk.EndsWith(HtmlTags.ClosingToken.ToString()))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Return chunk array. Each text chunk and html token would be added
        /// individually to the collection
        /// </summary>
        public static List<string> GetChunks(string tagValue)
        {
            List<string> chunksArray = new List<string>();

            string remaining = tagValue;
            bool moreTokens = true;
            // tagValue must not be null, since IndexOf is called on it. Each pass removes one tag,
            // and any text before it, from the front of remaining. Example with < and >: "a<b>c"
            // yields "a", "<b>", "c".
            while (moreTokens)
            {
                int openTokenIndex = remaining.IndexOf(HtmlTags.OpeningToken);
                int closeTokenIndex = remaining.IndexOf(HtmlTags.ClosingToken);
                // The first opening token must come before the first closing token. Otherwise the
                // loop ends and the whole remainder becomes one text chunk, as with "x>y<z>" or
                // text that has no closing token.
                if ((openTokenIndex >= 0) && (openTokenIndex < closeTokenIndex))
                {
                    // When remaining starts with a tag, openTokenIndex is 0, so no empty text
                    // chunk is added.
                    if (remaining[0] != HtmlTags.OpeningToken)
                    {
                        chunksArray.Add(remaining.Substring(0, openTokenIndex));
                    }

                    chunksArray.Add(remaining.Substring(openTokenIndex, closeTokenIndex - openTokenIndex + 1));
                    remaining = remaining.Substring(closeTokenIndex + 1);
                }
                else
                {
                    // Empty input, or input that ended exactly on a tag, adds nothing here.
                    moreTokens = false;
                    if (!string.IsNullOrEmpty(remaining))
                    {
                        chunksArray.Add(remaining);
                    }
                }
            }
            return chunksArray;
        }

        /// <summary>
        /// Get the next valid html token. If none, return null
        /// </summary>
        public static string GetHtmlToken(string suspectHtmlString)
        {
            // There is no trimming here, so leading whitespace gives null. Text after the first
            // closing token is not returned.
            if (suspectHtmlString.StartsWith(HtmlTags.OpeningToken.ToString()))
            {
                int closeTokenIndex = suspectHtmlString.IndexOf(HtmlTags.ClosingToken);
                if (closeTokenIndex < 0)
                {
                    return null;
                }
                else
                {
                    return suspectHtmlString.Substring(0, closeTokenIndex + 1);
                }
            }
            return null;
        }

        /// <summary>
        /// Takes a full tag string, not a bare name, and GetTagName extracts the name, so
        /// "&lt;/b&gt;" and "&lt;b class=x&gt;" both test "b". The ordinal comparison is
        /// case-sensitive.
        /// </summary>
        public static bool IsWhiteListedTagName(string tag)
        {
            if (string.IsNullOrEmpty(tag))
            {
                return false;
            }
            string[] whiteListedTags = HtmlTags.WhiteListedTags;
            if ((whiteListedTags != null) && (whiteListedTags.Length > 0))
            {
                string tagName = GetTagName(tag);
                foreach (string whiteListedTag in whiteListedTags)
                {
                    // A match requires the tag name to equal a listed name as a whole.
                    if (string.Equals(tagName, whiteListedTag, StringComparison.Ordinal))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Removes one leading opening token, then one slash, then reads up to the first
        /// whitespace, closing token or slash. For example, "&lt;br/&gt;" gives "br". A string made
        /// only of delimiters gives an empty name.
        /// </summary>
        private static string GetTagName(string tag)
        {
            string name = tag.Trim();
            string opening = HtmlTags.OpeningToken.ToString();
            string slash = HtmlTags.TagCloseSlash.ToString();
            if (name.StartsWith(opening))
            {
                name = name.Substring(opening.Length);
            }
            if (name.StartsWith(slash))
            {
                name = name.Substring(slash.Length);
            }
            int end = 0;
            while (end < name.Length && !char.IsWhiteSpace(name[end])
                && name[end] != HtmlTags.ClosingToken && name[end] != HtmlTags.TagCloseSlash)
            {
                end++;
            }
            return name.Substring(0, end);
        }

        /// <summary>
        /// Requires both delimiters around the string and a whitelisted name, so text chunks fail
        /// the first test.
        /// </summary>
        public static bool IsWhiteListedTag(string tag)
        {
            if (string.IsNullOrEmpty(tag))
            {
                return false;
            }

            if (HtmlRichTextUtils.IsHtmlTag(tag) && HtmlRichTextUtils.IsWhiteListedTagName(tag))
            {
                return true;
            }

            return false;
        }

        public static string AddERTTag(string tag)
        {
            // A string with no closing token is returned unchanged.
            int idx = tag.IndexOf(HtmlTags.ClosingToken);
            if(idx < 0)
            {
                return tag;
            }

            StringBuilder appendedTag = new StringBuilder();

            string specialToken = null;
            // "</" is searched for first because it also contains the plain opening token.
            // Searching "<" first would give "<rtc:/b>" for "</b>" instead of "</rtc:b>".
            int closingTagIndex = tag.IndexOf(string.Concat(HtmlTags.OpeningToken.ToString(), HtmlTags.TagCloseSlash.ToString()));
            if (closingTagIndex < 0)
            {
                closingTagIndex = tag.IndexOf(HtmlTags.OpeningToken);
                specialToken = HtmlTags.OpeningToken.ToString();
            }
            else
            {
                specialToken = string.Concat(HtmlTags.OpeningToken.ToString(), HtmlTags.TagCloseSlash.ToString());
            }
            if (closingTagIndex < 0)
            {
                return tag;
            }

            // Copies the first one or two characters of tag as the prefix, then appends everything
            // after the found token. For "<b>" this gives "<" + "rtc:" + "b>".
            string starttingTag = tag.Substring(0, specialToken.Length);
            string remainingTag = tag.Substring(closingTagIndex + specialToken.Length);

            appendedTag.Append(starttingTag);
            appendedTag.Append("rtc:");
            appendedTag.Append(remainingTag);
            
            return appendedTag.ToString();
        }

        /// <summary>
        /// Everything after the first closing token is dropped. Example: "&lt;p&gt;" with "a=1"
        /// becomes "&lt;p a=1&gt;".
        /// </summary>
        public static string InsertAttributeToTag(string tag, string attributeString)
        {
            int idx = tag.IndexOf(HtmlTags.ClosingToken);
            if (idx < 0)
            {
                return tag;
            }

            StringBuilder appendedTag = new StringBuilder();
            string startingTag = tag.Substring(0, idx);
            appendedTag.Append(startingTag);
            appendedTag.Append(" ");
            appendedTag.Append(attributeString);
            appendedTag.Append(HtmlTags.ClosingToken.ToString());

            return appendedTag.ToString();
        }
    }
}
