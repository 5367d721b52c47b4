/*
 * Carries the details of a click on a web link: the repository URL, link target, action hint,
 * navigation and menu flags, selected links, command name and link type. The DataMember names give
 * the camelCase keys used when a data contract serializer reads or writes it.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.process.ui.data
{
    [DataContract]
    public class WebLinkClickData
    {
        [DataMember(Name = "repoUrl")]
        public string RepoUrl
        {
            get;
            set;
        }

        [DataMember(Name = "hrefLink")]
        public string HrefLink
        {
            get;
            set;
        }

        [DataMember(Name = "actionHint")]
        public string ActionHint
        {
            get;
            set;
        }

        /// <summary>
        /// Left false if the key is absent when deserialized.
        /// </summary>
        [DataMember(Name = "inPlaceNavigation")]
        public bool InPlaceNavigation
        {
            get;
            set;
        }

        [DataMember(Name = "isMenuClick")]
        public bool IsMenuClick
        {
            get;
            set;
        }

        /// <summary>
        /// Left null if the key is absent when deserialized, so readers must handle null and not
        /// only an empty array.
        /// </summary>
        [DataMember(Name = "selectedLinks")]
        public string[] SelectedLinks
        {
            get;
            set;
        }

        [DataMember(Name = "commandName")]
        public string CommandName
        {
            get;
            set;
        }

        [DataMember(Name = "linkType")]
        public string LinkType
        {
            get;
            set;
        }
    }
}
