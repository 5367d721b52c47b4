/*
 * Holds one line of text with its position and a comparison unit for the LCS. An original line,
 * such as one from repository content, keeps its number as originalNumber. Other lines store -1.
 * setOriginalLineNumber can later give a line an original number together with a blame path. Text
 * equality first compares hash codes for a quick mismatch and then compares the full strings.
 */
using com.ibm.team.foundation.core.quickdiff;
using com.ibm.team.scm;
using System.Collections.Generic;
namespace com.ibm.team.scm.ui.annotations
{
    class TextLine : ILCSComparisonUnit
    {
        private int number;
        private string text;
        /// <summary>
        /// A value of -1 marks a line that is not original, and original() tests for exactly that
        /// value.
        /// </summary>
        private int originalNumber;
        /// <summary>
        /// Holds the newest change set first. It stays null until setOriginalLineNumber runs.
        /// </summary>
        private List<IChangeSetHandle> blamePath;

        public TextLine(int number, bool original, string text)
        {
            this.number = number;
            this.text = text;
            this.originalNumber = original ? number : -1;
        }

        public bool sameText(TextLine l)
        {
            // Different hash codes prove the strings differ. Equal hash codes still need Equals,
            // because different strings can share a hash code.
            return text.GetHashCode() == l.text.GetHashCode() && l.text.Equals(text);
        }

        public int lineNumber()
        {
            return number;
        }

        public bool original()
        {
            return !(originalNumber == -1);
        }

        public int originalLineNumber()
        {
            return originalNumber;
        }

        /// <summary>
        /// Builds a new list with latest first and then the given path. For example, path [A, B]
        /// with latest C gives [C, A, B]. The caller's list is not kept. Passing -1 as number makes
        /// original() false again.
        /// </summary>
        public void setOriginalLineNumber(int number, List<IChangeSetHandle> blamePath, IChangeSetHandle latest)
        {
            this.originalNumber = number;
            this.blamePath = new List<IChangeSetHandle>(blamePath.Count + 1);
            this.blamePath.Add(latest);
            this.blamePath.AddRange(blamePath);
        }

        public string toString()
        {
            return number + " " + text + "\n";
        }

        /// <summary>
        /// Returns a fresh empty list when no path is set, so callers never get null.
        /// </summary>
        public List<IChangeSetHandle> getBlamePath()
        {
            if (blamePath == null) return new List<IChangeSetHandle>(0);
            return blamePath;
        }

        /// <summary>
        /// A unit of any other type never matches.
        /// </summary>
        public bool sameText(ILCSComparisonUnit e)
        {
            if (!(e is TextLine)) return false;
            return sameText((TextLine)e);
        }
    }
}
