/*
 * Data holders with public fields and no logic. ReadAccessHandlerArguments groups the repository,
 * component, selected versionables, folder flag, change-access scope and parent seed values.
 * VersionableInfo describes one selected item by id, type and type namespace.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.filemenu;

namespace com.ibm.team.scm.ui.handlers
{
    public class ReadAccessHandlerArguments
    {
        public string repositoryURL;
        public string componentID;

        public List<VersionableInfo> versionables;

        public bool IsFolderSelected;

        public bool changeAccess_IncludeChildrenTrue;
        public string changeAccess_ScopeVisibility;
        public string changeAccess_ScopeItemID;

        public string parentSeed_ItemID;
        public string parentSeed_Type;
        public string parentSeed_repoUrl;
    }

    public class VersionableInfo
    {
        public String ItemID;
        public string Type;
        public string TypeNamespace;
    } ;
}
