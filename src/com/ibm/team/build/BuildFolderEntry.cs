namespace com.ibm.team.build
{
    using System.Runtime.Serialization;



    // <summary>
    //  An entry in a build folder.
    // </summary>
    [DataContract(Namespace="com.ibm.team.build")]
    public partial class BuildFolderEntry : com.ibm.team.repository.SimpleItem
    {

        /// <summary>
        /// Gets the Folder of this entry. 
        /// </summary>
        /// <value>The folder of this entry</value>
        [DataMember(Order = 1, Name="folder")]
        public BuildFolder Folder {get; set; }


        /// <summary>
        /// Gets the Item of this entry. 
        /// </summary>
        /// <value>The item of this entry</value>
        [DataMember(Order = 2, Name="item")]
        public com.ibm.team.repository.Item Item {get; set; }
    }
}
