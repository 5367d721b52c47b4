/*
 * Holds a link's text offset and length plus two URI strings.
 */
namespace com.ibm.team.workitem.ui.editors.widgets
{
    class ActionLinkClass
    {
        public int Offset;
        public int Length;
        public string LinkUri;
        public string WebUri;
    }
}
