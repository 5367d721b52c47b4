using System;
using System.Globalization;

using Microsoft.VisualStudio.Shell;
using RegistrationContext = Microsoft.VisualStudio.Shell.RegistrationAttribute.RegistrationContext;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// Registration attribute that shows an options page (or category) in Tools > Options only
    /// while a UI context is active; here, only while this provider is the active source control
    /// provider.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class ProvideToolsOptionsPageVisibility : RegistrationAttribute
    {
        private string _categoryName;
        private string _pageName;
        private Guid _commandUIGuid;

        /// <summary>
        /// commandUIGuid is the UI context, in any form Guid accepts (for example
        /// "A2A26E11-F0AF-4f12-A447-DCDBB6430F9B").
        /// </summary>
        public ProvideToolsOptionsPageVisibility(string categoryName, string pageName, string commandUIGuid)
        {
            // The names build the registry path, so null is rejected here and not when
            // registration runs.
            if (categoryName == null)
                throw new ArgumentNullException("categoryName");

            if (pageName == null)
                throw new ArgumentNullException("pageName");

            this._categoryName = categoryName;
            this._pageName = pageName;
            this._commandUIGuid = new Guid(commandUIGuid);
        }

        /// <summary>
        /// Returning the instance keeps each attribute distinct, so several of them can sit on one
        /// class, as AllowMultiple permits.
        /// </summary>
        public override Object TypeId
        {
            get { return this; }
        }

        public string CategoryName
        {
            get { return this._categoryName; }
        }

        public string PageName
        {
            get { return this._pageName; }
        }

        public Guid CommandUIGuid
        {
            get { return this._commandUIGuid; }
        }

        private const string FORMAT_B = "B";

        private const string VISIBILITY_CMD_UI_CONTEXTS =
             "ToolsOptionsPages\\{0}\\{1}\\VisibilityCmdUIContexts";

        /// <summary>
        /// For example "ToolsOptionsPages\Source Control\Jazz Source Control\VisibilityCmdUIContexts".
        /// </summary>
        private string RegistryPath
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, VISIBILITY_CMD_UI_CONTEXTS,
                    this.CategoryName, this.PageName);
            }
        }

        public override void Register(RegistrationContext context)
        {
            using (var key = context.CreateKey(this.RegistryPath))
            {
                // Each UI context that makes the page visible is a value named by its braced GUID.
                key.SetValue(this.CommandUIGuid.ToString(FORMAT_B), 1);
            }
        }

        public override void Unregister(RegistrationContext context)
        {
            context.RemoveKey(this.RegistryPath);
        }
    }
}
