/*
 * Exposes localized text from FilesystemUILibraryResources as static fields under pending-changes
 * names. Each field holds what its resource property returned when the class was initialized, so
 * later changes in the resource source are not reflected. The fields are public and writable.
 */
namespace com.ibm.team.filesystem.ui.util
{
   using com.ibm.team.filesystem.ui.resources;

   public class PendingChangesConstants
   {
      public static string PC_ZoomMode_NoIncomingChangeSets = FilesystemUILibraryResources.PC_ZoomMode_NoIncomingChangeSets;
      public static string PC_ZoomMode_NoOutgoingChangeSets = FilesystemUILibraryResources.PC_ZoomMode_NoOutgoingChangeSets;
      public static string PC_ZoomMode_NoSuspendedChangeSets = FilesystemUILibraryResources.PC_ZoomMode_NoSuspendedChangeSets;
      public static string SearchFiles_TextBox_InitialInput = FilesystemUILibraryResources.SearchFiles_TextBox_InitialInput;
      /// <summary>
      /// The field name differs from its resource name, DeletedShareablesMessage.
      /// </summary>
      public static string PC_DeletedContentShareablesMessage = FilesystemUILibraryResources.DeletedShareablesMessage;
      public static string Unresolved = FilesystemUILibraryResources.Unresolved;
      public static string Incoming = FilesystemUILibraryResources.Incoming;
      public static string Outgoing = FilesystemUILibraryResources.Outgoing;
      public static string Conflict = FilesystemUILibraryResources.Conflict;
      public static string Locked = FilesystemUILibraryResources.Locked;
      public static string Changed = FilesystemUILibraryResources.Changed;
      public static string Ignored = FilesystemUILibraryResources.Ignored;
      public static string Shared = FilesystemUILibraryResources.Shared;
      
      /// <summary>
      /// Reads the view title resource, PendingChangesViewTitle, despite the shorter field name.
      /// </summary>
      public static string PendingChanges = FilesystemUILibraryResources.PendingChangesViewTitle;
      public static string Status = FilesystemUILibraryResources.Status;
      public static string PendingChangesStatus = FilesystemUILibraryResources.PendingChangesStatus;
      public static string ShowPendingChanges = FilesystemUILibraryResources.ShowPendingChanges;
   }
}
