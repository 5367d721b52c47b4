namespace com.ibm.team.build.ui.editors.buildresult
{
    using System;
    using System.Windows.Controls;

    /// <summary>
    /// Base class for every tab of the build result editor. Key identifies the tab to the
    /// controller for header text, visibility and adding the tab.
    /// </summary>
    internal class BuildEditorContributionTab : UserControl, IDisposable
    {
        protected BuildResultEditorData BeData;

        public string Key { get; private set; }
        /// <summary>
        /// Defaults to true, so a tab stays visible unless a subclass clears this flag after
        /// loading.
        /// </summary>
        protected bool _displayTab = true;

        /// <summary>
        /// Empty Constructor, required for XAML
        /// </summary>
        public BuildEditorContributionTab()
        {
            //just empty
        }

        /// <summary>
        /// The name becomes Key and must match the key used when the tab is added to the editor.
        /// </summary>
        public BuildEditorContributionTab(string name, BuildResultEditorData beData)
        {
            Key = name;
            BeData = beData;
        }

        /// <summary>
        /// used to trigger initialize operations
        /// </summary>
        public virtual void Initialize()
        {
            //just empty
        }

        /// <summary>
        /// Checks if the tab get displayed, 
        /// at the end of Initialize.
        /// </summary>
        /// <returns>true, if the tab should be displayed</returns>
        public virtual Boolean ShouldDisplayTab()
        {
            return _displayTab;
        }

        public virtual void Dispose()
        {
            //just empty
        }

        /// <summary>
        /// used to deactivate actions for this tab item
        /// </summary>
        public virtual void DisableTab()
        {
        }

        /// <summary>
        /// used to activate actions for this tab item
        /// </summary>
        public virtual void EnableTab()
        {
        }
    }
}
