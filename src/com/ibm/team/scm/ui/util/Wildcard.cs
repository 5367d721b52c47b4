/*
 * Matches text against * and ? wildcard patterns by turning the pattern into an anchored regular
 * expression; PathWildcard applies this to only the file-name part of a path.
 */
using System.Text.RegularExpressions;

namespace com.ibm.team.scm.ui.util
{
	// Taken from Microsoft's put conversion Wildcard to Regex page ...
	public class Wildcard
	{
		//Wildcard characters: * and ?
		const string REGEX_BEGIN = "^";
		const string ESCAPED_WILDCARD_MULTIPLE = @"\*";
		const string ESCAPED_WILDCARD_SINGLE = @"\?";
		const string REGEX_MULTIPLE = ".*";
		const string REGEX_SINGLE = ".";
		const string REGEX_END = "$";

		public static bool IsMatch(string input, string pattern)
		{
			return Regex.IsMatch(input, WildcardToRegex(pattern));
		}

		private static string WildcardToRegex(string pattern)
		{
			// Escaping first makes every regex character literal, turning * into \* and ? into \?,
			// which are then swapped for .* and .; for example "*.cs" becomes "^.*\.cs$". Matching
			// is case-sensitive.
			return (
				REGEX_BEGIN +
				Regex.Escape(pattern)
					.Replace(ESCAPED_WILDCARD_MULTIPLE, REGEX_MULTIPLE)
					.Replace(ESCAPED_WILDCARD_SINGLE, REGEX_SINGLE) +
				REGEX_END);
		}
	}

	public class PathWildcard
	{
		public static bool IsMatch(string path, string pattern)
		{
			string filename = com.ibm.team.foundation.core.io.ResilientPath.GetFileName(path);
			return Wildcard.IsMatch(filename, pattern);
		}
	}
}
