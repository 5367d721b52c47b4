using System.Runtime.Serialization;

namespace com.ibm.team.process.ui.web.data {

    /// <summary>
    /// One menu item the host contributes to the context menu of a page.
    /// </summary>
    [DataContract]
    public class WebContributedMenuItem {

        [DataMember(Name = "commandName")]
        public string CommandName { get; set; }

        [DataMember(Name = "menuHeader")]
        public string MenuHeader { get; set; }

        [DataMember(Name = "enabled")]
        public bool Enabled { get; set; }
    }
}
