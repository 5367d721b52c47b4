/*
 * Builds an XML workspace rule file from wizard choices: a repository, a seed stream and the
 * selected components. It reuses the new-workspace wizard flow, but its operation creates no
 * workspace. On the worker thread, RunOperation fetches the seed stream's components from the
 * server and records in the shared wizard data whether any selected component has a restricted
 * read scope. On the main thread, RunCompleted validates that data, asks the user for a target
 * file and writes one rule element per selected component. RunCompleted relies on RunOperation
 * having already set IsComponentsPublic.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.wizards.newrepositoryworkspace;
using Microsoft.Win32;
using System.Xml;
using System.IO;

using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.wizards.createNewRepositoryWorkspaceRule
{
    /// <summary>
    /// Two-page wizard whose finish step writes a file instead of creating a workspace on the
    /// server.
    /// </summary>
    public class CreateRepositoryWorkspaceRuleWizardController : NewRepositoryWorkspaceWizardController
    {
        #region private local members
        /// <summary>
        /// Typed reference to the same object assigned to WizardData, so pages that fill WizardData
        /// and this controller see the same choices.
        /// </summary>
        private readonly CreateRepositoryWorkspaceRuleWizardData ruleWizardData;
        #endregion
        /// <summary>
        /// Starts with the workspace source page shown and duplication off, then passes the public
        /// scope to the base controller's SetComponentsVisibilityAtCreate.
        /// </summary>
        public CreateRepositoryWorkspaceRuleWizardController(DependencyObject parent)
            : base(parent, SCMUILibraryResources.CreateRepositoryWorkspaceRule)
        {
            ruleWizardData = new CreateRepositoryWorkspaceRuleWizardData();
            WizardData = ruleWizardData;
            ruleWizardData.ShowWorkspaceSourcePage = true;
            ruleWizardData.IsDuplicating = false;
            SetComponentsVisibilityAtCreate(VisibilityData.PUBLIC_SCOPE);
        }

        public override Page CreateFirstPage()
        {
            // The rule wizard always starts on its own first page instead of the base wizard's
            // source page.
            return new CreateRepositoryWorkspaceRulePage1(this, true, SCMUILibraryResources.CreateRepositoryWorkspaceRule);
        }

        public override Page CreateNextPage(Page currentPage)
        {
            // Page order is rule page 1, then the components page; any other page returns null,
            // which ends the page sequence.
            if (currentPage is CreateRepositoryWorkspaceRulePage1)
            {
                return new NewRepositoryWorkspace_Page3(this, true, SCMUILibraryResources.CreateRepositoryWorkspaceRule);
            }

            return null;
        }

        // worker thread
        protected override object RunOperation(object arg, IProgressMonitor monitor)
        {
            // Progress is counted in units: 2 at the start, 10 for the server call and 2 in the
            // finally block.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.CreateRepositoryWorkspaceRule, 12);

            try
            {
                monitor.Worked(2);

                // Without a repository or seed stream there is nothing to check, so the operation
                // ends early and RunCompleted's validation reports the problem.
                if (ruleWizardData.MyRepository == null || ruleWizardData.SeedStream == null)
                {
                    return null;
                }

                List<Component> selectedComponents = ruleWizardData.Components;
                // Resets the flag before each scan so a restricted result from an earlier run does
                // not carry over.
                ruleWizardData.IsComponentsPublic = true;
                if (selectedComponents == null || selectedComponents.Count == 0)
                {
                    return null;
                }

                // Asks the server for the components of the seed stream; these DTOs carry the read
                // scopes that the user's Component objects do not.
                List<WorkspaceComponentDTO> newWorkspaceComponentsDTOs = FilesystemClient.DefaultInstance.GetComponentsForWorkspace(ruleWizardData.MyRepository, ruleWizardData.SeedStream.DTO.ItemId,
                                                            new SubProgressMonitor(monitor, 10));

                foreach (WorkspaceComponentDTO workspaceComponent in newWorkspaceComponentsDTOs)
                {
                    // For each server component, finds the matching selected component by item ID;
                    // components that were not selected, or that have no read scope, are never
                    // judged.
                    foreach (Component selectedComponent in selectedComponents)
                    {
                        ReadScopeDTO readScope = workspaceComponent.ReadScope;
                        if (selectedComponent.ItemId == workspaceComponent.ItemId && readScope != null)
                        {
                            // Public and project-area-owned scopes count as visible; any other
                            // scope on a selected component clears the flag, and one such
                            // component is enough.
                            if (readScope.ReadScope == VisibilityData.PUBLIC_SCOPE || readScope.ReadScope == VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE)
                            {
                                break;
                            }
                            ruleWizardData.IsComponentsPublic = false;
                            break;
                        }
                    }
                }

                // The result is unused; RunCompleted works only from the wizard data.
                return null;
            }
            finally
            {
                monitor.Worked(2);
                monitor.Done();
            }
        }

        // main thread
        protected override void RunCompleted(object arg, Object result, bool isCancelled, Exception error)
        {
            // A cancelled run writes nothing and shows no message.
            if (isCancelled)
            {
                return;
            }

            if (error != null)
            {
                ExceptionHandler.Handle(Parent, DialogTitle, SCMUILibraryResources.ERROR_GENERATING_CREATE_WORKSPACE_RULE, error);
                return;
            }

            try
            {
                // ValidateConditions shows its own dialogs; it returns false only when the seed
                // stream or repository is missing.
                if (ValidateConditions())
                {
                    String xmlFileLocation = GetTargetFileLocation();
                    // An empty path means the user closed the save dialog without confirming, so
                    // nothing is written.
                    if (String.IsNullOrEmpty(xmlFileLocation))
                    {
                        return;
                    }
                    GenerateXmlOnData(xmlFileLocation);
                }
            }
            catch (Exception e)
            {
                // Errors while prompting or writing the file are reported under the workspace rule
                // label instead of the wizard's dialog title.
                ExceptionHandler.HandleException(SCMUILibraryResources.SCMUIConstants_create_repo_rule_label, SCMUILibraryResources.ERROR_GENERATING_CREATE_WORKSPACE_RULE, e);
            }
        }

        #region private methods

        /// <summary>
        /// Writes the XML rule file. The root element holds one element per selected component, and
        /// each element repeats the seed stream's name and ID, the repository URI and the
        /// repository ID next to that component's name and ID. For example, two selected components
        /// produce two sibling elements with the same stream and repository attributes.
        /// </summary>
        private void GenerateXmlOnData(String xmlFileLocation)
        {
            List<Component> components = ruleWizardData.Components;
            XmlWriter xmlWriter = XmlWriter.Create(xmlFileLocation);
            xmlWriter.WriteStartDocument();
            // The header comments are written before the root element, so they sit at document
            // level.
            GenerateXmlComments(xmlWriter);
            xmlWriter.WriteStartElement(CreateRepositoryWorkspaceRuleWizardData.XmlRepositoryWorkspaceRule);

            foreach (Component component in components)
            {
                xmlWriter.WriteStartElement(CreateRepositoryWorkspaceRuleWizardData.XmlSmartRuleKey);
                xmlWriter.WriteAttributeString(CreateRepositoryWorkspaceRuleWizardData.XmlComponentName, component.Name);
                xmlWriter.WriteAttributeString(CreateRepositoryWorkspaceRuleWizardData.XmlComponentItemid, component.ItemId);
                xmlWriter.WriteAttributeString(CreateRepositoryWorkspaceRuleWizardData.XmlFlowtargetName, ruleWizardData.SeedStream.DisplayName);
                xmlWriter.WriteAttributeString(CreateRepositoryWorkspaceRuleWizardData.XmlFlowtargetItemid, ruleWizardData.SeedStream.DTO.ItemId);
                // The flow target is always marked as a stream because rules are generated only
                // from a seed stream.
                xmlWriter.WriteAttributeString(CreateRepositoryWorkspaceRuleWizardData.XmlFlowtargetStream, "true");
                xmlWriter.WriteAttributeString(CreateRepositoryWorkspaceRuleWizardData.XmlRepositoryUri, ruleWizardData.MyRepository.ConnectionInfo.RepositoryURI);
                xmlWriter.WriteAttributeString(CreateRepositoryWorkspaceRuleWizardData.XmlRepositoryId, ruleWizardData.MyRepository.RepositoryId);
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndDocument();
            xmlWriter.Close();
        }
        /// <summary>
        /// Shows a save dialog that defaults to an .xml file and asks before overwriting. Returns
        /// the chosen path, or an empty string when the dialog is dismissed.
        /// </summary>
        private String GetTargetFileLocation()
        {
            SaveFileDialog fileDialog = new SaveFileDialog()
            {
                Filter = "XML Files (.xml)|*.xml",
                DefaultExt = ".xml",
                FileName = "RTCRepositoryRule",
                OverwritePrompt = true
            };
            bool? dialogResult = fileDialog.ShowDialog();
            // ShowDialog returns a nullable bool, and both null and false are treated as a cancel.
            if (!(dialogResult == true))
                return String.Empty;
            return fileDialog.FileName;
        }

        /// <summary>
        /// Adds three XML comments naming the source stream, the generation date in the current
        /// culture's long date format and a version line.
        /// </summary>
        private void GenerateXmlComments(XmlWriter xmlWriter)
        {
            xmlWriter.WriteComment(CreateRepositoryWorkspaceRuleWizardData.XmlCommentGeneratedStreamPrefix
            + ruleWizardData.SeedStream.DisplayName
            + CreateRepositoryWorkspaceRuleWizardData.XmlCommentSuffix);
            xmlWriter.WriteComment(CreateRepositoryWorkspaceRuleWizardData.XmlCommentGeneratedOnPrefix
            + DateTime.Now.ToLongDateString()
            + CreateRepositoryWorkspaceRuleWizardData.XmlCommentSuffix);
            xmlWriter.WriteComment(CreateRepositoryWorkspaceRuleWizardData.XmlCommentVersionComment
            + CreateRepositoryWorkspaceRuleWizardData.XmlCommentSuffix);
        }

        /// <summary>
        /// Checks the data needed to write the file, in order: seed stream, then repository. The
        /// first one missing shows an info dialog and stops generation.
        /// </summary>
        private bool ValidateConditions()
        {
            if (ruleWizardData.SeedStream == null)
            {
                MessageDialog.Info(SCMUILibraryResources.ERROR_TITLE_NO_SEED_STREAM, SCMUILibraryResources.ERROR_NO_SEED_STREAM);
                return false;
            }

            if (ruleWizardData.MyRepository == null)
            {
                MessageDialog.Info(SCMUILibraryResources.ERROR_TITLE_NO_REPOSITORY_FOR_WORKSPACE_RULE, SCMUILibraryResources.ERROR_NO_REPOSITORY_FOR_WORKSPACE_RULE);
                return false;
            }

            // Restricted components only produce a warning; generation still goes ahead.
            if (!ruleWizardData.IsComponentsPublic)
            {
                MessageDialog.Warn(SCMUILibraryResources.WARNING_TITLE_COMPONENT_NOT_PUBLIC, SCMUILibraryResources.WARNING_COMPONENT_NOT_PUBLIC);
                return true;
            }

            return true;
        }

        #endregion
    }
}
