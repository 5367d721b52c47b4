/*
 * Compile results for one file: the counts plus separate lists of error and warning wrappers.
 */
using System.Collections.Generic;

namespace com.ibm.team.build.client.wrappers.compilation
{
    public class CompileSourceWrapper
    {
        public string FileName;
        /// <summary>
        /// The counts are stored as given and are not derived from the list lengths, so they need
        /// not match them.
        /// </summary>
        public int ErrorCount;
        public int WarningCount;
        public List<CompileProblemWrapper> ErrorsWrappers;
        public List<CompileProblemWrapper> WarningsWrappers;

        public CompileSourceWrapper(string FileName,
                                    int ErrorCount,
                                    int WarningCount,
                                    List<CompileProblemWrapper> Errors,
                                    List<CompileProblemWrapper> Warnings)
        {
            this.FileName = FileName;
            this.ErrorCount = ErrorCount;
            this.WarningCount = WarningCount;
            // Copies the input lists into new ones, so the caller can reuse them; a null list
            // throws from AddRange.
            this.ErrorsWrappers = new List<CompileProblemWrapper>();
            this.ErrorsWrappers.AddRange(Errors);
            this.WarningsWrappers = new List<CompileProblemWrapper>();
            this.WarningsWrappers.AddRange(Warnings);
        }
    }
}
