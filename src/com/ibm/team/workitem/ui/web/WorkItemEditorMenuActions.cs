/*
 * Numeric codes for the work item editor's menu commands, running from 1 to 12 with no gaps or
 * repeats; nothing in this file maps them to any behaviour.
 */
namespace com.ibm.team.workitem.ui.web
{
    public class WorkItemEditorMenuActions
    {
        public const int COPY_ID_SUMMARY = 1;

        public const int COPY_URL = 2;

        public const int LOCATE_CHANGE_SET = 3;

        public const int ASSOCIATE_WORK_ITEM = 4;

        public const int REMOVE_WORK_ITEM = 5;

        public const int OPEN_IN_CHANGE_SUMMARY = 6;

        public const int ACCEPT_CHANGE_SET = 7;

        public const int REVERSE_CHANGE_SET = 8;

        public const int EDIT_COMMENT = 9;

        public const int OPEN_CHANGE_REQUEST = 10;

        public const int ASSOCIATE_CHANGE_REQUEST = 11;

        public const int REMOVE_CHANGE_REQUEST = 12;
    }
}
