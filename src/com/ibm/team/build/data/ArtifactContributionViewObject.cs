/*
 * Turns a list of artifact build-result contributions into download rows for binding, and keeps a
 * count summary in Value. The constructor fills Name and Value but leaves Downloads empty.
 * UpdateData then builds the rows from the wrappers, replaces the inherited wrapper list, and
 * publishes the finished list in one Downloads assignment, so listeners see one change rather than
 * one per item.
 */
using System.Collections.Generic;
using System.ComponentModel;
using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.resources;

namespace com.ibm.team.build.data
{
    /// <summary>
    /// Artifact contribution viewObject will include downloads data for rendering in  {@link BuildResultOverviewPage}.
    /// </summary>
    public class ArtifactContributionViewObject : BuildContributionViewObject, INotifyPropertyChanged
    {

        private List<DownloadItem> _downloads;
        /// <summary>
        /// Setting this raises PropertyChanged for "Downloads" through the base class; adding to or
        /// removing from the list itself is not reported.
        /// </summary>
        public List<DownloadItem> Downloads
        {
            get
            {
                return _downloads;
            }
            set
            {
                _downloads = value;
                OnPropertyChanged("Downloads");
            }
        }
       
        public ArtifactContributionViewObject(List<BuildResultContributionWrapper> wrappers, ClickHandler handler)
            : base(wrappers, handler, BuildResultContributionType.Artifact)
        {
            Name = BuildUIResources.ArtifactsTab;
            // Count plus a singular or plural label: 3 wrappers give "3 " and the plural resource,
            // while 1, and also 0, take the singular one, since only counts above 1 pick the
            // plural.
            Value = wrappers.Count + (wrappers.Count > 1 ? " " + BuildUIResources.BuildResultEditorDownloads : " " + BuildUIResources.BuildResultEditorDownload);
            _downloads = new List<DownloadItem>();
        }
        /// <summary>
        /// Updates the downloads data when the wrappers data change.
        /// </summary>
        /// <param name="wrappers">List of BuildResultContributionWrappers</param>
        public void UpdateData(List<BuildResultContributionWrapper> wrappers)
        {
            List<DownloadItem> downloadItemList = new List<DownloadItem>();
            m_contributorWrappers = wrappers;
            foreach (BuildResultContributionWrapper wrapper in m_contributorWrappers)
            {
                //default to file name and url property value
                string fileName = wrapper.GetFileNamePropVal();
                string linkTarget = wrapper.GetUrlPropVal();
                URLType linkType = URLType.GeneralURI;

                // A non-empty URL property wins: the text after its last slash replaces the file
                // name, so ".../dir/app.zip" yields "app.zip", but ".../dir/" ends in the slash
                // and keeps the file name property. With no URL, the content URI becomes the link,
                // marked ContentURI.
                if (linkTarget.Length > 0)
                {
                    //Attempt to get the file name from the straight URL
                    int ind = linkTarget.LastIndexOf("/"); //we know the URL isn't null or zero length
                    if (ind >= 0 && ind < linkTarget.Length - 1)
                    {
                        fileName = linkTarget.Substring(ind + 1);
                    }
                    linkType = URLType.GeneralURI;
                }
                else
                {
                    linkTarget = wrapper.GetContentUri();
                    linkType = URLType.ContentURI;
                }

                long length = wrapper.ContentLength;
                // A ContentLength of 0 is treated as unknown, and the size property is used
                // instead.
                if (length == 0)
                {
                    length = wrapper.GetSizePropVal();
                }

                DownloadItem downloadItem = new DownloadItem(wrapper.RepositoryURL, fileName, wrapper.ComponentName,
                    wrapper.Label, wrapper.ContentId, length,
                    wrapper.GetContributedTimePropVal(), linkTarget, linkType);
                downloadItemList.Add(downloadItem);
            }

            Value = wrappers.Count + (wrappers.Count > 1 ? " " + BuildUIResources.BuildResultEditorDownloads : " " + BuildUIResources.BuildResultEditorDownload);
            Downloads = downloadItemList;
        }
    }
}
