/*
 * Supplies the Visual Studio side of a deliver: an operation context tied to the pending changes
 * control, the flow targets to check, and the pre-deliver checks. HasProcessErrors raises a
 * warning advise when a target's process configuration could not be read. AnalyzeWorkspace runs
 * workspace analysis, and AnalyzeFiles runs code analysis and then unit tests, all against the
 * control's SCM functions. A failed check that has advises blocks the deliver and publishes those
 * advises as an error, unless the analyzer allows an override and the user confirms. UIContext can
 * be set only while DeliverOperationContext holds an OperationInPartialCheckInContext, which the
 * constructor supplies.
 */
using com.ibm.team.filesystem.ui.codetools;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.events;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.teamadvisor.events;
using com.ibm.team.process.ui.teamadvisor.util;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.scm.service.rest;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.process.client;
using com.ibm.team.process.ui.teamadvisor.data;
using System.Windows.Threading;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core.operationrunner;
namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Implementation of deliver context for Visual Studio
    /// </summary>
    public class VisualStudioDeliverContext : IDeliverContext
    {
        /// <summary>
        /// This is the backing field for UIContext. It is assigned only in that property's setter,
        /// which also hands the control to the operation context.
        /// </summary>
        private DependencyObject uiContext;

        public OperationContext DeliverOperationContext { get; set; }

        /// <summary>
        /// The setter throws TeamRepositoryException if DeliverOperationContext is not an
        /// OperationInPartialCheckInContext or if the value is not a PendingChangesControl.
        /// uiContext is stored before these checks, so it keeps the new value even when the setter
        /// throws.
        /// </summary>
        public DependencyObject UIContext { get { return uiContext; } set {
            uiContext = value;
            OperationInPartialCheckInContext opContext = DeliverOperationContext as OperationInPartialCheckInContext;
            if (opContext == null)
            {
                RTCTrace.Msg(TraceLevel.Error, "VisualStudioDeliverContext : Invalid operation context");
                throw new TeamRepositoryException(FilesystemUIResources.InvalidOperationContext);
            }
            if (!(uiContext is PendingChangesControl))
            {
                RTCTrace.Msg(TraceLevel.Error, "VisualStudioDeliverContext : Invalid UI context");
                throw new TeamRepositoryException(FilesystemUIResources.Error_Need_Pending_Changes_For_Deliver);
            }
            opContext.Control = uiContext as PendingChangesControl;
        } }


        /// <summary>
        /// Starting with an OperationInPartialCheckInContext lets the UIContext setter's type check
        /// pass, as long as the property is not reassigned.
        /// </summary>
        public VisualStudioDeliverContext()
        {
            DeliverOperationContext = new OperationInPartialCheckInContext();
        }

        public List<FlowTargetData> GetTargetsToAnalyze(IEnumerable<PCTreeItem> treeitems)
        {
            return FlowTargetAnalyzer.GetTargetsToAnalyze(treeitems);
        }

        /// <summary>
        /// Stops at the first target flagged with ProcessError: it publishes one WARNING operation
        /// for that target's repository and returns true. Targets after it get no advise. A null or
        /// empty list returns false.
        /// </summary>
        public bool HasProcessErrors(List<FlowTargetData> flowTargetData)
        {
            if (flowTargetData != null)
            {
                foreach (FlowTargetData targetdata in flowTargetData)
                {
                    if (targetdata.ProcessError)
                    {
                        OperationData OpData = new GenericOperation(targetdata.RepositoryURL, Severity.WARNING, FilesystemUIResources.DeliverMsg);
                        // Reason joins two messages as "first. second": the failure message,
                        // filled with the project area name and repository URL, followed by the
                        // notice that preconditions are ignored.
                        OpData.AddAdvise(new SubOperationData(targetdata.RepositoryURL)
                        {
                            Severity = Severity.WARNING,
                            Message = FilesystemUIResources.DeliverChanges,
                            Problem = FilesystemUIResources.FailedReadingProcessConfiguration,
                            Data = null,
                            Reason = String.Format("{0}. {1}", String.Format(FilesystemUIResources.FailedReadingProcessConfMsg, targetdata.ProjectAreaName, targetdata.RepositoryURL), FilesystemUIResources.IgnoringPreConditionsMessaage)
                        });

                        CoreEventsMediator.DefaultInstance.OnNewOperationAdvise(new OperationData[] { OpData });
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false without analysing when the control is not a PendingChangesControl. Returns
        /// true when no workspace analysis is needed, when it succeeds, or when it fails without
        /// advises.
        /// </summary>
        public bool AnalyzeWorkspace(List<FlowTargetData> flowTargetData, AbstractPendingChangesControl abstractControl)
        {
            var control = abstractControl as PendingChangesControl;
            if (control == null)
            {
                return false;
            }

            var workspaceAnalyzer = new WorkspaceAnalyzer(control.GetIScmFunctions(), flowTargetData);
            if (workspaceAnalyzer.ShouldAnalyzeWorkspace())
            {
                workspaceAnalyzer.RunAnalysis();
                if (!workspaceAnalyzer.Success)
                {
                    List<SubOperationData> advises = workspaceAnalyzer.Advises;
                    if (advises != null && advises.Count > 0)
                    {
                        // Stays null unless the analyzer allows an override. For example, when
                        // CanOverride is false, HasValue is false and the advises are published,
                        // so the deliver is blocked.
                        Nullable<MessageBoxResult> messageBoxResult = null;
                        if (workspaceAnalyzer.CanOverride)
                        {
                            messageBoxResult = MessageDialog.OkCancel(FilesystemUIResources.DeliverChanges, FilesystemUIResources.DeliverWarningBuildErrors, MessageBoxResult.Cancel);
                        }

                        // The deliver goes on only if the user chose OK. Otherwise every advise is
                        // published under one ERROR operation and the method returns false.
                        if (!messageBoxResult.HasValue || (messageBoxResult.GetValueOrDefault() != MessageBoxResult.OK) || !messageBoxResult.HasValue)
                        {
                            OperationData opData = new GenericOperation(string.Empty, Severity.ERROR, FilesystemUIResources.DeliverMsg);
                            foreach (SubOperationData advise in advises)
                            {
                                opData.AddAdvise(advise);
                            }

                            CoreEventsMediator.DefaultInstance.OnNewOperationAdvise(new OperationData[] { opData });
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Code analysis runs first and unit tests run second, each only if the analyzer says it
        /// should. The first stage that CheckAnalysis rejects returns false, so tests never run
        /// after a blocked analysis.
        /// </summary>
        public bool AnalyzeFiles(List<FlowTargetData> flowTargetData, AbstractPendingChangesControl abstractControl)
        {
            var control = abstractControl as PendingChangesControl;
            if (control == null)
            {
                return false;
            }

            CodeAnalyzer codeAnalyzer = new CodeAnalyzer(control.GetIScmFunctions(), flowTargetData);
            if (codeAnalyzer.ShouldRunCodeAnalysis())
            {
                codeAnalyzer.RunAnalysis();
                // Each stage uses its own override prompt: the build-error warning here, and the
                // unit test error message for the test stage below.
                if (!CheckAnalysis(codeAnalyzer, FilesystemUIResources.DeliverWarningBuildErrors)) {
                    return false;
                }
            }

            if (codeAnalyzer.ShouldRunUnitTests())
            {
                codeAnalyzer.RunTest();
                if (!CheckAnalysis(codeAnalyzer, FilesystemUIResources.ConfirmUnitTestRunErrorMsg))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Applies the same decision as AnalyzeWorkspace, but for a CodeAnalyzer. It returns true
        /// on success, on a failure with no advises, or when the user confirms the override prompt.
        /// Otherwise it publishes all advises as one ERROR operation with an empty repository
        /// string and returns false.
        /// </summary>
        private bool CheckAnalysis(CodeAnalyzer analyzer, string overridePromptStr)
        {
            if (!analyzer.Success)
            {
                List<SubOperationData> advises = analyzer.Advises;
                if (advises != null && advises.Count > 0)
                {
                    Nullable<MessageBoxResult> messageBoxResult = null;
                    if (analyzer.CanOverride)
                    {
                        messageBoxResult = MessageDialog.OkCancel(FilesystemUIResources.DeliverChanges, overridePromptStr, MessageBoxResult.Cancel);
                    }

                    if (!messageBoxResult.HasValue || (messageBoxResult.GetValueOrDefault() != MessageBoxResult.OK) || !messageBoxResult.HasValue)
                    {
                        OperationData opData = new GenericOperation(string.Empty, Severity.ERROR, FilesystemUIResources.DeliverMsg);
                        foreach (SubOperationData advise in advises)
                        {
                            opData.AddAdvise(advise);
                        }

                        CoreEventsMediator.DefaultInstance.OnNewOperationAdvise(new OperationData[] { opData });
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
