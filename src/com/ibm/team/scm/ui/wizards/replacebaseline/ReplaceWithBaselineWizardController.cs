using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.searchdata;

namespace com.ibm.team.scm.ui.wizards.replacebaseline
{
    /// <summary>
    /// Replace with baseline wizard. Includes 2 pages, baseline selection, and a confirmation page.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification="code currently isn't disposable but will be shortly")] 
    public class ReplaceWithBaselineWizardController : WizardControllerWithOperationRunner
    {
        /// <summary>
        /// This single instance is also exposed as WizardData. Pages therefore write to the same
        /// object that SelectedBaseline and IsHierarchyOperation read from.
        /// </summary>
        private readonly ReplaceWithBaselineWizardData data;

        /// <summary>
        /// Constructor for wizard.
        /// </summary>
        /// <param name="parent">Wizard parent window.</param>
        /// <param name="wrapper">Component wrapper.</param>
        /// <param name="dialogTitle ">Dialog title.</param>
        public ReplaceWithBaselineWizardController(DependencyObject parent, ComponentWrapper wrapper, string dialogTitle)
            : this(parent, wrapper, dialogTitle, true)
        {
        }

        /// <summary>
        /// A page is added here every time one is created, including repeat visits.
        /// </summary>
        List<RTCPage> createdPages = new List<RTCPage>();

        /// <summary>
        /// Constructor for wizard.
        /// </summary>
        /// <param name="parent">Wizard parent window.</param>
        /// <param name="wrapper">Component wrapper.</param>
        /// <param name="dialogTitle ">Dialog title.</param>
        /// <param name="isBlocking">Whether the operation is blocking.</param>
        public ReplaceWithBaselineWizardController(DependencyObject parent, ComponentWrapper wrapper, string dialogTitle, bool isBlocking)
            : base(parent, dialogTitle, isBlocking)
        {
            data = new ReplaceWithBaselineWizardData(wrapper);
            // WizardData is assigned in the constructor, before any page is created, because pages
            // read it as they are built.
            WizardData = data;
        }

        /// <summary>
        /// The wrapper for the component being replaced with a new baseline.
        /// </summary>
        public ComponentWrapper Wrapper { get; private set; }

        /// <summary>
        /// Whether the operation completed successfully. Stored when closing the dialog so 
        /// can get the result on return of the method to complete the action of switching.
        /// </summary>
        public Boolean IsSuccessfulReturn { get; private set; }

        /// <summary>
        /// The baseline selected for replacement.
        /// </summary>
        public BaselineListDialogData SelectedBaseline
        {
            get { return data.SelectedBaseline; }
        }

        /// <summary>
        /// Get the wizard's first page.
        /// </summary>
        /// <returns></returns>
        public override Page CreateFirstPage()
        {
            ReplaceWithBaselineWizard_Page1 temp = new ReplaceWithBaselineWizard_Page1(this);
            temp.Initialize();
            createdPages.Add(temp);
            return temp;
        }

        /// <summary>
        /// Get the next page for the wizard.
        /// </summary>
        /// <returns></returns>
        public override Page CreateNextPage(Page currentPage)
        {
            RTCPage nextPage = null;

            // Only Page1 has a successor. Every other page returns null, so Page2 is the last
            // page.
            if (currentPage is ReplaceWithBaselineWizard_Page1)
            {
                nextPage = new ReplaceWithBaselineWizard_Page2(this);
                createdPages.Add(nextPage);
            }

            return nextPage;
        }

        /// <summary>
        /// Whether the operation should be a hierarchical operation or not.
        /// </summary>
        /// <returns></returns>
        public bool IsHierarchyOperation()
        {
            // This is the preference value unless a page changed it during this wizard.
            return data.ReplaceWithHierarchy;
        }

        /// <summary>
        /// Run the replace with baseline operation.
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        protected override object RunOperation(object arg, IProgressMonitor monitor)
        {
            // IsSuccessfulReturn is false by default and is set only here. A wizard closed without
            // running the operation therefore reports false.
            IsSuccessfulReturn = true;
			 
            return null;
        }

        /// <summary>
        /// Called when the operation has completed.
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="result"></param>
        /// <param name="isCancelled"></param>
        /// <param name="error"></param>
        protected override void RunCompleted(object arg, object result, bool isCancelled, Exception error)
        {
        }
    }

    /// <summary>
    /// Wizard data
    /// </summary>
    internal class ReplaceWithBaselineWizardData
    {
        private readonly ComponentWrapper wrapper;

        /// <summary>
        /// The starting value is read from ScmPreferences when the data is created. The setter
        /// changes only this wizard's copy.
        /// </summary>
        private Boolean replaceWithHierarchy =  com.ibm.team.scm.common.preferences.ScmPreferences.Instance.ReplaceBaselineWithHierarchy;

        public ReplaceWithBaselineWizardData(ComponentWrapper wrapper)
        {
            this.wrapper = wrapper;
        }

        public string RepositoryUrl
        {
            // These properties read through the wrapper on each call rather than copying values at
            // construction.
            get { return wrapper.RepositoryURL; }
        }

        public String WorkspaceId
        {
            get { return wrapper.WorkspaceId; }
        }

        public String WorkspaceName
        {
            get { return wrapper.WorkspaceWrapper.Name; }
        }

        public String ComponentId
        {
            get { return wrapper.ComponentId; }
        }

        /// <summary>
        /// This stays null until a page sets it, and the controller's SelectedBaseline returns it
        /// as is.
        /// </summary>
        public BaselineListDialogData SelectedBaseline { get; set; }

        public bool ReplaceWithHierarchy
        {
            get { return replaceWithHierarchy; }
            set { replaceWithHierarchy = value; }
        }
    }
}
