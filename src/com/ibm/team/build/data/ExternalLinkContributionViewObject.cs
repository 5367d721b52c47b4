using System.Collections.Generic;
using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.resources;

namespace com.ibm.team.build.data
{
    /// <summary>
    /// The external links of a build result: one URLItem per link contribution, for the links tab.
    /// </summary>
    public class ExternalLinkContributionViewObject : BuildContributionViewObject
    {
        private List<URLItem> _links = new List<URLItem>();

        public List<URLItem> Links
        {
            get
            {
                return _links;
            }
            set
            {
                _links = value;
                OnPropertyChanged("Links");
            }
        }

        /// <summary>
        /// Links stays empty until UpdateData runs.
        /// </summary>
        public ExternalLinkContributionViewObject(List<BuildResultContributionWrapper> wrappers, ClickHandler handler)
            : base(wrappers, handler, BuildResultContributionType.Externallink)
        {
            Name = BuildUIResources.ExternalLinksTab;
            Value = CountText(wrappers.Count);
        }

        /// <summary>
        /// Rebuilds the links from the wrappers: each link is named by its label and points at its
        /// URL property.
        /// </summary>
        public void UpdateData(List<BuildResultContributionWrapper> wrappers)
        {
            List<URLItem> links = new List<URLItem>();
            m_contributorWrappers = wrappers;
            foreach (BuildResultContributionWrapper wrapper in m_contributorWrappers)
            {
                links.Add(new URLItem(wrapper.Label, wrapper.GetUrlPropVal(), null, URLType.GeneralURI));
            }
            Value = CountText(wrappers.Count);
            Links = links;
        }

        private static string CountText(int count)
        {
            return count + (count > 1 ? " " + BuildUIResources.BuildResultEditorLinks : " " + BuildUIResources.BuildResultEditorLink);
        }
    }
}
