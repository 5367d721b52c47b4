/*
 * Serializes a workspace item: owner, flows, names, stream flag, description, current flows,
 * per-component flows, a time value, context, properties and permission mode. The handle class is
 * empty, and the full item implements the same handle interface, so code holding IWorkspaceHandle
 * accepts either. Members are written in Order from one to twelve, after any inherited members.
 */
namespace com.ibm.team.scm
{
    using System.Runtime.Serialization;
    
    [DataContract(Namespace="com.ibm.team.scm")]
    public class WorkspaceHandle : com.ibm.team.repository.SimpleItemHandle, IWorkspaceHandle 
    {       
    }
    
    [DataContract(Namespace="com.ibm.team.scm")]
    public class Workspace : com.ibm.team.repository.SimpleItem, IWorkspaceHandle
    {
        [DataMember(Name="owner", Order=1)]
        public com.ibm.team.repository.IAuditableHandle Owner
        {
            get;
            set;
        }

        /// <summary>
        /// Each FlowEntry names its own target workspace; this array keeps them in the order
        /// received.
        /// </summary>
        [DataMember(Name="flows", Order=2)]
        public FlowEntry[] Flows
        {
            get;
            set;
        }

        [DataMember(Name="name", Order=3)]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Defaults to false when the element is absent.
        /// </summary>
        [DataMember(Name="stream", Order=4)]
        public bool Stream
        {
            get;
            set;
        }

        [DataMember(Name="description", Order=5)]
        public string Description
        {
            get;
            set;
        }

        [DataMember(Name="currentFlows", Order=6)]
        public CurrentFlows CurrentFlows
        {
            get;
            set;
        }

        [DataMember(Name="currentComponentFlows", Order=7)]
        public ComponentFlow[] CurrentComponentFlows
        {
            get;
            set;
        }

        [DataMember(Name="time", Order=8)]
        public long Time
        {
            get;
            set;
        }

        [DataMember(Name="customContext", Order=9)]
        public string CustomContext
        {
            get;
            set;
        }

        /// <summary>
        /// Stored next to Name as a separate member; nothing here derives it from Name or keeps the
        /// two in step.
        /// </summary>
        [DataMember(Name="normalizedName", Order=10)]
        public string NormalizedName
        {
            get;
            set;
        }

        [DataMember(Name="properties", Order=11)]
        public Property[] Properties
        {
            get;
            set;
        }

        [DataMember(Name="readPermissionMode", Order=12)]
        public int ReadPermissionMode
        {
            get;
            set;
        }

    }

}
