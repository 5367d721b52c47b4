/*
 * Read-only character sequence offering the character at an index, the length, and the subsequence
 * between two indices.
 */
namespace com.ibm.team.feeds.text
{
    public interface CharSequence
    {
        char CharAt(int index);
        int Length();
        CharSequence SubSequence(int start, int end);
    }
}
