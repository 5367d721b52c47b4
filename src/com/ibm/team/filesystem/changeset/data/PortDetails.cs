/*
 * Holds a port's source id, its earlier source id and whether the link runs in reverse, all fixed
 * at construction. It also holds two change set sync records that callers may fill in later.
 */
using com.ibm.team.filesystem.rest.client.sync;

namespace com.ibm.team.filesystem.changeset.data
{
    internal class PortDetails
    {

        public PortDetails(string portSourceId, string originalPortSourceId, bool isLinkedInReverseDirection)
        {
            PortSourceId = portSourceId;
            OriginalPortSourceId = originalPortSourceId;
            IsLinkedInReverseDirection = isLinkedInReverseDirection;
        }

        public string PortSourceId
        {
            get;
            private set;
        }

        public string OriginalPortSourceId
        {
            get;
            private set;
        }

        public bool IsLinkedInReverseDirection
        {
            get;
            private set;
        }

        /// <summary>
        /// Unlike the ids, these two have public setters, so they stay null until a caller assigns
        /// them.
        /// </summary>
        public ChangeSetSyncDTO PortSourceChangeDetail { get; set; }

        public ChangeSetSyncDTO OriginalPortSourceChangeDetail { get; set; }
    }
}
