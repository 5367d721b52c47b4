/*
 * Registers a Visual Studio Tools Options page under a named category by writing one registry key
 * whose path is built from the category and page names, and unregisters it by removing that same
 * key. The constructor hands the page type and a "#"-prefixed resource ID to the base attribute.
 * Register then writes the base's PageNameResourceId as the key's default value, along with the
 * package and page type GUIDs. The NoShowAllView property, set as a named attribute argument, adds
 * one further value.
 */
using System;
using System.Globalization;

using Microsoft.VisualStudio.Shell;
using com.ibm.team.scm.ui.resources;
using RegistrationContext = Microsoft.VisualStudio.Shell.RegistrationAttribute.RegistrationContext;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// Registration attribute for pages/categories.
    /// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    class ProvideOptionPageInCategoryAttribute : ProvideOptionDialogPageAttribute
    {
        private string _categoryName;
        private string _pageName;
        private bool _noShowAllView;

        /// <summary>
        /// The base constructor runs before the null checks. A null category or page name throws
        /// ArgumentNullException. For example, pageNameResourceID 113 reaches the base as "#113".
        /// </summary>
        public ProvideOptionPageInCategoryAttribute(Type pageType, string categoryName, string pageName, short pageNameResourceID)
            : base(pageType, "#" + pageNameResourceID)
        {
            if (categoryName == null)
                throw new ArgumentNullException("categoryName");

            if (pageName == null)
                throw new ArgumentNullException("pageName");

            this._categoryName = categoryName;
            this._pageName = pageName;
        }

		public bool NoShowAllView
		{
			get
			{
				return this._noShowAllView;
			}
			set
			{
				this._noShowAllView = value;
			}
		}

        /// <summary>
        /// Returning the instance itself makes each applied attribute distinct, so with
        /// AllowMultiple several pages can be declared on one class without being treated as
        /// duplicates.
        /// </summary>
        public override Object TypeId
        {
            get { return this; }
        }

        public string CategoryName
        {
            get
            {
                return this._categoryName;
            }
        }

        public string PageName
        {
            get
            {
                return this._pageName;
            }
        }

        private const string HASH = "#";
        private const string FORMAT_B = "B";
        private const string PACKAGE = "Package";
        private const string PAGE = "Page";
        private const string NO_SHOW_ALL_VIEW = "NoShowAllView";

        private const string TOOLS_OPTIONS_PAGES =
             "ToolsOptionsPages\\{0}\\{1}";

        private string RegistryPath
        {
            get
            {
                // InvariantCulture keeps the path independent of the machine's culture. For
                // example, category "Team" and page "General" give ToolsOptionsPages\Team\General.
                return string.Format(System.Globalization.CultureInfo.InvariantCulture, TOOLS_OPTIONS_PAGES,
                    this.CategoryName, this.PageName);
            }
        }

        public override void Register(RegistrationContext context)
        {
            context.Log.WriteLine(string.Format(ScmUIResources.Reg_NotifyOptionPage, this.CategoryName, this.PageName));

            using (var key = context.CreateKey(this.RegistryPath))
            {
                // The empty name writes the key's default value.
                key.SetValue(string.Empty, base.PageNameResourceId);
                // Format "B" writes each GUID in braces. The package GUID comes from the type
                // being registered, not from the page type.
                key.SetValue(ProvideOptionPageInCategoryAttribute.PACKAGE,
                    context.ComponentType.GUID.ToString(ProvideOptionPageInCategoryAttribute.FORMAT_B));
                key.SetValue(ProvideOptionPageInCategoryAttribute.PAGE,
                    base.PageType.GUID.ToString(ProvideOptionPageInCategoryAttribute.FORMAT_B));
				// we do not want to display the "Show all settings" checkbox
				if (this.NoShowAllView)
				{
					// The flag is written as the integer 1 and only when the property is true;
					// otherwise the value is left out.
					key.SetValue(ProvideOptionPageInCategoryAttribute.NO_SHOW_ALL_VIEW, (int)1);
				}
            }
        }

        public override void Unregister(RegistrationContext context)
        {
            // The same path is rebuilt here, so the category and page names must match those used
            // in Register for the key to be found.
            context.RemoveKey(this.RegistryPath);
        }
    }
}
