/*
 * Pairs a ChangeSyncDTO, fixed at construction, with a MovedFrom string that can be set later.
 */
using com.ibm.team.filesystem.rest.client.sync;

namespace com.ibm.team.filesystem.changeset.data
{
    public class MovedFileInfo
    {
        public ChangeSyncDTO DTO { get; private set;}
        public string MovedFrom { get; set; }

        public MovedFileInfo(ChangeSyncDTO dto)
        {
            DTO = dto;
        }

    }
}
