/*
 * Opens a path in Visual Studio. When special is set and the extension is .sln in any letter case,
 * it first tries to open the path as a solution; otherwise it opens it as an ordinary document
 * through the stored service provider.
 */
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.utils;
using Microsoft.VisualStudio.Shell;
using System;

namespace com.ibm.team.scm.ui {

    internal class VisualStudioFileOpenUtility : IFileOpenUtility {

        private const String SOLUTION_EXTENSION = ".sln";

        private IServiceProvider serviceProvider;

        public VisualStudioFileOpenUtility( IServiceProvider serviceProvider ) {
            this.serviceProvider = serviceProvider;
        }

        public void OpenFile( String path, bool special ) {
            var success = false;
            if ( special && SOLUTION_EXTENSION.Equals( ResilientPath.GetExtension( path ), StringComparison.OrdinalIgnoreCase ) ) {
                success = com.ibm.team.filesystem.client.ScmUtil.OpenSolution( path );
            }
            
            // This also covers a .sln whose solution open returned false.
            if (!success)
            {
                VsShellUtilities.OpenDocument(serviceProvider, path);
            }

        }
    }

}
