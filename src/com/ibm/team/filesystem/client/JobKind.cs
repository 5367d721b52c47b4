/*
 * Kinds of update that ScheduleUpdate takes, numbered from zero in order.
 */
namespace com.ibm.team.filesystem.client
{
    public enum JobKind
    {
        SyncViewDTO = 0,
        IgnoredResourcesDTO,
        LockedResourcesDTO,
        ChangeSetSyncDTO
    }
}
