using System;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// A file name pattern, as a flow target's exclusive lock patterns give it: "*" stands for any
    /// characters and "?" for one, unless wildcards are ignored.
    /// </summary>
    public class StringMatcher
    {
        private readonly String pattern;
        private readonly bool ignoreCase;
        private readonly bool ignoreWildCards;

        public StringMatcher(String pattern, bool ignoreCase, bool ignoreWildCards)
        {
            this.pattern = pattern;
            this.ignoreCase = ignoreCase;
            this.ignoreWildCards = ignoreWildCards;
        }

        public String GetPattern()
        {
            return pattern;
        }
    }
}
