/*
 * Serializes one historic basis entry: the baseline it points at, who delivered it and when, its
 * index within a workspace and component, and two boolean markers. The empty handle class and the
 * full item share a handle interface, so either can be referenced through it.
 */
namespace com.ibm.team.scm
{
    using System;
    using System.Runtime.Serialization;
    
    [DataContract(Namespace="com.ibm.team.scm")]
    public class HistoricBasisHandle : com.ibm.team.repository.SimpleItemHandle, IHistoricBasisHandle 
    {       
    }
    
    [DataContract(Namespace="com.ibm.team.scm")]
    public class HistoricBasis : com.ibm.team.repository.SimpleItem, IHistoricBasisHandle
    {
        [DataMember(Name="basis", Order=1)]
        public IBaselineHandle Basis
        {
            get;
            set;
        }

        [DataMember(Name="deliveredBy", Order=2)]
        public com.ibm.team.repository.IContributorHandle DeliveredBy
        {
            get;
            set;
        }

        /// <summary>
        /// Kept as a string, so the serializer does no date parsing; any conversion falls to the
        /// code that reads it.
        /// </summary>
        [DataMember(Name="deliveryDate", Order=3)]
        public string DeliveryDate
        {
            get;
            set;
        }

        [DataMember(Name="index", Order=4)]
        public long Index
        {
            get;
            set;
        }

        [DataMember(Name="workspace", Order=5)]
        public IWorkspaceHandle Workspace
        {
            get;
            set;
        }

        [DataMember(Name="component", Order=6)]
        public IComponentHandle Component
        {
            get;
            set;
        }

        /// <summary>
        /// Both booleans default to false when their elements are missing.
        /// </summary>
        [DataMember(Name="latestRemoved", Order=7)]
        public bool LatestRemoved
        {
            get;
            set;
        }

        [DataMember(Name="replace", Order=8)]
        public bool Replace
        {
            get;
            set;
        }

    }

}
