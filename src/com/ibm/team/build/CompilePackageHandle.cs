namespace com.ibm.team.build
{
    using System;
    using System.Runtime.Serialization;



    //<summary> A handle onto a compile package, stored outside the parent contribution. </summary>
    // <seealso cref="ICompilePackage" /> 
    [DataContract(Namespace="com.ibm.team.build")]
    public partial class CompilePackageHandle : com.ibm.team.repository.SimpleItemHandle, ICompilePackageHandle
    {
    }
}
