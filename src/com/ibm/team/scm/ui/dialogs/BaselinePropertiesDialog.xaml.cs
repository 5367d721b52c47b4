/*
 * Shows a baseline's details in a property grid, lets the user edit its name, description and
 * tags, and sends only the edited fields to the filesystem client when the action button is used.
 * A private wrapper around the baseline DTO serves read-only values straight from the DTO; edits
 * are kept in separate New* properties and raise PropertiesChanged, which the dialog answers by
 * enabling the action button. When the window loads, the baseline tree is asked to fetch the
 * baseline's hierarchy. The update runs through an operation runner with a progress dialog, and on
 * success an event mediator is told of the new name and description, with the parent object as the
 * source.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.jazzproperties;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.usercontrols.baselinepicker;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;

namespace com.ibm.team.scm.ui.dialogs
{
    public partial class BaselinePropertiesDialog : RTCDialog
    {
        private DependencyObject parent;

        private BaselineDTO baselineDTO;

        private BaselineProperties baselineProperties;

        /// <summary>
        /// InitializeComponent must run first, because buttonPanel and propertyGrid come from the
        /// XAML and are used on the following lines; the same wrapper instance is both the
        /// DataContext and the grid's selected object, so grid edits land in the New* values that
        /// PerformAction later reads.
        /// </summary>
        public BaselinePropertiesDialog(DependencyObject parent, BaselineDTO baselineDTO)
        {
            InitializeComponent();
            WPFUtil.ParentToWin32Window(parent, this);
            this.parent = parent;
            this.buttonPanel.SetActionHandler(this);
            this.baselineDTO = baselineDTO;
            this.baselineProperties = new BaselineProperties(baselineDTO);
            this.baselineProperties.PropertiesChanged += new System.EventHandler(baselineProperties_PropertiesChanged);
            DataContext = this.baselineProperties;
            this.propertyGrid.SelectedObjects = new object[] { this.baselineProperties };
            this.Loaded += new RoutedEventHandler(OnPageLoad);
        }
        
        /// <summary>
        /// Runs on Loaded rather than in the constructor, so the hierarchy fetch starts only once
        /// the dialog and its tree exist on screen.
        /// </summary>
        private void OnPageLoad(object sender, System.Windows.RoutedEventArgs e)
        {
            baselineTree.FetchBaselineHierarchy(baselineDTO.RepositoryURL, baselineDTO.ItemId);
        }

        /// <summary>
        /// Any edit to name, description or tags enables the action button; nothing in this dialog
        /// disables it again if the user types the old value back.
        /// </summary>
        private void baselineProperties_PropertiesChanged(object sender, System.EventArgs e)
        {
            this.buttonPanel.EnableActionButton = true;
        }

        /// <summary>
        /// Wraps the DTO without changing it: each editable getter returns the user's new value if
        /// one is set, otherwise the DTO's value, so the grid always shows the current edit.
        /// </summary>
        private class BaselineProperties
        {
            private BaselineDTO baselineDTO;
            public BaselineProperties(BaselineDTO baselineDTO)
            {
                this.baselineDTO = baselineDTO;
            }

            #region Viewable Properties

            [GlobalDisplayName("BASELINE_ID_PROPERTY")]
            [GlobalCategory("Baseline")]
            public int? BaselindID
            {
                get
                {
                    return this.baselineDTO.Id;
                }
            }

            [GlobalDisplayName("CREATOR_PROPERTY")]
            [GlobalCategory("Baseline")]
            public string Creator
            {
                get
                {
                    return this.baselineDTO.CreatorContributorName;
                }
            }

            [GlobalDisplayName("CREATED_ON_PROPERTY")]
            [GlobalCategory("Baseline")]
            public string CreatedOn
            {
                get
                {
                    return DateLabelProvider.GetDateLabelFromTimeStamp(this.baselineDTO.CreationDate);
                }
            }

            [GlobalDisplayName("MODIFIED_ON_PROPERTY")]
            [GlobalCategory("Baseline")]
            public string ModifiedOn
            {
                get
                {
                    return DateLabelProvider.GetDateLabelFromTimeStamp(this.baselineDTO.ModifiedDate);
                }
            }

            #endregion

            #region User-editable Properties

            [GlobalDisplayName("BASELINE_NAME_PROPERTY")]
            [GlobalCategory("Baseline")]
            public string BaselineName
            {
                get
                {
                    // A null NewName means "not edited"; an empty string counts as an edit, so
                    // clearing the field displays "" and PerformAction sends "" as the new name.
                    return (this.NewName != null) ? this.NewName : this.baselineDTO.Name;
                }
                set
                {
                    this.NewName = value;
                    if (this.PropertiesChanged != null)
                    {
                        this.PropertiesChanged(this, new System.EventArgs());
                    }
                }
            }

            /// <summary>
            /// MultilineStringEditor gives the grid a multi-line text box for the description
            /// instead of a single-line cell.
            /// </summary>
            [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
            [GlobalDisplayName("DESCRIPTION_PROPERTY")]
            [GlobalCategory("Baseline")]
            public string Description
            {
                get
                {
                    return (this.NewDescription != null) ? this.NewDescription : this.baselineDTO.Comment;
                }
                set
                {
                    this.NewDescription = value;
                    if (this.PropertiesChanged != null)
                    {
                        this.PropertiesChanged(this, new System.EventArgs());
                    }
                }
            }

            [GlobalDisplayName("BASELINE_TAGS_PROPERTY")]
            [GlobalCategory("Baseline")]
            public string Tags
            {
                get
                {
                    return (this.NewTags != null) ? this.NewTags : this.baselineDTO.Tags;
                }
                set
                {
                    this.NewTags = value;
                    if (this.PropertiesChanged != null)
                    {
                        this.PropertiesChanged(this, new System.EventArgs());
                    }
                }
            }

            #endregion

            #region Non-viewable Properties

            /// <summary>
            /// Browsable(false) keeps this and the New* properties out of the property grid while
            /// leaving them readable from code.
            /// </summary>
            [Browsable(false)]
            public string CompositeName
            {
                get
                {
                    return BaselineWrapper.GetCompositeName(this.baselineDTO.Id, this.baselineDTO.Name);
                }
            }

            /// <summary>
            /// The private setter means only the BaselineName setter fills this value;
            /// PerformAction relies on it staying null until the user edits the name.
            /// </summary>
            [Browsable(false)]
            public string NewName
            {
                get;
                private set;
            }

            [Browsable(false)]
            public string NewDescription
            {
                get;
                private set;
            }

            [Browsable(false)]
            public string NewTags
            {
                get;
                private set;
            }

            #endregion

            public event System.EventHandler PropertiesChanged;
        }

        /// <summary>
        /// Identifies the baseline by repository URL and item id, then adds only the fields that
        /// were edited, so any field left null in parms was not changed by the user.
        /// </summary>
        public override void PerformAction()
        {
            ParmsUpdateBaseline parms = new ParmsUpdateBaseline()
            {
                baseline = new ParmsBaseline()
                {
                    repositoryUrl = this.baselineDTO.RepositoryURL,
                    baselineItemId = this.baselineDTO.ItemId,
                }
            };

            if (this.baselineProperties.NewName != null)
            {
                parms.name = this.baselineProperties.NewName;
            }

            if (this.baselineProperties.NewDescription != null)
            {
                parms.comment = this.baselineProperties.NewDescription;
            }
            if (this.baselineProperties.NewTags != null)
            {
                parms.tags = this.baselineProperties.NewTags;
            }

            // The progress dialog is created with a null parent and the runner shows progress
            // through it while the update runs.
            IProgressViewer progress = new ProgressMonitorDialog(null, SCMUILibraryResources.UPDATING_BASELINE_PROPERTIES);
            OperationRunner<object, object> runner = new OperationRunner<object, object>(progress);

            runner.Run(delegate(object nullInput, IProgressMonitor monitor)
            {
                // Declares 10 units of work; the finally block calls Done even when UpdateBaseline
                // throws, so the progress monitor is always closed.
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.GETTING_BASELINE_PROPERTIES, 10);
                try
                {
                    FilesystemClient.DefaultInstance.UpdateBaseline(parms, null);
                    return null;
                }
                finally
                {
                    monitor.Done();
                }
            },
            null,
            delegate(object nullInput, object nullResult, bool isCancelled, System.Exception error)
            {
                // On cancellation, nothing is reported and no update event is raised.
                if (isCancelled)
                {
                    return;
                }
                // A failed update is shown to the user under the baseline-properties title and
                // stops here, so listeners are not told of an update that did not happen.
                if (error != null)
                {
                    ExceptionHandler.HandleException(SCMUILibraryResources.BASELINE_PROPERTIES_TITLE,
                        SCMUILibraryResources.ERROR_UPDATING_BASELINE, error);
                    return;
                }

                // Passes the new name and description, each null if it was not edited, so
                // listeners can tell which values changed; tags are not passed.
                ScmEventMediator.DefaultInstance.OnBaselineUpdated(this.parent, this.baselineDTO,
                    this.baselineProperties.NewName, this.baselineProperties.NewDescription);
            });

            // The base action is called after the update has been handed to the runner.
            base.PerformAction();
        }
    }
}
