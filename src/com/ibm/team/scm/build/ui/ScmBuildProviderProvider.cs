using com.ibm.team.build.menucontributions;
using com.ibm.team.build.ui;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.dialogs;
using System.Windows;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using System.Windows.Controls;
using System;
using com.ibm.team.build;
using System.Linq;
using com.ibm.team.build.client;
using com.ibm.team.scm.client;

namespace com.ibm.team.scm.build.ui
{
    /// <summary>
    /// Implements the methods of the IBuildProviderInterface, it is employed by
    /// RequestBuildProvider to expose Scm specific logic during the request build action.
    /// </summary>
    public class ScmBuildProviderProvider : IBuildProviderInterface
    {
        /// <summary>
        /// Implements <see cref="IBuildProviderInterface.GetRequestBuild(System.Windows.DependencyObject, BuildDefinitionWrapper)"/>, 
        /// Gets the build request.
        /// </summary>
        /// <param name="parent">The parent DependencyObject.</param>
        /// <param name="wrapper">The build definition wrapper.</param>
        /// <returns></returns>
        public RequestBuild GetRequestBuild(DependencyObject parent, BuildDefinitionWrapper wrapper)
        {
            // A new logic provider per dialog, so its workspace name cache and selected workspace
            // never carry over between request build dialogs.
            return new RequestBuild(parent, wrapper, new ScmRequestBuildLogicProvider());
        }

        /// <summary>
        /// Implements <see cref="IBuildProviderInterface.IsProprtyRichEditable"/>,
        /// Indicates whether given property kind is rich editable or not.
        /// </summary>
        /// <param name="propertyKind">The property kind.</param>
        /// <returns>True if editable, otherwise false.</returns>
        public bool IsProprtyRichEditable(string propertyKind)
        {
            // Only workspace-kind properties get the picker editor. The comparison is exact and
            // case-sensitive, and a null kind gives false.
            return BuildPropertyData.WORKSPACE_KIND.Equals(propertyKind);
        }

        /// <summary>
        /// Implements <see cref="IBuildProviderInterface.GetPropertyFromUser"/>,
        /// Gets the properties from user.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="repository">The repository.</param>
        /// <param name="internalValue">The internal value.</param>
        /// <param name="displayValue">The display value.</param>
        public void GetPropertyFromUser(DependencyObject parent, ITeamRepository repository, out string internalValue, out string displayValue)
        {
            // Both outputs stay null when the picker is cancelled or closed without a workspace.
            ScmRequestBuildLogicProvider.EditWorspacePropertyHandler(parent, repository, out internalValue, out displayValue);
        }
 
        /// <summary>
        /// Sets the SCM specific request provider.
        /// </summary>
        /// <remarks>
        /// This method should be called in the Incubator in-order to override the default implementation of Provider.
        /// </remarks>
        public static void SetScmRequestProvider()
        {
            // Replaces the static provider that request builds use. The last call wins.
            RequestBuildProvider.BuildProvider = new ScmBuildProviderProvider();
        }
    }
}
