/*
 * Returns one level below a compile package: the build result and package handles, plus that
 * package's sub-packages and sources.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.build.rest {
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class CompilePackageChildrenDTO : Virtual {
        #region "Handle fields"
        [DataMember(Name="buildResult", Order=1)]
        public IBuildResultHandle BuildResult { get; set; }

        [DataMember(Name="package", Order=2)]
        public ICompilePackageHandle Package { get; set; }
        #endregion

        /// <summary>
        /// Here sub-packages are full CompilePackage objects, whereas CompilePackage itself holds
        /// them only as handles.
        /// </summary>
        [DataMember(Name="subPackages", Order=3)]
        public CompilePackage[]/*CompilePackage[]*/ SubPackages { get; set; }

        [DataMember(Name="sources", Order=4)]
        public com.ibm.team.build.CompileSource[]/*CompileSource[]*/ Sources { get; set; }

    }

}
