/*
 * Matches text against a wildcard pattern by turning it into a regular expression.
 */
using System;
using System.Text.RegularExpressions;

namespace com.ibm.team.foundation.core.utils
{
    public class WildcardSearchUtil
    {
        public static bool IsMatch(string input, string pattern)
        {
            return Regex.IsMatch(input, PreProcess(pattern));
        }
        
        public static bool IsMatch(string input, string pattern, RegexOptions options)
        {
            return Regex.IsMatch(input, PreProcess(pattern), options);
        }

        private static string PreProcess(string pattern)
        {
            // Escape turns "a*.txt" into "a\*\.txt", and the replaces give "a.*\.txt". With no ^
            // or $, this also matches inside longer text such as "ba.txt.bak".
            return Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".");
        }
    }
}
