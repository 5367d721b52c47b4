/*
 * Carries an optional context kind and item id, which ContentAcceptAsPatchOperation copies into
 * the context of each accept-as-patch request.
 */
namespace com.ibm.team.filesystem.ui.core
{
   public class AcceptAsPatchContext
   {
      public AcceptAsPatchContextEnum? ContextType { get; set; }
      public string ContextItemId { get; set; }

      public AcceptAsPatchContext(AcceptAsPatchContextEnum contextType, string contextItemId)
      {
         ContextType = contextType;
         ContextItemId = contextItemId;
      }
   }
}
