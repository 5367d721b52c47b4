namespace com.ibm.team.build
{
    using System;
    using System.Runtime.Serialization;



    // <summary>
    //  A folder of builds
    // </summary>
    [DataContract(Namespace="com.ibm.team.build")]
    public partial class BuildFolder : com.ibm.team.repository.SimpleItem
    {

        /// <summary>
        /// Gets the name of this folder 
        /// </summary>
        /// <value>The name of this folder</value>
        [DataMember(Order = 1, Name="name")]
        public System.String Name {get; set; }


        /// <summary>
        /// Gets the parent of this folder 
        /// </summary>
        /// <value>The parent of this folder</value>ElementType
        [DataMember(Order = 2, Name="parent")]
        public BuildFolder Parent {get; set; }


        /// <summary>
        /// Gets the process area
        /// </summary>
        /// <value>The process area</value>
        [DataMember(Order = 3, Name="processArea")]
        public com.ibm.team.process.ProcessArea ProcessArea {get; set; }
    }
}
