/*
 * Converts a compiled package's raw sources into a tree of wrappers. Each CompileSource becomes a
 * CompileSourceWrapper whose errors and warnings are turned into CompileProblemWrapper lists.
 * Sub-packages are referred to only by ID, not held as objects.
 */
using System.Collections.Generic;
namespace com.ibm.team.build.client.wrappers.compilation
{
    public class CompilePackageWrapper
    {

        public int ErrorCount { get; set; }

        public int WarningCount { get; set; }

        public string PackageName { get; set; }
        
        public List<CompileSourceWrapper> SourceWrappers { get; set; }

        public List<string> SubCompilePackageIds { get; set; }      

        public CompilePackageWrapper(int ErrorCount,
                                     int WarningCount,
                                     string PackageName, 
                                     CompileSource[] Sources,
                                     List<string> SubCompilePackageIds)
        {
            this.ErrorCount = ErrorCount;
            this.WarningCount = WarningCount;
            this.PackageName = PackageName;
            SourceWrappers = ConvertToSourceWrappers(Sources);
            // The sub-package ID list is stored by reference and is not copied, and null stays
            // null.
            this.SubCompilePackageIds = SubCompilePackageIds;            
        }

        /// <summary>
        /// Returns an empty list for null input and never returns null; wrappers keep the input
        /// order, so two sources give two wrappers in the same sequence.
        /// </summary>
        public static List<CompileSourceWrapper> ConvertToSourceWrappers(CompileSource[] Sources)
        {
            List<CompileSourceWrapper> results = new List<CompileSourceWrapper>();
            if (Sources == null)
                return results;
            foreach (CompileSource source in Sources)
            {
                // ConverttoProblemWrappers turns a null array into an empty list, so the AddRange
                // calls inside CompileSourceWrapper get a list even for a source with no warnings.
                List<CompileProblemWrapper> ErrorsWrappers = CompileProblemWrapper.ConverttoProblemWrappers(source.Errors);
                List<CompileProblemWrapper> WarningsWrapper = CompileProblemWrapper.ConverttoProblemWrappers(source.Warnings);
                CompileSourceWrapper SourceWrapper = new CompileSourceWrapper(source.SourceName,
                    source.ErrorCount,
                    source.WarningCount,
                    ErrorsWrappers,
                    WarningsWrapper);
                results.Add(SourceWrapper);
            }
            return results;

        }

    }
}
