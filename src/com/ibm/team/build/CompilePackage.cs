/*
 * Carries one compiled package's counts, name and type strings, nested packages, source entries
 * and owning build result as a data contract. The serializer writes its members under the given
 * camelCase names in Order 1 to 8, after any members contributed by SimpleItem.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.build {
    [DataContract(Namespace = "com.ibm.team.build")]
    public class CompilePackage : SimpleItem, com.ibm.team.build.ICompilePackageHandle {

        #region "int fields"
        [DataMember(Name="errorCount", Order=1)]
        public int /*int*/ ErrorCount { get; set; }

        [DataMember(Name="warningCount", Order=2)]
        public int /*int*/ WarningCount { get; set; }

        [DataMember(Name="classCount", Order=3)]
        public int /*int*/ ClassCount { get; set; }
        #endregion

        #region "String fields"
        [DataMember(Name="packageName", Order=4)]
        public String /*String*/ PackageName { get; set; }

        [DataMember(Name="packageType", Order=5)]
        public String /*String*/ PackageType { get; set; }
        #endregion

        /// <summary>
        /// Children are typed as the handle interface, so an element may be any type implementing
        /// it, including another CompilePackage. When the member is missing on read, the array
        /// stays null rather than empty.
        /// </summary>
        [DataMember(Name="subCompilePackages", Order=6)]
        public com.ibm.team.build.ICompilePackageHandle[]/*ICompilePackageHandle[]*/ SubCompilePackages { get; set; }

        /// <summary>
        /// Unlike SubCompilePackages, sources are embedded as full CompileSource values.
        /// </summary>
        [DataMember(Name="compileSources", Order=7)]
        public com.ibm.team.build.CompileSource[]/*CompileSource[]*/ CompileSources { get; set; }

        #region "Handle fields"
        [DataMember(Name="buildResult", Order=8)]
        public com.ibm.team.build.IBuildResultHandle/*IBuildResultHandle*/ BuildResult { get; set; }
        #endregion

    }

}
