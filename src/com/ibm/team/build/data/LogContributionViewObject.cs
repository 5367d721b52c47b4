using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.resources;
using com.ibm.team.build.util;

namespace com.ibm.team.build.data
{
    /// <summary>
    /// Represents an element in the Logs list with title, links to the log files and 
    /// ability to update the view object.
    /// </summary>
    public sealed class LogContributionViewObject : BuildContributionViewObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Null until UpdateData runs, since the constructor does not build download items.
        /// </summary>
        private List<DownloadItem> downloads;
                
        public List<DownloadItem> Downloads
        {
            get { return downloads; }
            set { downloads = value; OnPropertyChanged("Downloads"); }            
        }
      
        /// <summary>
        /// The count text uses the plural only above one: 3 gives "3 " plus the plural, while 0 and
        /// 1 take the singular.
        /// </summary>
        public LogContributionViewObject(List<BuildResultContributionWrapper> brWrapperList, bool isBuildSuccess, ClickHandler handler)
            : base(brWrapperList, handler, BuildResultContributionType.Log, BuildContributionViewObjectStatus.None)
        {
            // Each LogContributor view object has a name, total number of log, and containing urls.
            Name = BuildUIResources.LogsTab;            
            Value = brWrapperList.Count + (brWrapperList.Count > 1 ? " " + BuildUIResources.BuildResultEditorLogs : " " + BuildUIResources.BuildResultEditorLog);
            // Change the icon of log section if this is a failed build
            if (!isBuildSuccess)
                SetBuildFailedIcon();
        }

        public void UpdateData(List<BuildResultContributionWrapper> brWrapperList)
        {

            List<DownloadItem> newDownloads = new List<DownloadItem>();
            // Replaces the base class's wrapper list, so later base behaviour sees the new
            // contributions.
            m_contributorWrappers = brWrapperList;
            foreach (BuildResultContributionWrapper wrapper in m_contributorWrappers)
            {
                string fileName = wrapper.GetFileNamePropVal();
                string contentURI = wrapper.GetContentUri();

                // One download per wrapper, in list order, each addressed by its content URI.
                DownloadItem download = new DownloadItem(wrapper.RepositoryURL, fileName, wrapper.ComponentName, wrapper.Label, wrapper.ContentId, wrapper.ContentLength,
                                                           wrapper.GetContributedTimePropVal(), contentURI, URLType.ContentURI);
                newDownloads.Add(download);
            }
            Value = brWrapperList.Count + (brWrapperList.Count > 1 ? " " + BuildUIResources.BuildResultEditorLogs : " " + BuildUIResources.BuildResultEditorLog);
            // A new list is assigned in one step so listeners get a single Downloads change.
            Downloads = newDownloads;
        }
    }
    
}
