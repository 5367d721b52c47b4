namespace com.ibm.team.build
{
    using System;
    using System.Runtime.Serialization;



    //<summary> An output from building a compile package.  Note the final part of the path is removed.  You will need to add the 'local' part of the file path when you build your output, obviously. </summary>
    [DataContract(Namespace="com.ibm.team.build")]
    public partial class CompileOutputFile : com.ibm.team.repository.dtos.Value
    {

        //<summary> The path for the content.  Must be unique for the contribution. </summary>
        // <value>The path for the content.  Must be unique for the contribution.</value>
        [DataMember(Order = 1, Name="outputFilePath")]
        public System.String OutputFilePath {get; set; }
    }
}
