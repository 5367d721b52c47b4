/*
 * Holds one shared merge-gap operation context, reached through a single static instance whose
 * constructor is private.
 */
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui
{
    public class MergeGapOperationContextProvider
    {
        public static MergeGapOperationContextProvider Instance = new MergeGapOperationContextProvider();

        private MergeGapOperationContextProvider() { }

        public IMergeGapOperationContext Context { get; set; }
    }
}
