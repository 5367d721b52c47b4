using System;


namespace com.ibm.team.filesystem.common
{
    /// <summary>
    /// The filters that may be set by the user in the web client
    /// </summary>
    public class FilterStorageData
    {
        public String Sandbox { get; set; }

        public String[] ComponentItemIds { get; set; }

        public int PreDefinedFilter { get; set; }

        public FilterStorageData(String sandbox, String[] components, int filter)
        {
            this.Sandbox = sandbox;
            // Component ids take precedence: when any are given, the filter value is ignored and
            // PreDefinedFilter stays 0.
            if (components != null && components.Length > 0)
            {
                this.ComponentItemIds = components;
            }
            else if (filter != 0)
            {
                this.PreDefinedFilter = filter;
            }
             
        }
    }
}
