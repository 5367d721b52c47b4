/*
 * Holds the inputs for associating a change request: a creation flag, a parent Dispatcher, the
 * request DTO and a consumer repository URI.
 */
using System;
using System.Windows.Threading;
using com.ibm.team.filesystem.rest.client.changeset;

namespace com.ibm.team.filesystem.ui.handlers
{
    internal class AssociateChangeRequestInfo
    {
        public bool IsCreateRequestTrue { get; set; }
        public Dispatcher ParentDispatcher { get; set; }
        public AssociateChangeRequestInfoDTO Dto { get; set; }
        public String ConsumerRepoUri { get; set; }
    }
}
