using System;
using System.Collections.Generic;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.annotation;
using com.ibm.team.scm.ui.annotations;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.util
{
    public partial class AnnotationUtils
    {
        /// <summary>
        /// Shows the blame lines of a finished run in the file's editor. The history command of
        /// the request runs first, so a click on an annotation can select its change set in the
        /// history view. A cancelled run shows nothing, a failed one reports the error, and a file
        /// that was not found (no result) is left alone.
        /// </summary>
        private void OnRunCompleted(ParmsAnnotation parms, IList<string> result, bool isCancelled, Exception error)
        {
            if (isCancelled)
            {
                return;
            }
            if (error != null)
            {
                ExceptionHandler.Handle(parms.Parent, ScmUIResources.Annotate_Title, ScmUIResources.AnnotateCmd_FailedToAnnotate, error);
                return;
            }
            if (result == null)
            {
                return;
            }

            IAnnotationServiceProvider service = Package.GetGlobalService(typeof(IAnnotationServiceProvider)) as IAnnotationServiceProvider;
            if (service == null)
            {
                MessageDialog.SimpleErrorMessage(parms.Parent, ScmUIResources.Annotate_Title, ScmUIResources.AnnotateCmd_ServiceError);
                return;
            }

            if (parms.Command != null)
            {
                parms.Command.ExecuteCommandExplicitly(parms.Parent);
            }

            IVsUIHierarchy hierarchy;
            uint itemId;
            IVsWindowFrame windowFrame;
            IVsTextView textView;
            VsShellUtilities.OpenDocument(ServiceProvider.GlobalProvider, parms.FilePath, Guid.Empty, out hierarchy, out itemId, out windowFrame, out textView);
            if (textView == null)
            {
                MessageDialog.SimpleErrorMessage(parms.Parent, ScmUIResources.Annotate_Title, ScmUIResources.Annotate_cannotHandleInputErrorMessage);
                return;
            }

            service.AnnotateFile(textView, windowFrame, result, new HistoryItemHighlighter(parms.Wrapper));
            previousFrame = windowFrame;
            previousService = service;
        }
    }
}
