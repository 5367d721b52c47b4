/*
 * Shared base of the artifact classes, holding only the cfa string, which is fixed at
 * construction.
 */
namespace com.ibm.team.filesystem.client.operations {
    using com.ibm.team.filesystem.common;

    public class PendingChangesArtifact {
        public readonly string cfa;

        public PendingChangesArtifact(string cfa) {
            this.cfa = cfa;
        }
    }
}
