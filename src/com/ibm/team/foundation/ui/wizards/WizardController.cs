using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop; //  IWin32Window
using com.ibm.team.foundation.ui.wpf; // WPFUtil

using System.Reflection; // TargetInvocationException
using com.ibm.team.foundation.ui.resources; // for UiUtilsResources
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.help;

using com.ibm.team.RTC.NET.diagnostic; // for logging
using System.Diagnostics;

namespace com.ibm.team.foundation.ui.wizards
{
    /******** API ********/

    // 1. Override 
    //          Page CreateFirstPage() 
    //          Page CreateNextPage(Page currentPage)
    //          (if needed, override the Success return)
    //          (if needed, override the validation logic)

    // 2. To launch a wizard 
    //          WizardController -Controller-
    //          Controller.Show() (which treats exceptions)


    // RTC UI framework: a controller creates the wizard dialog, which will navigate on the pages.
    public abstract class WizardController
    {
        public System.Windows.DependencyObject Parent { get; set; }
        public string DialogTitle { get; set; }
        /// data is the result of the wizard - set to null at the beginning
        public object WizardData { get; set; }
        public IContextHelpManager HelpManager { get; set; }

        /// <summary>
        /// Created again on every Show call.
        /// </summary>
        protected WizardMainDialogBox m_wizardDialog;

        public event WizardReturnEventHandler WizardReturnHandler;

        public WizardController(DependencyObject parent, string dialogTitle)
        {
            this.Parent = parent;
            this.DialogTitle = dialogTitle;
            HelpManager = new com.ibm.team.foundation.ui.help.SimpleContextHelpManager();
        }

        // have the controller create the first page of the wizard
        public abstract Page CreateFirstPage();
        // have the controller create the next page of the wizard
        public abstract Page CreateNextPage(Page currentPage);

        #region return

        // controller decides what to do on return
        public virtual void OnReturn(object sender, WizardReturnEventArgs e)
        {
            // the WizardReturnHandler is used when the user chooses to Finish or Cancel the wizard
            if (WizardReturnHandler != null)
            {
                WizardReturnHandler(sender, e);

                // standard treatment when the wizard returns successfully
                if (e.Result == WizardResult.Finished)
                {
                    OnSuccessReturn();
                }
            }
        }

        // can be overriden if you want to operate some actions when the wizard finishes successfully
        protected virtual void OnSuccessReturn()
        {
        }


        #endregion

        #region Dialog

        /// start wizard
        public virtual void Show()
        {
            try
            {
                // Only TargetInvocationException is logged here; any other exception reaches the
                // caller of Show.
                m_wizardDialog = new WizardMainDialogBox(Parent, this);
                // Blocks until the dialog closes.
                WPFUtil.ShowModalDialogOverridableByChildren(m_wizardDialog);
            }
            catch (TargetInvocationException e)
            {
                RTCTrace.Msg(TraceLevel.Error, "Failed to create a wizard dialog: " + e);
            }
            finally
            {
                Cleanup();
            }
        }

        /// <summary>
        /// Runs once the wizard dialog has closed; controllers release what their pages hold.
        /// </summary>
        protected virtual void Cleanup()
        {
        }

        #endregion

        #region validation

        // WARNING: be careful if using currentpage. always test if null before using it as in your wizard you could implement this class with another controller
        // as the controller is supposed to be generic

        // the validation status specified is always the result of the user input validation, REGARDLESS of what the
        // return status should be. for example, even if the current page allows to go next,
        // the return status informs that the user input is wrong and will then disable the "next" button.
        virtual public bool UserInputValidationStatus(RTCPage currentPage, bool inputOk)
        {
            // The base returns false whatever inputOk is; derived controllers override it to
            // report their own status.
            return false;
        }

        // can the wizard go to the previous page?
        virtual public bool HandleBack(RTCPage currentPage)
        {
            return true;
        }

        // can the wizard go to the next page?
        virtual public bool HandleNext(RTCPage currentPage)
        {
            return true;
        }

        // can the finish button be enabled?
        virtual public bool HandleFinish(RTCPage currentPage)
        {
            return true;
        }

        // can the cancel button be enabled?
        virtual public bool HandleCancel(RTCPage currentPage)
        {
            return true;
        }

        #endregion
    }

    // a wizard that runs a progressrunner monitor for its operation
    // advantage: just override RunOperation and RunCompleted
    public abstract class WizardControllerWithOperationRunner : WizardController
    {
        /// <summary>
        /// Defaults to a blocking operation.
        /// </summary>
        public WizardControllerWithOperationRunner(DependencyObject parent, string dialogTitle)
            : this(parent, dialogTitle, true)
        {
            this.Parent = parent;
            this.DialogTitle = dialogTitle;
            this.IsBlockingOperation = true;
        }
        public WizardControllerWithOperationRunner(DependencyObject parent, string dialogTitle, bool isBlocking)
            : base(parent, dialogTitle)
        {
            this.Parent = parent;
            this.DialogTitle = dialogTitle;
            this.IsBlockingOperation = isBlocking;
        }

        public bool IsBlockingOperation { get; set; }

        #region implementation

        /// <summary>
        /// The operation starts only after a Finished return; Cancel never reaches here.
        /// </summary>
        protected override void OnSuccessReturn()
        {
            StartOperationRunner();
        }

        protected virtual void StartOperationRunner()
        {
            // The progress dialog is owned by Parent.
            IProgressViewer viewer = new com.ibm.team.foundation.ui.operationrunner.ProgressMonitorDialog(this.Parent, DialogTitle);
            OperationRunner<object, object> runner = new OperationRunner<object, object>(viewer);
            runner.IsBlocking = IsBlockingOperation;

            // run operation & clean things
            runner.Run(RunOperation, null, RunCompleted);
        }

        protected virtual object RunOperation(object arg, IProgressMonitor monitor)
        {
            // Derived controllers must override this; the base always throws.
            throw new ArgumentException(UiUtilsResources.CLIENT_TO_IMPLEMENT);
        }

        // "A handler for when the operation is completed. This handler is called in the UI thread.
        // A null handler can be used if no further action is needed."
        // !! RUNS IN THE UI thread !!
        virtual protected void RunCompleted(object arg, object result, bool isCancelled, Exception error)
        {
            // A canceled run ends silently and error is not examined.
            if (isCancelled)
            {
                return;
            }
            // Errors are reported to the user here. A successful run does nothing in the base, so
            // override to act on the result.
            if (error != null)
            {
                ExceptionHandler.Handle(Parent, DialogTitle, UiUtilsResources.UNEXPECTED_PROBLEM_WIZARD, error);
                return;
            }
        }

        #endregion
    }
}
