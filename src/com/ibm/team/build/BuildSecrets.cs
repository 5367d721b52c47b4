namespace com.ibm.team.build
{
    using System.Runtime.Serialization;


    /// <summary>
    /// A handle to the an item to store secrets related to the owner of this item
    /// </summary>
    /// <seealso cref="IBuildSecrets" /> 
    [DataContract(Namespace="com.ibm.team.build")]
    public partial class BuildSecretsHandle : com.ibm.team.repository.SimpleItemHandle, IBuildSecretsHandle
    {
    }



    /// <summary>
    /// A class to store secrets related to a particular item. The internal structure of this item should be considered opaque.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.build")]
    public partial class BuildSecrets : com.ibm.team.repository.SimpleItem, IBuildSecretsHandle
    {
        /// <summary>
        /// An opaque structure placed here that contains the secrets for the owner.
        /// </summary>
        //<value>The owner of this build secret item</value>
        [DataMember(Order = 1, Name="owner")]
        public com.ibm.team.repository.Item Owner {get; set; }


        //<value>Build properties that represent the secrets and password values of the scheduled build.</value>
        [DataMember(Order = 2, Name="properties")]
        public BuildProperty[] Properties {get; set; }
    }
}
