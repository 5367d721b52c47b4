/*
 * Bindable row model for one build result. The static UpdateBuildResultViewObject fills an
 * instance from a BuildResultWrapper in a fixed order. CopyData first copies the plain fields and
 * resets the font style. Then progress text, state and status icon paths, completion and estimated
 * completion times, a formatted duration, the display build name and a bold font for running
 * builds are derived. GetBuildResultWrapper goes the other way, building a lightweight wrapper
 * from the stored identity fields so the result can be addressed again. Only some setters raise
 * PropertyChanged; several identity fields, DurationTimeStamp and the BuildStatus and BuildState
 * auto-properties change silently.
 */
using System;
using System.ComponentModel;

using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.util;
using com.ibm.team.build.resources;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.labels;


namespace com.ibm.team.build.data
{
    public class BuildResultViewObject : INotifyPropertyChanged
    {

        /** Data Fields used for view **/

        private string statusIcon;
        /// <summary>
        /// Raw status code from the wrapper, such as "OK", "WARNING" or "ERROR";
        /// BuildOverviewViewObject maps it to display text.
        /// </summary>
        private string buildStatusInternal;

        private string stateIcon;
        /// <summary>
        /// Raw state code from the wrapper, compared against the BuildResultWrapper.STATE_
        /// constants when icons and progress text are chosen.
        /// </summary>
        private string buildStateInternal;

        private string label;
        private string progress;

        /// <summary>
        /// long.MinValue marks "no value" for both EstimatedCompletion and StartTime, so such rows
        /// sort before any real time.
        /// </summary>
        private long estimatedCompletion;
        private long startTime;
        private string duration;
        //this field is used to compare duration times
        private long durationTimeStamp;
        private string build;
        private string buildDefItemId;
        private string buildDefId;
        private string buildEngine;
        private string owningProjectAreaUUID;

        //A personal build result needs to show a different Image
        private bool isPersonalBuild;

        private bool deleteAllowed;

        private int history;

        private String tags;
        private long completionTime;

        private String timeInQueue;
        private string requestor;

        private string itemId;
        private string buildResultContributionsItemId;

        /// <summary>
        /// Project Area containing this build result 
        /// </summary>
        public string OwningProjectAreaUUID
        {
            get { return owningProjectAreaUUID; }
            set { owningProjectAreaUUID = value; }
        }

        public bool PersonalBuild
        {
            get { return isPersonalBuild; }
            set { isPersonalBuild = value; }
        }

        private string repositoryURL;
        public string RepositoryURL
        {
            get { return repositoryURL; }
            set { repositoryURL = value; }
        }

        public string StatusIcon
        {
            get
            {
                return this.statusIcon;
            }
            set
            {
                this.statusIcon = value;
                OnPropertyChanged("StatusIcon");
            }
        }

        /// <summary>
        /// Property is the readable status string that is displayed in the UI
        /// </summary>
        public string BuildStatus
        {
            // Auto-implemented with no PropertyChanged, so assignments after binding are not
            // announced to the view; BuildState below behaves the same.
            get;
            set;
        }

        public string BuildStatusInternal
        {
            get
            {
                return buildStatusInternal;
            }
            set
            {
                this.buildStatusInternal = value;
                OnPropertyChanged("BuildStatusInternal");
            }
        }

        public string StateIcon
        {
            get
            {
                return this.stateIcon;
            }
            set
            {
                this.stateIcon = value;
                OnPropertyChanged("StateIcon");
            }
        }

        /// <summary>
        /// Property is the readable state string that is displayed in the UI
        /// </summary>
        public string BuildState
        {
            get;
            set;
        }

        public string BuildStateInternal
        {
            get
            {
                return buildStateInternal;
            }
            set
            {
                this.buildStateInternal = value;
                OnPropertyChanged("BuildStateInternal");
            }
        }


        public string Label
        {
            get
            {
                return this.label;
            }
            set
            {
                this.label = value;
                OnPropertyChanged("Label");
            }
        }

		public string Progress
		{
			get
			{
				return progress;
			}
			set
			{
				this.progress = value;
				OnPropertyChanged("Progress");
			}
		}

        public long EstimatedCompletion
        {
			get
			{
				return estimatedCompletion;
			}
			set
			{
				this.estimatedCompletion = value;
				OnPropertyChanged("EstimatedCompletion");
			}
		}

        public long StartTime
        {
			get
			{
				return startTime;
			}
			set
			{
				this.startTime = value;
				OnPropertyChanged("StartTime");
			}
		}

