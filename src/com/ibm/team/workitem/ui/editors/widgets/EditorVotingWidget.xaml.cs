/*
 * Implements an upvote toggle for the upvoters attribute. It keeps the voters in a Hashtable keyed
 * by contributor item id. SetWidgetCurrentValue loads the voters, sets the toggle from whether the
 * logged-in contributor is among them, and only then attaches the Checked and Unchecked handlers.
 * Toggling adds or removes the current user and refreshes the count and tooltips.
 * UpdateSaveDataInEditorTab saves the keys as a JSON array.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.json;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.workitem.ui.resources;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    public partial class EditorVotingWidget : UserControl, IWorkItemEditorWidget
    {
        /// <summary>
        /// Maps contributor ItemId to display text. Loaded voters store their Label, while the
        /// current user's own added vote stores their UserId, so the tooltip can show either.
        /// </summary>
        private Hashtable voters;

        public EditorVotingWidget()
        {
            this.InitializeComponent();
        }

        #region IWorkItemEditorWidget Members

        public com.ibm.team.workitem.ui.editors.tabcontrols.IWorkItemEditorTab EditorTab
        {
            get;
            set;
        }

        public string AttributeIdentifier
        {
            get;
            set;
        }

        public string WidgetIdentifier
        {
            get;
            set;
        }

        public bool IsModified
        {
            get;
            set;
        }

        public bool IsValueSet
        {
            get;
            set;
        }

        public System.Windows.Controls.TextBlock LabelContainer
        {
            get;
            set;
        }

        public com.ibm.team.workitem.ui.editors.presentation.DetailsAttribute ControlAttribute
        {
            get;
            set;
        }

        public System.Windows.Controls.TextBlock MessageBoard
        {
            get;
            set;
        }

        private void SubscribeToEvents()
        {
            VoteButton.Checked += VoteButton_Checked;
            VoteButton.Unchecked += VoteButton_Unchecked;
        }

        private void UnSubscribeToEvents()
        {
            VoteButton.Checked -= VoteButton_Checked;
            VoteButton.Unchecked -= VoteButton_Unchecked;
        }

        public bool IsLabelOrientationHorizontal()
        {
            return true;
        }

        public bool HasIconDisplay()
        {
            return false;
        }

        public void SetWidgetDataContext(object context)
        {
        }

        /// <summary>
        /// The context is ignored and the upvoters attribute is read directly. Handlers are
        /// detached and IsValueSet is false while IsChecked is set, so loading does not count as a
        /// vote. A repeated item id in the list would make Hashtable.Add throw.
        /// </summary>
        public void SetWidgetCurrentValue(object context)
        {
            UnSubscribeToEvents();
            IsValueSet = false;
            voters = new Hashtable();
            var currentList = EditorTab.GetEditorData().GetworkItemAttributeValue("com.ibm.team.workitem.attribute.voting.upvoters") as com.ibm.team.workitem.rest.dto.ListDTO;
            if (currentList != null && currentList.Items != null && currentList.Items.Length > 0)
            {
                foreach (com.ibm.team.workitem.rest.dto.ContributorDTO user in currentList.Items.OfType<com.ibm.team.workitem.rest.dto.ContributorDTO>())
                {
                    voters.Add(user.ItemId, user.Label);
                }
            }
            VoteButton.ToolTip = new System.Windows.Controls.ToolTip();
            VotesCountLabel.ToolTip = new System.Windows.Controls.ToolTip();
            VoteButton.IsChecked = HasCurrentUserVoted();
            UpdateTooltips();
            IsValueSet = true;
            IsModified = false;
            SubscribeToEvents();
        }

        public void SetWidgetModifiedValue(object context)
        {
        }

        /// <summary>
        /// Only the item ids are saved. Their order follows Hashtable enumeration, not the order of
        /// voting.
        /// </summary>
        public void UpdateSaveDataInEditorTab()
        {
            if (!IsModified)
            {
                return;
            }
            JSONArray usersUriArray = new JSONArray();
            foreach (DictionaryEntry entry in voters)
            {
                usersUriArray.Add(entry.Key);
            }
            EditorTab.UpdateSaveAttributeData("com.ibm.team.workitem.attribute.voting.upvoters", usersUriArray.ToString());
        }

        bool IWorkItemEditorWidget.HasValidValue
        {
            get { return true; }
        }

        void IWorkItemEditorWidget.CleanUp()
        {
            UnSubscribeToEvents();
        }

        #endregion

        void VoteButton_Unchecked(object sender, RoutedEventArgs e)
        {
            OnVotingStatusChange(false);
        }

        private void OnVotingStatusChange(bool voteAdded)
        {
            // Ignores toggles that happen before loading has finished.
            if (!IsValueSet)
            {
                return;
            }

            Contributor user = GetCurrentUser();

            if (voteAdded)
            {
                voters.Add(user.ItemId, user.UserId);
            }
            else
            {
                voters.Remove(user.ItemId);
            }

            // The value broadcast is the bool text, "True" or "False", rather than a user id.
            EditorTab.PropertyValueChangedEventMediator.RaiseOnEditorAttributePropertyValueChangedEvent(AttributeIdentifier, voteAdded.ToString(), EditorTab.GetEditorData().ItemId);
            UpdateTooltips();
            EditorTab.SetPageDirty(new System.EventArgs());
            this.IsModified = true;
        }

        void VoteButton_Checked(object sender, RoutedEventArgs e)
        {
            OnVotingStatusChange(true);
        }

        /// <summary>
        /// Lists at most ten voter names, one per line, and adds " ... " when there are more. With
        /// 12 voters, ten names appear, then " ... ", and the count label shows "12". Hashtable
        /// order means which ten are shown is not defined.
        /// </summary>
        private void UpdateTooltips()
        {
            string tooltip = voters.Count == 0 ? WorkItemUILibraryResources.WorkItemVotingWidget_NO_VOTES : "";
            // Just display first 10 people
            int limit = 10;
            int i = 0;
            foreach (DictionaryEntry entry in voters)
            {
                if (i >= limit)
                {
                    break;
                }
                tooltip += entry.Value + "\n";
                i++;
            }
            if (voters.Count > limit)
            {
                tooltip += " ... \n";
            }
            VotesCountLabel.ToolTip = tooltip;
            string buttonToolTip = HasCurrentUserVoted() ? WorkItemUILibraryResources.WorkItemVotingWidget_ALREADY_VOTED : WorkItemUILibraryResources.WorkItemVotingWidget_NOT_VOTED;
            VoteButton.ToolTip = buttonToolTip;
            VotesCountLabel.Text = voters.Count.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A null current user counts as not having voted.
        /// </summary>
        private bool HasCurrentUserVoted()
        {
            bool hasVoted = false;
            Contributor user = GetCurrentUser();
            if (user != null)
            {
                hasVoted = voters.ContainsKey(user.ItemId);
            }
            return hasVoted;
        }

        /// <summary>
        /// Resolves the logged-in contributor for the repository of the work item being edited.
        /// </summary>
        private Contributor GetCurrentUser()
        {
            return TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(EditorTab.GetEditorData().Repository);
        }
    }
}
