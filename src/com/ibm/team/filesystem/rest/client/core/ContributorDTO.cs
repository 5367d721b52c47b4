/*
 * Identifies a contributor on the wire by item id, email address, full name and user id. All four
 * are plain strings that arrive as null when the payload omits them.
 */
using  com.ibm.team.repository.dtos;
using System.Runtime.Serialization;


namespace com.ibm.team.filesystem.rest.client.core
{
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.core")]
public class ContributorDTO : Value 
{
    [DataMember(Name="contributorItemId", Order=1)]
    public string ContributorItemId { get; set; }

    [DataMember(Name="emailAddress", Order=2)]
    public string EmailAddress { get; set; }

    [DataMember(Name="fullName", Order=3)]
    public string FullName { get; set; }

    [DataMember(Name="userId", Order=4)]
    public string UserId { get; set; }
}
}
