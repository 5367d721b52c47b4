/*
 * Wraps a single Content reference under content, so a blob can travel inside a Virtual contract.
 * Absent content reads as null.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.build.rest {
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildNonAttachmentContentDTO : Virtual {

        #region "Blob (Content) fields"
        [DataMember(Name="content", Order=1)]
        public com.ibm.team.repository.Content /*Blob*/ Content { get; set; }
        #endregion

    }
}
