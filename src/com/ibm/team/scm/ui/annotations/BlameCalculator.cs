/*
 * Assigns each line of local text a change set ID by running an LCS comparison between the local
 * text and the repository text. processChange splits both texts into TextLine arrays, with the
 * repository lines marked as original. It wraps the two arrays in LCSTextLineInput, gets the index
 * array from LCS, and maps each index to an entry of the caller's changeSetIDs. done,
 * isInteresting and initialized report on the blame array and lineMappings.
 */
using com.ibm.team.repository;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm;
using com.ibm.team.foundation.core.quickdiff;
using System;
using System.Collections.Generic;

namespace com.ibm.team.scm.ui.annotations
{
    public class BlameCalculator
    {
        private IChangeSetHandle[] blame = null;
        private int nOutstandingLines;
        private int nOriginalLines;

        /// <summary>
        /// True only once blame is set and no outstanding lines remain.
        /// </summary>
        public bool done()
        {
            return blame != null && nOutstandingLines == 0;
        }

        /// <summary>
        /// An ID is of interest while work remains, either before blame is set or when lineMappings
        /// holds that ID.
        /// </summary>
        public bool isInteresting(UUID id)
        {
            return !done() && (!initialized() || lineMappings.ContainsKey(id));
        }

        public IChangeSetHandle[] getBlame()
        {
            return blame;
        }

        /// <summary>
        /// Adapts two TextLine arrays to the LCS input interface. Sequence 1 is the local text and
        /// sequence 2 the repository text, and two units match when sameText holds.
        /// </summary>
        private class LCSTextLineInput : ILCSInput
        {
            private readonly TextLine[] seq1;

            private readonly TextLine[] seq2;

            public LCSTextLineInput(TextLine[] seq1, TextLine[] seq2)
            {
                this.seq1 = seq1;
                this.seq2 = seq2;
            }

            public int length1()
            {
                return seq1.Length;
            }

            public int length2()
            {
                return seq2.Length;
            }

            public ILCSComparisonUnit get1(int i)
            {
                return seq1[i];
            }

            public ILCSComparisonUnit get2(int i)
            {
                return seq2[i];
            }

            public bool match(ILCSComparisonUnit e1, ILCSComparisonUnit e2)
            {
                return e1.sameText(e2);
            }
        }

        /// <summary>
        /// Both contents must be non-null, because getTextLines reads their length. The returned
        /// array has one entry per LCS index.
        /// </summary>
        public string[] processChange(string localContent, string repositoryContent, string[] changeSetIDs)
        {
            TextLine[] local = getTextLines(localContent, false);
            TextLine[] remote = getTextLines(repositoryContent, true);

            ILCSInput seq = new LCSTextLineInput(local, remote);
            LCS lcs = LCS.lcs(seq);

            int[] indices = lcs.getLCSIndices2();

            return assignBlame(indices, changeSetIDs);
        }

        public bool initialized()
        {
            return !(blame == null);
        }

        /// <summary>
        /// Each index picks a change set ID by position. An index of -1 or one past the end of
        /// changeSetIDs gives null. For example, indices {0, -1, 5} with two IDs give {ids[0],
        /// null, null}.
        /// </summary>
        private string[] assignBlame(int[] indices, String[] changeSetIDs)
        {
            String[] blamedForLines = new String[indices.Length];
            for (int i = 0; i < indices.Length; ++i)
            {
                if (indices[i] > -1 && indices[i] < changeSetIDs.Length)
                {
                    blamedForLines[i] = changeSetIDs[indices[i]];
                }
                else
                {
                    blamedForLines[i] = null;
                }
            }
            return blamedForLines;
        }


        /// <summary>
        /// Maps a UUID to TextLine arrays. isInteresting checks it once blame is set.
        /// </summary>
        private Dictionary<UUID, TextLine[]> lineMappings = new Dictionary<UUID, TextLine[]>();

        /// <summary>
        /// Splits on \r, \n or \r\n and numbers the lines from 0. For "a\r\nb" the first delimiter
        /// is at 1, giving line "a". The next search finds the \n at 2, and since that character
        /// directly follows a \r, it is skipped, giving line "b". A trailing delimiter yields a
        /// final empty line, so "a\n" gives "a" and "".
        /// </summary>
        private TextLine[] getTextLines(string text, bool original)
        {
            List<TextLine> textLinesList = new List<TextLine>();
            int pos = 0;
            int next = getEOL(text, 0);
            int i = 0;
            while (next != -1)
            {
                textLinesList.Add(new TextLine(i++, original, text.Substring(pos, next - pos)));
                pos = next + 1;
                next = getEOL(text, pos);
                // Without this step, a CR/LF pair would produce an extra empty line between the
                // two halves.
                if (next == pos && text[pos - 1] == '\r' && text[pos] == '\n')
                {
                    pos = next + 1;
                    next = getEOL(text, pos);
                }
            }
            // The text after the last delimiter is always added, so empty input still gives one
            // empty line.
            textLinesList.Add(new TextLine(i, original, text.Substring(pos)));
            return textLinesList.ToArray();
        }

        /**
         * Search for the first line delimiter in the given text.
         * <code>\r</code>, <code>\n</code>, and <code>\r\n</code> (CR/LF) are interpreted as a
         * line delimiter.
         * @param text The text
         * @param start Where to start its search.
         * @return The index of the first line delimiter char, or <code>-1</code>
         */
        private int getEOL(String text, int start)
        {
            int end = text.Length;
            for (int i = start; i < end; i++)
            {
                char ch = text[i];
                if (ch == '\n' || ch == '\r')
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
