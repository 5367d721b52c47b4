/*
 * Extends the share arguments with the Visual Studio project hierarchies that are to be shared.
 */
using System.Collections.Generic;
using com.ibm.team.repository.common;
using com.ibm.team.repository.dtos;
using Microsoft.VisualStudio.Shell.Interop;

namespace com.ibm.team.scm.ui
{
    public class ShareArguments_VS : ShareArguments
    {
        /// <summary>
        /// The projects to share.
        /// </summary>
        public IList<IVsHierarchy> Projects { get; set; }
    }
}
