/*
 * A single compile error or warning, stored as a line number and message.
 */
using System.Collections.Generic;

namespace com.ibm.team.build.client.wrappers.compilation
{
    public class CompileProblemWrapper
    {
        public int LineNumber { get; set; }
        public string MessageText { get; set; }

        public CompileProblemWrapper(int LineNumber,
                                    string MessageText)
        {
            this.LineNumber = LineNumber;
            this.MessageText = MessageText;
        }

        /// <summary>
        /// Wraps each problem in input order; null input gives an empty list, so callers can pass
        /// the result straight to AddRange.
        /// </summary>
        public static List<CompileProblemWrapper> ConverttoProblemWrappers(CompileProblem[] problems)
        {
            List<CompileProblemWrapper> results = new List<CompileProblemWrapper>();
            if (problems == null)
                return results;
            foreach (CompileProblem problem in problems)
            {
                CompileProblemWrapper Wrapper = new CompileProblemWrapper(problem.LineNumber,problem.MessageText);
                results.Add(Wrapper);

            }
            return results;
        }
    }
}
