/*
 * Result of a build definition's last build; INVALID covers unrecognized status text.
 */
namespace com.ibm.team.build.client.wrappers {
    public enum BuildDefinitionStatus { OK, WARNING, ERROR, INVALID }
}
