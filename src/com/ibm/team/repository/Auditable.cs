namespace com.ibm.team.repository
{
    using System;
    using System.Runtime.Serialization;



    // <summary>
    //  An auditable represents an item with a state
    // </summary>
    [DataContract(Namespace="com.ibm.team.repository")]
    public partial class Auditable : ManagedItem, com.ibm.team.repository.IAuditableHandle
    {

        /// <summary>
        /// The merge predecessor of this item. 
        /// </summary>
        /// <value>The merge predecessor of the item</value>
        [DataMember(Order = 1, Name="mergePredecessor")]
        public System.String MergePredecessor {get; set; }


        /// <summary>
        /// The working copy predecessor of this item. 
        /// </summary>
        /// <value>The working copy predecessor of the item</value>
        [DataMember(Order = 2, Name="workingCopyPredecessor")]
        public System.String WorkingCopyPredecessor {get; set; }


        /// <summary>
        /// The working copy merge predecessor of this item. 
        /// </summary>
        /// <value>The working copy merge predecessor of the item</value>
        [DataMember(Order = 3, Name="workingCopyMergePredecessor")]
        public System.String WorkingCopyMergePredecessor {get; set; }


        /// <summary>
        /// The predecessor of this item. 
        /// </summary>
        /// <value>The predecessor of the item</value>
        [DataMember(Order = 4, Name="predecessor")]
        public System.String Predecessor {get; set; }
    }
}