        public string Duration
        {
			get
			{
				return duration;
			}
			set
			{
				this.duration = value;
				OnPropertyChanged("Duration");
			}
		}

        /// <summary>
        /// Unlike Duration, this setter raises no notification; it is a sort key rather than
        /// displayed text.
        /// </summary>
        public long DurationTimeStamp
        {
            get
            {
                return durationTimeStamp;
            }
            set
            {
                this.durationTimeStamp = value;
            }

        }

        public string Build
        {
            get
            {
                return build;
            }
            set
            {
                build = value;
                OnPropertyChanged("Build");
            }
        }

        public string BuildDefItemId
        {
            get
            {
                return buildDefItemId;
            }
            set
            {
                this.buildDefItemId = value;
            }
        }

        public string BuildDefId
        {
            get
            {
                return buildDefId;
            }
            set
            {
                buildDefId = value;
                OnPropertyChanged("BuildDefId");
            }
        }


        public string BuildEngine
        {
            get
            {
                return buildEngine;
            }
            set
            {
                buildEngine = value;
                OnPropertyChanged("BuildEngine");
            }
        }

        public bool DeleteAllowed
        {
            get
            {
                return this.deleteAllowed;
            }
            set
            {
                deleteAllowed = value;
            }
        }

        public int History
        {
            get
            {
                return history;
            }
            set
            {
                this.history = value;
                OnPropertyChanged("History");
            }
        }

        public String Tags
        {
            get
            {
                return tags;
            }

            set
            {
                this.tags = value;
                OnPropertyChanged("Tags");
            }
        }

        public long CompletionTime
        {
            get
            {
                return completionTime;
            }

            set
            {
                this.completionTime = value;

                OnPropertyChanged("CompletionTime");
            }
        }
        public string TimeInQueue
        {
            get
            {
                return this.timeInQueue;
            }
            set
            {
                this.timeInQueue = value;
            }
        }

        public string Requestor
        {
            get
            {
                return requestor;
            }

            set
            {
                this.requestor = value;
                OnPropertyChanged("Requestor");
            }
        }

        public string ItemId
        {
            get
            {
                return itemId;
            }

            set
            {
                itemId = value;
            }
        }

        public string BuildResultContributionsItemId
        {
            get
            {
                return buildResultContributionsItemId;
            }

            set
            {
                buildResultContributionsItemId = value;
            }
        }

        private string fontStyle;
        public string FontStyle
        {
            get
            {
                return fontStyle;
            }
            set
            {
                this.fontStyle = value;
                OnPropertyChanged("FontStyle");
            }
        }

        /// <summary>
        /// Copies fields straight from the wrapper with no derivation beyond defaults. The cast
        /// requires wrapper to be a Wrapper, since RepositoryURL is read through that type. Most
        /// setters here raise PropertyChanged one by one.
        /// </summary>
        public static void CopyData(BuildResultViewObject vObj,
                               BuildResultWrapper wrapper)
        {
            //set the repository url first
            vObj.RepositoryURL = ((Wrapper)wrapper).RepositoryURL;

            vObj.ItemId = wrapper.ItemId;
            vObj.BuildDefItemId = wrapper.BuildDefinitonItemId;
            vObj.BuildDefId = wrapper.BuildDefinitonId;
            // A null label is shown as the localized Unlabeled text rather than left empty.
            vObj.Label = (wrapper.Label != null) ? wrapper.Label : BuildUIResources.Unlabeled;
            vObj.BuildStateInternal = wrapper.BuildState;
            vObj.BuildStatusInternal = wrapper.BuildStatus;
            // The wrapper reports -1 for a build that has not started; it is stored as
            // long.MinValue to match the "no value" marker used for the completion times.
            vObj.StartTime = (wrapper.StartTime == -1L) ? long.MinValue : wrapper.StartTime;
            vObj.Tags = wrapper.Tags;
            vObj.BuildEngine = wrapper.BuildEngineId;
            vObj.BuildResultContributionsItemId =  wrapper.BuildResultContributionsItemId;
            // A scheduled build shows the localized ScheduledBuild text in parentheses instead of
            // a requestor name.
            vObj.Requestor = wrapper.IsScheduledBuild ? string.Format( "({0})" , BuildUIResources.ScheduledBuild) : wrapper.Requestor;
            vObj.PersonalBuild = wrapper.PersonalBuild;
            // Reset on every copy so a row that was running and is now finished loses its bold
            // style; UpdateBuildResultViewObject sets Bold again afterwards if the build is still
            // in progress.
            vObj.FontStyle = "Normal";
            // Writes the backing field directly; the DeleteAllowed setter raises no notification
            // either.
            vObj.deleteAllowed = wrapper.DeleteAllowed;
            vObj.History = wrapper.History;
        }

