using System;
using com.ibm.team.filesystem.client.rest.parameters;

namespace com.ibm.team.filesystem.changeset.data
{
    /// <summary>
    /// Settable bag describing which change sets to show and how to open them. Nothing here is
    /// validated or defaulted.
    /// </summary>
    public class ChangeSetConfigInput
    {
        /// <summary>
        /// Flag to indicate No flags.
        /// </summary>
        public static int NONE = 0;
        /// <summary>
        /// Flag to indicate incoming changesets.
        /// </summary>
        public bool IsInComing { get; set; }
        /// <summary>
        /// Flag to indicate mode.
        /// </summary>
        public OpenMode Mode { get; set; }
        /// <summary>
        /// Values start at 1, so a Mode left at its default (0) matches no named member.
        /// </summary>
        public enum OpenMode
        {
            /// <summary>
            /// Open mode
            /// </summary>
            Open = 1,
            /// <summary>
            /// Compare mode
            /// </summary>
            Compare = 2,
            /// <summary>
            /// Linked group mode
            /// </summary>
            LinkedGroup = 3,
            /// <summary>
            /// Other names of the compare mode
            /// </summary>
            COMPARE = Compare,
            OPENMODE_COMPARE = Compare,
            SHOW_CHANGESET_WITH_CONTEXT = Compare,
            CHECK_OUTGOING_TO_FLOW = Compare
        }
        /// <summary>
        /// array of changesetid 
        /// </summary>
        public String[] ChangeSetIDs { get; set; }
    
        public String RepositoryURL { get; set; }
        /// <summary>
        /// Context id.
        /// </summary>
        public String ContextID { get; set; }
        /// <summary>
        /// Context id Type, UUID or stream id
        /// </summary>
        public String ContextIDType { get; set; }
        /// <summary>
        /// Component id.
        /// </summary>
        public String ComponentID { get; set; }
        /// <summary>
        /// Componet id for filtering compoents list
        /// </summary>
        public String[] ComponentIDs { get; set; }
        /// <summary>
        /// Workspace stream context id
        /// </summary>
        public String WorkspaceStreamContextID { get; set; }

        /// <summary>
        /// The A and B members pair up, one set for each side of a two-sided input: a group name, a
        /// context and a container item id.
        /// </summary>
        public String OnlyInGroupNameA { get; set; }
        public String OnlyInGroupNameB { get; set; }
        public ParmsContext ContextA { get; set; }
        public ParmsContext ContextB { get; set; }
        /// <summary>
        /// root conatiner item id (Typically over all repository workspace or compoent root level item id)
        /// of the context A. Used to set scope for filtering components for comparing scenarios.
        /// </summary>
        public String ComponentContainerItemIdA { get; set; }

        /// <summary>
        /// same as above
        /// </summary>
        public String ComponentContainerItemIdB { get; set; }
    }
}
