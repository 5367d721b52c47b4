/*
 * Keeps the data a build overview view displays: a BuildResultViewObject, an observable list of
 * contribution view objects, and the localized state and status text with icon URIs derived from
 * that result. Every property setter raises PropertyChanged, so a bound view refreshes on each
 * assignment. UpdateData swaps in a new result and list, then maps the result's raw state and
 * status codes to display text and images. The state icon also depends on the result's
 * PersonalBuild flag. Contributions added one at a time are kept sorted by name by emptying and
 * refilling the same collection instance, so bindings to it stay attached.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.client.wrappers.tests;
using com.ibm.team.build.resources;
using com.ibm.team.build.util;

namespace com.ibm.team.build.data
{
    public class BuildOverviewViewObject : INotifyPropertyChanged
    {
        /// <summary>
        /// Despite the Internal suffix, these two hold the localized display text chosen by
        /// SetStateStringAndImage and SetStatusStringAndImage, not the raw codes; the raw codes
        /// stay on ResultViewObject.
        /// </summary>
        private string buildStatusInternal;
        private string buildStateInternal;
        /// <summary>
        /// Absolute URI strings. The state image always gets a URI, while the status image is set
        /// to an empty string when the status code is unrecognized.
        /// </summary>
        private string buildStateImage;
        private string buildStatusImage;

        private string workItemsReportedAgainstBuild;
        private BuildResultViewObject resultviewobject;
        private ObservableCollection<BuildContributionViewObject> contributionViewObjects;

        public string BuildStatus
        {
            get
            {
                return buildStatusInternal;
            }
            set
            {
                this.buildStatusInternal = value;
                OnPropertyChanged("BuildStatus");
            }
        }

        public string BuildState
        {
            get
            {
                return buildStateInternal;
            }
            set
            {
                this.buildStateInternal = value;
                OnPropertyChanged("BuildState");
            }
        }

        public string BuildStateImage
        {
            get
            {
                return this.buildStateImage;
            }
            set
            {
                this.buildStateImage = value;
                OnPropertyChanged("BuildStateImage");
            }
        }

        public string BuildStatusImage
        {
            get
            {
                return this.buildStatusImage;
            }
            set
            {
                this.buildStatusImage = value;
                OnPropertyChanged("BuildStatusImage");
            }
        }

        public string WorkItemsReportedAgainstBuild
        {
            get
            {
                return this.workItemsReportedAgainstBuild;
            }
            set
            {
                this.workItemsReportedAgainstBuild = value;
                OnPropertyChanged("WorkItemsReportedAgainstBuild");
            }
        }

        public BuildResultViewObject ResultViewObject
        {
            get
            {
                return this.resultviewobject;
            }
            set
            {
                this.resultviewobject = value;
                OnPropertyChanged("ResultViewObject");
            }
        }

        public ObservableCollection<BuildContributionViewObject> ContributionViewObjects
        {
            get
            {
                return this.contributionViewObjects;
            }
            set
            {
                this.contributionViewObjects = value;
                OnPropertyChanged("ContributionViewObjects");
            }
        }

        /** Constructor **/
        public BuildOverviewViewObject()
        {
            // Non-null defaults let AddBuildContributionViewObject and
            // RemoveBuildContributionViewObject work before UpdateData is first called.
            this.ResultViewObject = new BuildResultViewObject();
            this.ContributionViewObjects = new ObservableCollection<BuildContributionViewObject>();
        }

        /** Update the data of this view object **/
        public void UpdateData(BuildResultViewObject brViewObject, ObservableCollection<BuildContributionViewObject> contribsList)
        {
            // Both references are stored as given, so later changes the caller makes to
            // contribsList show up here. ResultViewObject must be assigned before the Set calls
            // because SetStateStringAndImage reads PersonalBuild from it. brViewObject and its
            // BuildStateInternal and BuildStatusInternal must be non-null, since the Set methods
            // call Equals on them. The incoming list is not re-sorted here.
            this.ResultViewObject = brViewObject;
            this.ContributionViewObjects = contribsList;

            //update the strings
            SetStateStringAndImage(this.ResultViewObject.BuildStateInternal);
            SetStatusStringAndImage(this.ResultViewObject.BuildStatusInternal);
        }

        /** Add a new contribution view object to the collection */
        public void AddBuildContributionViewObject(BuildContributionViewObject viewObj)
        {
            // Every add triggers a full re-sort, so the collection stays ordered by Name after
            // each insertion.
            this.ContributionViewObjects.Add(viewObj);
            SortContributionViewObjects();
        }

        public void RemoveBuildContributionViewObject(BuildContributionViewObject viewObj)
        {
            // Removing an item that is not in the collection does nothing. No re-sort is needed
            // because removal keeps the remaining items in order.
            this.ContributionViewObjects.Remove(viewObj);
        }

        private void SortContributionViewObjects()
        {
            // The items are copied out first because the Clear below would otherwise empty the
            // only source. For example, [Tests, Compilation] is copied, sorted to [Compilation,
            // Tests] and re-added. List.Sort is not stable, so two contributions with equal names
            // may swap places.
            List<BuildContributionViewObject> tempList = new List<BuildContributionViewObject>();
            tempList.AddRange(this.ContributionViewObjects);

            // Clear raises a single Reset notification, and each Add in the loop below raises its
            // own Add notification on the same collection instance.
            this.ContributionViewObjects.Clear();

            tempList.Sort(new ContributionViewObjectSorter());
            foreach (BuildContributionViewObject vitem in tempList)
            {
                this.ContributionViewObjects.Add(vitem);
            }
        }
        /// <summary>
        /// Handlers subscribed through the INotifyPropertyChanged interface, as data binding does,
        /// are stored on this protected event, which is the one OnPropertyChanged raises.
        /// </summary>
        protected event PropertyChangedEventHandler PropertyChanged;

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                this.PropertyChanged += value;
            }

            remove
            {
                this.PropertyChanged -= value;
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, and the notification is skipped.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Private methods to handle Custom Status information
        /// <summary>
        /// Matches the status code case-sensitively against "OK", "WARNING" and "ERROR", each with
        /// its own localized text and icon. Any other code, including an empty string, is shown
        /// as-is with no image. A null code throws on the Equals call.
        /// </summary>
        private void SetStatusStringAndImage(string buildStatus)
        {
            if (buildStatus.Equals("OK"))
            {
                this.BuildStatus = BuildUIResources.BuildResultOK;
                // GetImageUri returns a Uri, and AbsoluteUri turns it into the full string form
                // stored for binding.
                this.BuildStatusImage = BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_SUCCEEDED).AbsoluteUri.ToString();
            }
            else if (buildStatus.Equals("WARNING"))
            {
                this.BuildStatus = BuildUIResources.BuildResultWarning;
                this.BuildStatusImage = BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_WARNING).AbsoluteUri.ToString();
            }
            else if (buildStatus.Equals("ERROR"))
            {
                this.BuildStatus = BuildUIResources.BuildResultError;
                this.BuildStatusImage = BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_FAILED).AbsoluteUri.ToString(); 
            }
            else
            {
                //For now, if we don't know what it is,  just display the string
                this.BuildStatus = buildStatus;
                this.BuildStatusImage = string.Empty;
            }
        }

        /// <summary>
        /// Each known state picks localized text and a personal or regular icon variant. For
        /// example, STATE_INPROGRESS on a personal build gives BuildResultInProgress with
        /// BUILD_RUNNING_PERSONAL. An unknown state shows its raw text with the generic
        /// BUILDS_ICON, the same icon a completed non-personal build uses.
        /// </summary>
        private void SetStateStringAndImage(string buildState)
        {
            //Get the personal build status of these objects
            bool isPersonalBuild = this.ResultViewObject.PersonalBuild;

            string iconname = string.Empty;

            if (buildState.Equals(BuildResultWrapper.STATE_NOTSTARTED))
            {
                this.BuildState = BuildUIResources.BuildResultNotStarted;
                iconname = isPersonalBuild ? BuildImageCollection.BUILD_PENDING_PERSONAL : BuildImageCollection.BUILD_PENDING;
            }
            else if (buildState.Equals(BuildResultWrapper.STATE_COMPLETED))
            {
                this.BuildState = BuildUIResources.BuildResultCompleted;
                iconname = isPersonalBuild ? BuildImageCollection.BUILD_RESULT_PERSONAL : BuildImageCollection.BUILDS_ICON;

            }
            else if (buildState.Equals(BuildResultWrapper.STATE_INCOMPLETE))
            {
                this.BuildState = BuildUIResources.BuildResultInComplete;
                iconname = isPersonalBuild ? BuildImageCollection.BUILD_INCOMPLETE_PERSONAL : BuildImageCollection.BUILD_INCOMPLETE;
            }
            else if (buildState.Equals(BuildResultWrapper.STATE_INPROGRESS))
            {
                this.BuildState = BuildUIResources.BuildResultInProgress;
                iconname = isPersonalBuild ? BuildImageCollection.BUILD_RUNNING_PERSONAL : BuildImageCollection.BUILD_RUNNING;
            }
            else if (buildState.Equals(BuildResultWrapper.STATE_CANCELED))
            {
                this.BuildState = BuildUIResources.BuildResultCanceled;
                iconname = isPersonalBuild ? BuildImageCollection.BUILD_CANCELED_PERSONAL : BuildImageCollection.BUILD_CANCELED;
            }
            else
            {
                //For now, if we don't know what it is,  just display the string
                this.BuildState = buildState;
                iconname = BuildImageCollection.BUILDS_ICON;
            }

            // Every branch above assigns iconname, so the state image is always a resolved URI,
            // unlike the status image.
            this.BuildStateImage = BuildImageCollection.GetImageUri(iconname).AbsoluteUri.ToString();
        }
        #endregion
    }

    /** Sort the contribution by name **/
    class ContributionViewObjectSorter : IComparer<BuildContributionViewObject>
    {
        /// <summary>
        /// Orders contributions by Name using culture-sensitive string comparison; x.Name must not
        /// be null or CompareTo throws.
        /// </summary>
        public int Compare(BuildContributionViewObject x, BuildContributionViewObject y)
        {
            return x.Name.CompareTo(y.Name);
        }
    }
}
