/*
 * Holds the data for generating load rule files from a sandbox: a destination folder, and one
 * LoadRuleFile for each workspace that SyncCache reports as loaded. Initialize must run before
 * LoadRuleFiles is used, since it creates the list and sets the default folder.
 * UpdateLoadRuleContent then fills each file's Content from rule DTOs in order.
 */
namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace
{
    using System.Collections.Generic;
    using com.ibm.team.filesystem.common;
    using com.ibm.team.filesystem.rest.client.load;
    using System.IO;
    using com.ibm.team.foundation.core.io;
    using System;
    using com.ibm.team.filesystem.client;
    using com.ibm.team.scm.common.wrappers;
    using com.ibm.team.scm.ui.resources;

    public class LoadRuleGenerationData
    {
        private const string DEFAULT_LOADRULE_EXTENSION = ".loadrule";
        /// <summary>
        /// The sandbox whose DisplayName serves as SandboxPath and as the base of the generated
        /// file names.
        /// </summary>
        private readonly SandboxWorkingCopy sandbox;

        public List<LoadRuleFile> LoadRuleFiles
        {
            get;
            private set;
        }

        public string DestinationFolder
        {
            get;
            set;
        }

        public string SandboxPath
        {
            get
            {
                return this.sandbox.DisplayName;
            }
        }

        public LoadRuleGenerationData(SandboxWorkingCopy sandboxWorkingCopy)
        {
            this.sandbox = sandboxWorkingCopy;
        }

        public void Initialize()
        {
            // The default destination is the user's local application data folder; callers can
            // overwrite it through the setter.
            this.DestinationFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            String sbName = ResilientPath.GetFileName(SandboxPath);
            List<WorkspaceWrapper> loadedWorkspaces = SyncCache.Instance.GetLoadedWorkspaces();
            this.LoadRuleFiles = new List<LoadRuleFile>(loadedWorkspaces.Count);
            // Numbering starts at 1, so with sbName "proj" and two loaded workspaces the files are
            // "proj1.loadrule" and "proj2.loadrule", each tied to its workspace name.
            int i = 1;
            foreach (WorkspaceWrapper wWrapper in loadedWorkspaces)
            {
                LoadRuleFiles.Add(new LoadRuleFile(sbName + (i++) + DEFAULT_LOADRULE_EXTENSION, wWrapper.Name));
            }
        }

        /// <summary>
        /// Matches DTOs to files by position, so the n-th DTO's Rule goes to the n-th file. The
        /// loop stops once every file has content, so extra DTOs are ignored; if there are fewer
        /// DTOs, the remaining files keep their earlier Content.
        /// </summary>
        public void UpdateLoadRuleContent(SandboxLoadRuleDTO[] loadRuleDtos)
        {
            int i = 0;
            foreach (SandboxLoadRuleDTO loadRuleDto in loadRuleDtos)
            {
                LoadRuleFiles[i++].Content = loadRuleDto.Rule;
                if (i == LoadRuleFiles.Count)
                    break;
            }
        }
    }

    public class LoadRuleFile
    {
        /// <summary>
        /// Used only to build DisplayName.
        /// </summary>
        private readonly String workspaceName;

        public String DisplayName
        {
            get
            {
                // Joins the file name, two spaces and a resource string formatted with the
                // workspace name.
                return Filename + "  " + string.Format(SCMUILibraryResources.Load_Rule_File_Workspace_Detail, workspaceName);
            }
        }

        public String Filename
        {
            get;
            set;
        }

        public String Directory
        {
            get;
            set;
        }

        public String Content
        {
            get;
            set;
        }

        public LoadRuleFile(String fileName, String workspaceName)
        {
            Filename = fileName;
            this.workspaceName = workspaceName;
        }
    }
}
