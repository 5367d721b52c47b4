/*
 * Defines the shared base for wizard dialogs. It holds the parent element and title, builds the
 * first page through CreateFirstPage, and shows the pages in a modal WizardMainDialogBox. When a
 * page reports its result through OnReturn, the result is passed to subscribers. A Finished result
 * then runs RunOperation inside a ProgressMonitorDialog. RunCompleted ignores cancellation and
 * reports any error against the same parent and title.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.wizards
{
    public abstract class WizardData
    {
        public DependencyObject Parent { get; set; }
        public string DialogTitle { get; set; }

        public event WizardReturnEventHandler WizardReturnHandler;

        public WizardData(DependencyObject parent, string dialogTitle)
        {
            Parent = parent;
            DialogTitle = dialogTitle;
        }

        public abstract Page CreateFirstPage();

        public virtual void OnReturn(Object sender, WizardReturnEventArgs e)
        {
            // With no subscriber on WizardReturnHandler, the result is dropped and no operation
            // starts, even when the wizard finished.
            if (WizardReturnHandler != null)
            {
                WizardReturnHandler(sender, e);
                // Subscribers see the result before the background operation begins.
                if (e.Result == WizardResult.Finished)
                {
                    StartOperationRunner();
                }
            }
        }

        protected virtual void StartOperationRunner()
        {
            IProgressViewer viewer = new ProgressMonitorDialog(Parent, DialogTitle);
            OperationRunner<Object, Object> runner = new OperationRunner<Object, Object>(viewer);
            // RunOperation gets a null argument, and its outcome, cancellation flag and exception
            // are handed to RunCompleted.
            runner.Run(RunOperation, null, RunCompleted);
        }

        protected virtual Object RunOperation(Object arg, IProgressMonitor monitor)
        {
            // The base implementation throws, so a subclass that can reach the Finished path must
            // override it.
            throw new ArgumentException(CommonMessages.TO_BE_IMPLEMENTED);
        }

        protected virtual void RunCompleted(Object arg, Object result, bool isCancelled, Exception error)
        {
            // Cancellation is silent, and only a non-null error produces a dialog.
            if (isCancelled)
            {
                return;
            }

            if (error != null)
            {
                ExceptionHandler.HandleException(Parent, DialogTitle, error.Message, error);
            }
        }

        public void Show()
        {
            WPFUtil.ShowModalDialogOverridableByChildren(new WizardMainDialogBox(Parent, this));
        }

    }

    /// <summary>
    /// Adds the flow-target input object that picker pages read and update.
    /// </summary>
    public abstract class FlowTargetPickerData : WizardData
    {
        public FlowTargetInputObject Input { get; private set; }

        protected FlowTargetPickerData(FlowTargetInputObject input, DependencyObject parent, string dialogTitle) : base(parent, dialogTitle)
        {
            this.Input = input;
        }
    }
}
