using System;
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.feeds;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.repository.client;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.filesystem.ui;
using com.ibm.team.scm.ui.preferences.pages;
using com.ibm.team.scm.ui.options;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.historyview;
using com.ibm.team.scm.ui.filebrowser;
using com.ibm.team.scm.ui.historyview.options;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.common.resources;
using com.ibm.team.filesystem.ui.filters;
using com.ibm.team.filesystem.changesummary.ui;
using com.ibm.team.scm.ui.graphicalbaseline;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;

namespace com.ibm.team.scm.ui
{
	/// <summary>
	/// This is the class that implements the package exposed by this assembly.
	///
	/// The minimum requirement for a class to be considered a valid package for Visual Studio
	/// is to implement the IVsPackage interface and register itself with the shell.
	/// This package uses the helper classes defined inside the Managed Package Framework (MPF)
	/// to do it: it derives from the Package class that provides the implementation of the
	/// IVsPackage interface and uses the registration attributes defined in the framework to
	/// register itself and its components with the shell. These attributes tell the pkgdef creation
	/// utility what data to put into .pkgdef file.
	/// </summary>
	public sealed partial class JazzSccProvider : Package,
	  IHistoryViewPackage,
	  IChangeSetExplorerViewProvider,
	  SChangeSetExplorerViewProvider,
	  IJazzScmSearchProvider,
	  ISearchViewProvider,
	  IScmFunctions,
	  IVsPersistSolutionProps,
	  IVsPersistSolutionOpts,
	  //Sandbox
	  IVsPackageDynamicToolOwner,
	  IFeedsListener,
	  ISandboxToolWindowProvider,
	  SSandboxToolWindowProvider,
	  // SCM
	  IVsShellPropertyEvents,
	  IRepositoryFileBrowserToolWindowProvider,
	  SRepositoryFileBrowserToolWindowProvider,
	  IDocumentOpenServiceProvider,
	  SDocumentOpenServiceProvider,
	  IRepositoryFileBrowserView,
	  IPendingChangesViewProvider,
	  IChangeSummaryViewProvider,
	  SChangeSummaryToolWindowProvider,
	  IPortEditorViewProvider,
      IGraphicalBaselineViewProvider,
	  IScriptingMediatorProvider
	{
		/**
		 * Register non-core menu contributions
		 *
		 * */
		void RegisterExternalMenuContributions()
		{
			// The configuration name that is passed to the loader; renaming it changes which set
			// of menu contributions gets read.
			String menu_filename = "Scm";
			MenuContributionsInitializer menus = new MenuContributionsInitializer(menu_filename);
			// The returned contributions are not kept here, so the call is made for what it does
			// while loading them.
			menus.GetMenuContributions();
		}

		/// <summary>
		/// Registers the filters offered in the pending-changes view.
		/// </summary>
		void RegisterPendingChangesFilters()
		{
			// Contributes the shared filters before the solution filter is built, so they are
			// registered first whenever this method runs.
			PendingChangesFilterProvider.ContributeFilters();
			// The instance is created only for what its constructor does and is dropped at once;
			// keeping no reference means nothing else in this class can reach it later.
			new ExcludeNonSolutionItemsFilter();
		}

		/// <summary>
		/// Public wrapper so callers holding this provider through its interfaces can ask for
		/// package services; it forwards straight to the Package implementation and adds no lookup
		/// of its own.
		/// </summary>
		public object GetService(Type serviceType)
		{
			return base.GetService(serviceType);
		}
	}
}
