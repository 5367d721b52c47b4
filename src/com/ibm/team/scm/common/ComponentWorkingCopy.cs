namespace com.ibm.team.scm.common
{
    using repository.common;

    /// <summary>
    /// This class refers to a component on the server side.
    /// </summary>
    public class ComponentWorkingCopy
    {
        // Various text fragments to be appended to the display of a component's name.
        #region Suffixes for Component Display Name

        private const string COMPONENT_LOCKED_BY_PROPERTY_KEY_PREFIX = "scm.component.locked.by.";

        // Used to display ownership info if a component has a baseline
        private const string COMPONENT_BASELINE_WITH_OWNER_FORMAT = "{0} {4}({1}: {2}) ({3})";

        // Used to display ownership info if a component has no baselines.
        private const string COMPONENT_WITH_OWNER_FORMAT = "{0} {2}({1})";

        /// <summary>
        /// Same shape as the owner format: {2} is the LRM character placed before the parenthesised
        /// visibility text.
        /// </summary>
        private const string COMPONENT_WITH_ACCESS_FORMAT = "{0} {2}({1})";

        #endregion Suffixes for Component Display Name

        /// <summary>
        ///  User intended name for the component; only used in UI
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        ///  Repository wide unique id of the component
        /// </summary>
        public string ItemId { get; set; }

        /// <summary>
        ///  Stream the component lives in.
        ///  Used in the UI dialog code to determine duplicates when renaming
        /// </summary>
        public Workspace Parent { get; set; }

        /// <summary>
        ///  Repository where the component lives.
        /// </summary>
        public ITeamRepository Repository { get; set; }

        /// <summary>
        ///  Name suitable for display to the user; does not contain leading and trailing LRM chars.
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        /// Name suitable for display in component select/pick dialogs; does not contain leading and trailing LRM chars.
        /// </summary>
        public string LongDisplayName { get; private set; }

        /// <summary>
        /// Name suitable for display to the user, contains visibility info; does not contain leading and trailing LRM chars.
        /// </summary>
        public string DisplayNameWithVisibility { get; private set; }

        /// <summary>
        ///  Id of the baseline associated with the  stream/component pair;
        ///  baseline id of 0 indicates a component at current
        /// </summary>
        public int BaselineId
        {
            get
            {
                return this.baselineId;
            }

            set
            {
                this.baselineId = value;
            }
        }

        /// <summary>
        ///  Name of the baseline associated with the  stream/component pair
        /// </summary>
        public string BaselineName
        {
            get
            {
                return this.baselineName;
            }

            set
            {
                this.baselineName = value;
            }
        }

        /// <summary>
        /// Gets component owner if owned, otherwise Null
        /// </summary>
        public ComponentOwnerWorkingCopy Owner
        {
            get
            {
                return this.owner;
            }

            set
            {
                this.owner = value;
                this.ChangeOwnerInfoInName(this.owner);
            }
        }

        /// <summary>
        /// Gets the id of the owner of the component, Process Area or Contributor.
        /// </summary>
        public string OwnerId { get; set; }

        /// <summary>
        /// Gets the value of the visibility, could be built-in or access group.
        /// </summary>
        public string Visibility { get; private set; }

        /// <summary>
        /// Gets the name or id that the visibility defers to.
        /// </summary>
        public string VisibilityDefersToItemId { get; private set; }

        /// <summary>
        /// Get the name that the visibility defers to.
        /// </summary>
        public string VisibilityDefersToName { get; private set; }

        /// <summary>
        /// Get the resource string that is translated for display.
        /// </summary>
        public string DisplayVisibility { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether the comp is at baseline.
        /// </summary>
        public bool IsAtBaseline { get; set; }

        /// <summary>
        /// Gets the SourceArtifactVisibility.
        /// </summary>
        internal SourceArtifactVisibility SourceArtifactVisibility { get; private set; }

        private int baselineId;

        private string baselineName;

        private ComponentOwnerWorkingCopy owner;

        /// <summary>
        /// Visibility must not be null. The display names are built last, once name, baseline and
        /// visibility are set.
        /// </summary>
        public ComponentWorkingCopy(
            string componentId,
            string componentName,
            Workspace workspace,
            ITeamRepository repository,
            string ownerId, 
            int baselineId,
            string baselineName,
            bool isAtBaseline,
            SourceArtifactVisibility visibility)
        {
            this.Parent = workspace;
            this.Repository = repository;
            this.Name = componentName;
            this.ItemId = componentId;
            // The backing fields are assigned directly, so no display text is rebuilt until
            // UpdateDisplayName runs.
            this.baselineId = baselineId;
            this.baselineName = baselineName;
            this.OwnerId = ownerId;
            this.IsAtBaseline = isAtBaseline;
            this.Visibility = visibility.Visibility;
            this.VisibilityDefersToItemId = visibility.DefersToItemId;
            this.VisibilityDefersToName = visibility.OptionalDeferToName;
            this.SourceArtifactVisibility = visibility;
            this.UpdateDisplayName();
        }

        /// <summary>
        /// Name must be assigned before Owner, because the Owner setter formats LongDisplayName
        /// with Name. The owner must not be null, since its id is read straight away. No baseline
        /// name is set here, so the owner format without a baseline is used.
        /// </summary>
        public ComponentWorkingCopy(ITeamRepository repository, string componentId, string componentName, SourceArtifactVisibility visibility, ComponentOwnerWorkingCopy owner)
        {
            this.Repository = repository;
            this.Name = componentName;
            this.ItemId = componentId;
            this.Owner = owner;
            this.OwnerId = owner.OwnerId;
            this.Visibility = visibility.Visibility;
            this.VisibilityDefersToItemId = visibility.DefersToItemId;
            this.VisibilityDefersToName = visibility.OptionalDeferToName;
            this.SourceArtifactVisibility = visibility;
            this.UpdateDisplayName();
        }

        public ComponentWorkingCopy(ComponentWorkingCopy comp)
        {
            this.Parent = comp.Parent;
            this.Repository = comp.Repository;
            this.Name = comp.Name;
            this.ItemId = comp.ItemId;
            // The Owner setter rebuilds LongDisplayName here, but the copied LongDisplayName below
            // replaces it.
            this.Owner = comp.Owner;
            this.OwnerId = comp.OwnerId;
            this.Visibility = comp.Visibility;
            this.VisibilityDefersToItemId = comp.SourceArtifactVisibility.DefersToItemId;
            this.VisibilityDefersToName = comp.SourceArtifactVisibility.OptionalDeferToName;
            this.SourceArtifactVisibility = comp.SourceArtifactVisibility;
            // The display names are copied as they are, not recomputed, so they keep the source's
            // lock state. Only the visibility name is rebuilt.
            this.DisplayName = comp.DisplayName;
            this.LongDisplayName = comp.LongDisplayName;
            this.BaselineId = comp.BaselineId;
            this.BaselineName = comp.BaselineName;
            this.IsAtBaseline = comp.IsAtBaseline;
            this.SetDisplayNameWithVisibility();
        }

        /// <summary>
        /// Rebuilding after a rename keeps DisplayName, LongDisplayName and
        /// DisplayNameWithVisibility in step with the new name.
        /// </summary>
        public void SetName(string newName)
        {
            this.Name = newName;
            this.UpdateDisplayName();
        }

        /// <summary>
        /// Updates the user Readable Name of a component
        /// Dirty Baseline: Name (BaselineId: BaselineName)(Dirty)
        /// Non Dirty Baseline: Name (BaselineId: BaselineName)
        /// Current Flow: Name
        /// </summary>
        private void UpdateDisplayName()
        {
            // A non-empty baseline name, not a non-zero baseline id, is what selects the baseline
            // formats.
            if (!string.IsNullOrEmpty(this.baselineName))
            {
                // if comp is at a baseline, then display Name (BaselineId: Baseline)
                string lockedBy = this.GetLockedByUserName();
                // Lock information is only found when Parent is set. Without it the plain baseline
                // format is used.
                if (lockedBy != null)
                {
                    // The format for a lock held by the current login leaves out the holder's
                    // name; any other holder's name is passed as argument {3}.
                    if (this.IsLockedByLoggedInUser())
                    {
                        // IsAtBaseline chooses the non-dirty format; otherwise the dirty format is
                        // used.
                        string q = this.IsAtBaseline ?
                            ScmCommonConstants.ComponentNonDirtyBaselineFormatLockedByMe :
                            ScmCommonConstants.ComponentDirtyBaselineFormatLockedByMe;
                        this.DisplayName = string.Format(
                            q,
                            this.Name,
                            this.baselineId,
                            this.baselineName,
                            ScmCommonConstants.LrmUnicodeChar);
                    }
                    else
                    {
                        string p = this.IsAtBaseline ?
                            ScmCommonConstants.ComponentNonDirtyBaselineFormatWithLock :
                            ScmCommonConstants.ComponentDirtyBaselineFormatWithLock;
                        this.DisplayName = string.Format(
                            p,
                            this.Name,
                            this.baselineId,
                            this.baselineName,
                            lockedBy,
                            ScmCommonConstants.LrmUnicodeChar);
                    }
                }
                else
                {
                    string p = this.IsAtBaseline
                        ? ScmCommonConstants.ComponentNonDirtyBaselineFormat
                        : ScmCommonConstants.ComponentDirtyBaselineFormat;
                    this.DisplayName = string.Format(
                        p,
                        this.Name,
                        this.baselineId,
                        this.baselineName,
                        ScmCommonConstants.LrmUnicodeChar);
                }

                // LongDisplayName drops the lock and dirty details and adds the owner name when an
                // owner is set.
                this.LongDisplayName = this.DisplayName;
                if (this.Owner != null)
                {
                    string q = COMPONENT_BASELINE_WITH_OWNER_FORMAT;
                    this.LongDisplayName = string.Format(q, this.Name, this.baselineId, this.baselineName, this.Owner.OwnerName, ScmCommonConstants.LrmUnicodeChar);
                }
            }
            else
            {
                this.DisplayName = this.Name;
                this.LongDisplayName = this.DisplayName;
                if (this.Owner != null)
                {
                    this.LongDisplayName = string.Format(COMPONENT_WITH_OWNER_FORMAT, this.Name, this.Owner.OwnerName, ScmCommonConstants.LrmUnicodeChar);
                }
            }

            // Always runs last so that the visibility name matches the current Name.
            this.SetDisplayNameWithVisibility();
        }

        private void SetDisplayNameWithVisibility()
        {
            // An empty or unmapped visibility falls back to the bare name.
            if (!string.IsNullOrEmpty(this.Visibility))
            {
                this.DisplayVisibility = VisibilityUtils.GetDisplayStringForVisibility(this.Visibility);

                if (!string.IsNullOrEmpty(this.DisplayVisibility))
                {
                    this.DisplayNameWithVisibility = string.Format(COMPONENT_WITH_ACCESS_FORMAT, this.Name, this.DisplayVisibility, ScmCommonConstants.LrmUnicodeChar);
                }
                else
                {
                    // this should never happen
                    this.DisplayNameWithVisibility = this.Name;
                }
            }
            else
            {
                this.DisplayNameWithVisibility = this.Name;
            }
        }

        public string GetDefersToNameForVisibility()
        {
            // Visibility must not be null here, because Equals is called on it. Project-scope
            // visibilities defer to the owner's project area name.
            if (this.Owner != null && (this.Visibility.Equals(VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE) || this.Visibility.Equals(VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE)))
            {
                return this.Owner.OptionalProjectAreaName;
            }

            if (this.Owner != null && this.Visibility.Equals(VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE))
            {
                return this.Owner.OwnerName;
            }

            if (this.Visibility.Equals(VisibilityData.ACCESS_GROUP_SCOPE))
            {
                return this.VisibilityDefersToName;
            }
            // Returns null for any other visibility, or when an owner is required but not set.
            return null;
        }

        /// <summary>
        /// Unlike SetDisplayNameWithVisibility, this formats the name even when the visibility maps
        /// to an empty display string.
        /// </summary>
        public void SetVisibility(SourceArtifactVisibility visibility)
        {
            this.Visibility = visibility.Visibility;
            this.VisibilityDefersToItemId = visibility.DefersToItemId;
            this.VisibilityDefersToName = visibility.OptionalDeferToName;
            this.SourceArtifactVisibility = visibility;
            if (!string.IsNullOrEmpty(this.Visibility))
            {
                this.DisplayVisibility = VisibilityUtils.GetDisplayStringForVisibility(this.Visibility);
                this.DisplayNameWithVisibility = string.Format(COMPONENT_WITH_ACCESS_FORMAT, this.Name, this.DisplayVisibility, ScmCommonConstants.LrmUnicodeChar);
            }
            else
            {
                // this should never happen
                this.DisplayNameWithVisibility = this.Name;
            }
        }

        /// <summary>
        /// Adds ownership info to the display name.  If component is at baseline, the display format
        /// is: Name (BaselineId: BaselineName) (Owner Name)
        /// Else format is: Name (Owner Name)
        /// </summary>
        /// <param name="newOwner">Owner of this component</param>
        private void ChangeOwnerInfoInName(ComponentOwnerWorkingCopy newOwner)
        {
            // A null owner leaves LongDisplayName unchanged and does not clear the owner text.
            if (newOwner != null)
            {
                if (!string.IsNullOrEmpty(this.baselineName))
                {
                    // build the ownership info into the name with the baseline
                    string format = COMPONENT_BASELINE_WITH_OWNER_FORMAT;
                    this.LongDisplayName = string.Format(
                        format,
                        this.Name,
                        this.baselineId,
                        this.baselineName,
                        newOwner.OwnerName,
                        ScmCommonConstants.LrmUnicodeChar);
                }
                else
                {
                    // build the ownership info into the name without the baseline
                    this.LongDisplayName = string.Format(
                        COMPONENT_WITH_OWNER_FORMAT,
                        this.Name,
                        newOwner.OwnerName,
                        ScmCommonConstants.LrmUnicodeChar);
                }
            }
        }

        /// <summary>
        /// Returns null when there is no parent workspace or no lock property for this component.
        /// </summary>
        public string GetLockedByUserName()
        {
            if (this.Parent == null)
            {
                return null;
            }
            else
            {
                return ComponentLockDetailsFromScmPropertiesUtil.GetComponentLockedByUserName(
                    this.Parent.Properties, this.ItemId);
            }
        }

        public string GetLockedByUserId()
        {
            if (this.Parent == null)
            {
                return null;
            }
            else
            {
                return ComponentLockDetailsFromScmPropertiesUtil.GetComponentLockedByUserId(
                    this.Parent.Properties, this.ItemId);
            }
        }

        /// <summary>
        /// Returns false whenever any piece needed for the comparison is missing. Otherwise it
        /// compares the login display name with the stored lock id exactly, with case counting.
        /// </summary>
        public bool IsLockedByLoggedInUser()
        {
            ITeamRepository repo = this.Repository;
            string lockedById = this.GetLockedByUserId();
            if (lockedById == null || repo == null || repo.ConnectionInfo == null || repo.ConnectionInfo.LoginDisplayName == null)
            {
                return false;
            }
            return repo.ConnectionInfo.LoginDisplayName.Equals(lockedById);
        }
    }
}
