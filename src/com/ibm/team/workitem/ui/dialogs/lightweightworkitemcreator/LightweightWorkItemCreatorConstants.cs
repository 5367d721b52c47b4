/*
 * Status codes for the lightweight work item creator: OK, WARNING and ERROR.
 */
namespace com.ibm.team.workitem.ui.dialogs.lightweightworkitemcreator
{
    public class LightweightWorkItemCreatorConstants
    {
        public static int OK = 0;
        public static int WARNING = 2;
        public static int ERROR = 4;
    }
}