        /// <summary>
        /// Builds the string for the progress column
        /// </summary>
        /// <param name="buildState"></param>
        /// <param name="percentageComplete"></param>
        /// <param name="currentActivity"></param>
        /// <returns></returns>
        public static string GetBuildProgress(String buildState, long percentageComplete, String currentActivity)
        {
            // A null, empty or unrecognized state returns an empty string. INCOMPLETE is shown as
            // the BuildAbandoned text. For an in-progress build with percentageComplete 42 and
            // activity "Compiling", the result is "42% (Compiling)"; with no activity it is just
            // "42%".
            string progress = string.Empty;

            if (!String.IsNullOrEmpty(buildState))
            {
                if (buildState.Equals(BuildResultWrapper.STATE_NOTSTARTED))
                {

                    progress = BuildUIResources.BuildPending;
                }
                else if (buildState.Equals(BuildResultWrapper.STATE_COMPLETED))
                {
                    progress = BuildUIResources.BuildCompleted;
                }
                else if (buildState.Equals(BuildResultWrapper.STATE_INCOMPLETE))
                {
                    progress = BuildUIResources.BuildAbandoned;

                }
                else if (buildState.Equals(BuildResultWrapper.STATE_INPROGRESS))
                {
                    progress = string.Format("{0}%",percentageComplete);

                    if (!String.IsNullOrEmpty(currentActivity))
                    {
                        progress = string.Format("{0} ({1})",progress,currentActivity);
                    }
                }

                else if (buildState.Equals(BuildResultWrapper.STATE_CANCELED))
                {
                    progress = BuildUIResources.BuildCanceled;
                }
            }
            return progress;
        }

        /// <summary>
        /// Mutates and returns the same vObj rather than creating a new one. CopyData must run
        /// first because it resets FontStyle, which the in-progress check at the end may then
        /// override.
        /// </summary>
        public static BuildResultViewObject UpdateBuildResultViewObject(BuildResultWrapper wrapper, BuildResultViewObject vObj)
        {
            // first, copy the simple stuff
            BuildResultViewObject.CopyData(vObj, wrapper);

            //update the progress field
            vObj.Progress = BuildResultViewObject.GetBuildProgress(wrapper.BuildState, wrapper.PercentComplete ,wrapper.CurrentActivity);

            //set the state and status image for this build result view object
            vObj.StateIcon = BuildResultViewObject.GetStateIcon(wrapper.BuildState, wrapper.PersonalBuild);
            // The status icon is only set for completed builds; in every other state it is null,
            // so no status image is shown.
            vObj.StatusIcon = BuildResultViewObject.GetStatusIcon(wrapper.BuildStatus, wrapper.BuildState);

            // calculate completion time
            if (wrapper.BuildState.Equals(BuildResultWrapper.STATE_NOTSTARTED))
            {
                // A build that has not started has neither a completion nor an estimate, so both
                // use the long.MinValue marker. wrapper.BuildState must be non-null here, since
                // Equals is called on it.
                vObj.CompletionTime = vObj.EstimatedCompletion = long.MinValue;
            }
            else if (wrapper.BuildState.Equals(BuildResultWrapper.STATE_INPROGRESS))
            {
                // The wrapper's EstimatedCompletion is treated as an offset from the start. For
                // example, a start of 1,000,000 plus an estimate of 60,000 gives 1,060,000 for
                // both fields, so a running build sorts by its expected end.
                vObj.CompletionTime = vObj.EstimatedCompletion = wrapper.StartTime + wrapper.EstimatedCompletion;
            }
            else
            {
                // Completed, incomplete, canceled and unknown states all use start plus actual
                // duration; the estimate is cleared.
                vObj.CompletionTime = wrapper.StartTime + wrapper.Duration;
                vObj.EstimatedCompletion = long.MinValue;
            }
            
            

            // set the time string
            vObj.Duration = DateLabelProvider.GetTimeString(TimeSpan.FromSeconds(wrapper.Duration/1000));
            // Integer division truncates to whole seconds before formatting, so 90,500 becomes 90
            // seconds. The full value is kept here for comparisons. The Build text set next is the
            // definition id, followed by the PersonalBuild text formatted with the requestor when
            // the build is personal.
            vObj.DurationTimeStamp = wrapper.Duration;

            //Set the buildresult field
           	vObj.Build = (wrapper.PersonalBuild) ? string.Format("{0} ({1})",wrapper.BuildDefinitonId, string.Format(BuildUIResources.PersonalBuild ,wrapper.Requestor)) : wrapper.BuildDefinitonId;

            // update the project area
            vObj.OwningProjectAreaUUID = wrapper.OwningProjectAreaUUID;
		    // Running builds are drawn bold; all others keep the Normal style that CopyData set.
		    if(BuildResultWrapper.InProgress(wrapper))
		    {
                vObj.FontStyle = "Bold";
		    }

            return vObj;
        }

