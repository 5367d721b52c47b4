/*
 * Describes one flow from a workspace: the target workspace handle, integer flags, a description,
 * two arrays of component handles and a remote descriptor. Workspace holds these in its Flows
 * array.
 */
namespace com.ibm.team.scm
{
    using System;
    using System.Runtime.Serialization;
    
    [DataContract(Namespace="com.ibm.team.scm")]
    public class FlowEntry : com.ibm.team.repository.dtos.Value {
        [DataMember(Name="targetWorkspace", Order=1)]
        public IWorkspaceHandle TargetWorkspace
        {
            get;
            set;
        }

        /// <summary>
        /// Passed through as an int; this class neither defines nor checks its values.
        /// </summary>
        [DataMember(Name="flags", Order=2)]
        public int Flags
        {
            get;
            set;
        }

        [DataMember(Name="description", Order=3)]
        public string Description
        {
            get;
            set;
        }

        [DataMember(Name="componentScopes", Order=4)]
        public IComponentHandle[] ComponentScopes
        {
            get;
            set;
        }

        [DataMember(Name="componentSyncInfo", Order=5)]
        public IComponentHandle[] ComponentSyncInfo
        {
            get;
            set;
        }

        /// <summary>
        /// An absent element leaves this null.
        /// </summary>
        [DataMember(Name="remoteDescriptor", Order=6)]
        public RemoteDescriptor RemoteDescriptor
        {
            get;
            set;
        }

    }

}
