/*
 * States a build engine can report; new engine wrappers start as IDLE.
 */
namespace com.ibm.team.build.client.wrappers {
    public enum BuildEngineStatusType { INACTIVE, WARNING, IDLE, BUSY }
}
