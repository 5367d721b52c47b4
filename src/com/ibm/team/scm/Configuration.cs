/*
 * Shapes a configuration item for serialization: a list of state selections plus counts and links
 * to a base configuration, an overridden configuration and a change history. The handle class adds
 * no members, while the full class implements the same handle interface so it can stand in for
 * one.
 */
namespace com.ibm.team.scm
{
    using System.Runtime.Serialization;
    
    [DataContract(Namespace="com.ibm.team.scm")]
    public class ConfigurationHandle : com.ibm.team.repository.SimpleItemHandle, IConfigurationHandle 
    {       
    }
    
    [DataContract(Namespace="com.ibm.team.scm")]
    public class Configuration : com.ibm.team.repository.SimpleItem, IConfigurationHandle
    {
        [DataMember(Name="selections", Order=1)]
        public StateSelection[] Selections
        {
            get;
            set;
        }

        /// <summary>
        /// Stored separately from Selections and not computed from its length; nothing in this
        /// class keeps the two in step.
        /// </summary>
        [DataMember(Name="numSelections", Order=2)]
        public long NumSelections
        {
            get;
            set;
        }

        [DataMember(Name="baseConfiguration", Order=3)]
        public IConfigurationHandle BaseConfiguration
        {
            get;
            set;
        }

        [DataMember(Name="numSelectionsInBase", Order=4)]
        public long NumSelectionsInBase
        {
            get;
            set;
        }

        [DataMember(Name="overridesConfiguration", Order=5)]
        public IConfigurationHandle OverridesConfiguration
        {
            get;
            set;
        }

        [DataMember(Name="changeHistory", Order=6)]
        public IChangeHistoryHandle ChangeHistory
        {
            get;
            set;
        }

        [DataMember(Name="historyGraphNode", Order=7)]
        public string HistoryGraphNode
        {
            get;
            set;
        }

    }

}
