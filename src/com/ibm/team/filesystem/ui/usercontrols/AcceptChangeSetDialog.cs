/*
 * A deliver dialog turned into an accept dialog: it reports the "incoming" flow direction, uses
 * accept titles, and fills its change-set page from the given AcceptData. PickedIncomingChangeSets
 * turns the user's picked tree items into IncomingFileSyncInformation objects by walking from each
 * change-set wrapper up to its component and workspace DTOs.
 */
namespace com.ibm.team.filesystem.ui.usercontrols
{
   using com.ibm.team.filesystem.client;
   using com.ibm.team.filesystem.rest.client.sync;
   using com.ibm.team.filesystem.ui.data;
   using com.ibm.team.filesystem.ui.resources;
   using com.ibm.team.scm.common.wrappers;
   using com.ibm.team.scm.ui.util;

   public class AcceptChangeSetDialog : DeliverChangeSetDialog
   {
      private AcceptData acceptData;

      /// <summary>
      /// Passed to ChangeSets_Page.Initialize to select which flow the page lists.
      /// </summary>
      protected override string flowDirection
      {
         get { return "incoming"; }
      }

      internal AcceptChangeSetDialog(AcceptData acceptData) : base()
      {
         // acceptData must be assigned before InitializeChangeSetsPage runs, because that override
         // reads acceptData.resourceProperties.
         this.acceptData = acceptData;
         this.InitializeChangeSetsPage();
      }

      /// <summary>
      /// Builds one entry per picked item, in the page's picked order. Each item is expected to
      /// hold a ChangeSetWrapper as its wrapper and a ChangeSetSyncDTO as its handle. The workspace
      /// and component DTOs are reached through the wrapper's ComponentWrapper.
      /// </summary>
      public IncomingFileSyncInformation[] PickedIncomingChangeSets
      {
         get
         {
            var rightSelectedItems = ChangeSets_Page.GetPickedItems();
            IncomingFileSyncInformation[] anIncomingPickedSyncInformation = new IncomingFileSyncInformation[rightSelectedItems.Count];
            for (int i = 0; i < rightSelectedItems.Count; i++)
            {
               ChangeSetWrapper chsWrapper = rightSelectedItems[i].Wrapper as ChangeSetWrapper;
               ChangeSetSyncDTO acceptCS = rightSelectedItems[i].Handle as ChangeSetSyncDTO;
               ComponentWrapper compWrapper = chsWrapper.ComponentWrapper;
               ComponentSyncDTO component = compWrapper.DescribingDTO as ComponentSyncDTO;
               WorkspaceSyncDTO wsAccept = compWrapper.WorkspaceWrapper.DescribingDTO as WorkspaceSyncDTO;
               anIncomingPickedSyncInformation[i] = SyncCache_Common.CreateIncomingFileSyncInformation(wsAccept, component, acceptCS);
            }
            return anIncomingPickedSyncInformation;
         }
      }

      protected override void SetNameAndSummary()
      {
         this.Title = FilesystemUILibraryResources.AcceptDialogTitle;
         this.TopStackPanel.PanelName = FilesystemUILibraryResources.AcceptChangeSets;
         this.TopStackPanel.PanelSummary = FilesystemUILibraryResources.AcceptPanelSummary;
      }

      protected override void InitializeChangeSetsPage()
      {
         this.ChangeSets_Page.Initialize(flowDirection, this.acceptData.resourceProperties);
      }

      /// <summary>
      /// The format gets four arguments: target incoming workspace, component, local workspace and
      /// the component name again, so the text can name the component on both sides.
      /// </summary>
      protected override string GetDetailsText(ComponentSyncDTO component)
      {
         return string.Format(FilesystemUILibraryResources.Change_set_details,
                              component.TargetIncomingWorkspaceName, component.ComponentName, 
                              component.LocalWorkspaceName, component.ComponentName);
      }
   }
}
