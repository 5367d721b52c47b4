namespace com.ibm.team.workitem.ui.utils
{
    /// <summary>
    /// An element picked in an OSLC picker to link to: its address and its label.
    /// </summary>
    public class OSLCLinkReturnParams
    {
        public OSLCLinkReturnParams(string url, string label)
        {
            Url = url;
            Label = label;
        }

        public string Url { get; private set; }

        public string Label { get; private set; }
    }
}
