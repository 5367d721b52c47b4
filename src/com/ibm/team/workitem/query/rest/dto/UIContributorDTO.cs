/*
 * Adds a web URI string to UIItemDTO for contributor entries; the URI is not checked here.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.workitem.query.rest.dto
{
    [DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")]
    public class UIContributorDTO : UIItemDTO
    {
        [DataMember(Name="webUri", Order=1)]    
        public string WebUri { get; set; }
    }
}
