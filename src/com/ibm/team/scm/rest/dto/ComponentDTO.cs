/*
 * Bundles a full Component with its owner as an Auditable, plus a project area and a visibility
 * string; ComponentListDTO holds arrays of these.
 */
namespace com.ibm.team.scm.rest.dto
{
    using System.Runtime.Serialization;
    
    [DataContract(Namespace="com.ibm.team.scm.rest.dto")]
    public class ComponentDTO : com.ibm.team.repository.dtos.Value {
        [DataMember(Name="component", Order=1)]
        public Component Component
        {
            get;
            set;
        }

        [DataMember(Name="owner", Order=2)]
        public com.ibm.team.repository.Auditable Owner
        {
            get;
            set;
        }

        [DataMember(Name="optionalProjectArea", Order=3)]
        public com.ibm.team.process.ProjectArea OptionalProjectArea
        {
            get;
            set;
        }

        /// <summary>
        /// Not marked required, so an absent element leaves this null, as it does the project area.
        /// </summary>
        [DataMember(Name="optionalVisibility", Order=4)]
        public string OptionalVisibility
        {
            get;
            set;
        }

    }

}
