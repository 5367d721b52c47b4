/*
 * An empty handle type that names a JUnitTestClass through the shared interface and adds no
 * members.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.build {
    [DataContract(Namespace = "com.ibm.team.build")]
    public class JUnitTestClassHandle : SimpleItemHandle, IJUnitTestClassHandle {

    }
}
