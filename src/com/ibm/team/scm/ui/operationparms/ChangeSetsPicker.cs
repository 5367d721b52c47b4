/*
 * Callback signature mapping a DeliverData to an array of OutgoingFileSyncInformation entries.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui.operationparms
    {
    public delegate OutgoingFileSyncInformation[] ChangeSetsPicker(DeliverData deliverData);
    }