        /// <summary>
        /// Returns a relative "../images/" path, unlike the absolute URIs BuildOverviewViewObject
        /// uses. It returns null when the status is null or empty, when the state is not completed,
        /// or when the status is not one of the three known codes. Calling Equals on the constant
        /// tolerates a null state.
        /// </summary>
        private static string GetStatusIcon(string buildStatus, String buildState)
        {
            string strUri = null;
            if (!String.IsNullOrEmpty(buildStatus) && BuildResultWrapper.STATE_COMPLETED.Equals(buildState))
            {
                if (buildStatus.Equals("OK"))
                {
                    strUri = "../images/"+ BuildImageCollection.BUILD_SUCCEEDED;

                }
                else if (buildStatus.Equals("WARNING"))
                {
                    strUri = "../images/"+ BuildImageCollection.BUILD_WARNING;
                }
                else if (buildStatus.Equals("ERROR"))
                {
                    strUri = "../images/"+ BuildImageCollection.BUILD_FAILED;
                }
            }

            return strUri;
        }

        /// <summary>
        /// Starts from the generic builds icon, which is kept for a null, empty or unknown state.
        /// Each known state picks its personal variant when personalBuild is true; for example, a
        /// canceled personal build gets BUILD_CANCELED_PERSONAL.
        /// </summary>
        private static string GetStateIcon(string buildState, bool personalBuild)
        {
            string strUri = "../images/" + BuildImageCollection.BUILDS_ICON;
            if (!String.IsNullOrEmpty(buildState))
            {
                if (buildState.Equals(BuildResultWrapper.STATE_NOTSTARTED))
                {
                    strUri = personalBuild ? "../images/" + BuildImageCollection.BUILD_PENDING_PERSONAL : "../images/" + BuildImageCollection.BUILD_PENDING;

                }
                else if (buildState.Equals(BuildResultWrapper.STATE_COMPLETED))
                {
                    strUri = personalBuild ? "../images/"+ BuildImageCollection.BUILD_RESULT_PERSONAL : "../images/"+BuildImageCollection.BUILDS_ICON;

                }
                else if (buildState.Equals(BuildResultWrapper.STATE_INCOMPLETE))
                {
                    strUri = personalBuild ? "../images/"+ BuildImageCollection.BUILD_INCOMPLETE_PERSONAL : "../images/"+BuildImageCollection.BUILD_INCOMPLETE;
                }
                else if (buildState.Equals(BuildResultWrapper.STATE_INPROGRESS))
                {
                    strUri = personalBuild ? "../images/" + BuildImageCollection.BUILD_RUNNING_PERSONAL : "../images/" + BuildImageCollection.BUILD_RUNNING;
                }
                else if (buildState.Equals(BuildResultWrapper.STATE_CANCELED))
                {
                    strUri = personalBuild ? "../images/" + BuildImageCollection.BUILD_CANCELED_PERSONAL : "../images/" + BuildImageCollection.BUILD_CANCELED;
                }
            }

            return strUri;
        }


        //We want to use this when we have a handle on a buildobject
        public BuildResultWrapper GetBuildResultWrapper()
        {
            // Carries over only the identity fields, state and tags; status, times, progress and
            // requestor are not copied to the new wrapper.
            BuildResultWrapper result = new BuildResultWrapper(RepositoryURL);
            result.BuildDefinitonItemId = this.BuildDefItemId;
            result.BuildDefinitonId = this.BuildDefId;
            result.Label = this.Label;
            result.ItemId = this.ItemId;
            result.BuildResultContributionsItemId = this.BuildResultContributionsItemId;
            result.PersonalBuild = this.PersonalBuild;
            result.OwningProjectAreaUUID = this.OwningProjectAreaUUID;
            result.BuildState = this.BuildStateInternal;
            result.Tags = this.Tags;
            return result;
        }
        #region INotifyPropertyChanged
        
        /// <summary>
        /// Same pattern as the other view objects: handlers added through the interface land on
        /// this protected event, which OnPropertyChanged raises.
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
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
