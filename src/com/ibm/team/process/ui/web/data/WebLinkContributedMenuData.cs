using System.Runtime.Serialization;

namespace com.ibm.team.process.ui.web.data {

    /// <summary>
    /// The context menu the host sends back for a menu request of the browser process.
    /// </summary>
    [DataContract]
    public class WebLinkContributedMenuData {

        [DataMember(Name = "menuItems")]
        public WebContributedMenuItem[] MenuItems { get; set; }
    }
}
