using System;
using System.Collections.Generic;

using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.core.operationrunner;

using com.ibm.team.process.client;
using com.ibm.team.process.common;

using com.ibm.team.plans.client;
using com.ibm.team.plans.client.wrappers;

using com.ibm.team.plans.resources;
using com.ibm.team.plans.util;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;

using com.ibm.team.vs.@internal.service.dto;

namespace com.ibm.team.plans.data 
{
	public class PlansTreeViewItem : TreeItem
	{
		public PlansTreeItemType Type { get; private set; }
		
		/// <summary>
		/// The sort attribute is set at construction and again whenever the name changes, so
		/// sorting always follows the current name.
		/// </summary>
		public PlansTreeViewItem(String name, PlansTreeItemType type, TreeItem parent) : base (name, null, parent, null)
		{
			Type = type;
			Overlay1 = null;
			// Runs after Type is set, so the sort attribute can depend on the item type.
			PlansUtil.SetSortAttribute(this);
		}
		
		public PlansTreeViewItem(String name, PlansTreeItemType type, TreeItem parent, Uri icon) : this(name, type, parent)
		{
			Icon = icon;
		}
		
		protected override void NameChanged()
		{
			PlansUtil.SetSortAttribute(this);
		}
					
		public Uri Overlay1 { get; set; }
	}

	/// <summary>
	/// Model utility class to get plans data in the tree view
	/// </summary>
	public class PlansTreeViewDataProvider
	{
		/// <summary>
		/// The project area for which this tree view has to be created
		/// </summary>
		private readonly ProjectAreaWorkingCopy projectArea;

		/// <summary>
		/// Development Lines and/or Team area nodes for the project area
		/// </summary>
		public List<TreeItem> PlansContributions
		{
			get;
			set;
		}
		
		/// <summary>
		/// Constructor for the class
		/// </summary>
		/// <param name="projectArea">ProjectArea workingcopy for which plans data has to be retrieved</param>
		public PlansTreeViewDataProvider(ProjectAreaWorkingCopy projectArea)
		{
			this.projectArea = projectArea;
			PlansContributions = null;
		}
		
		/// <summary>
		/// Gets the project area UUID
		/// </summary>
		/// <returns>Project area uuid or null</returns>
		public string ProjectAreaUUID
		{
			get
			{
				if (projectArea == null)
				{
					return null;
				}
				// Returns null rather than throwing when the provider was built without a project
				// area.
				return projectArea.DTO.ItemId;
			}
		}
		
		/// <summary>
		/// Return the tree view items for the root nodes
		/// </summary>
		/// <param name="name">Name of the tree item</param>
		/// <param name="type">Type of the tree item</param>
		/// <returns>Initialized root tree view item</returns>
		public PlansTreeViewItem GetRootItem(string name, PlansTreeItemType type)
		{
			return GetRootItem(name, type, null);
		}
		
		/// <summary>
		/// Return the tree view items for the root nodes
		/// </summary>
		/// <param name="name">Name of the tree item</param>
		/// <param name="type">Type of the tree item</param>
		/// <param name="parent">Parent tree item which owns this tree item</param>
		/// <returns>Initialized root tree view item</returns>
		public PlansTreeViewItem GetRootItem(string name, PlansTreeItemType type, TreeItem parent)
		{
			PlansTreeViewItem item = null;
			
			// Types not listed here leave item null, and callers that set Parent or Handle on the
			// result would throw.
			switch (type)
			{
				case PlansTreeItemType.PLANS_FOLDER:
					item = new PlansTreeViewItem(name, type, parent);
					item.Icon = PlansImageCollection.GetImageUri(PlansImageCollection.PLANS_DOMAIN);
					
					// Building a plans folder also builds its three fixed children, each of which
					// gets a lazy placeholder.
					AddPlansFolderItemChildren(item);
				
					break;
				
				case PlansTreeItemType.MY_CURRENT_PLANS:
				case PlansTreeItemType.CURRENT_PLANS:
				case PlansTreeItemType.ALL_PLANS:
					Uri imageURI = PlansImageCollection.GetImageUri(PlansImageCollection.PLANS_DOMAIN);
				
					item = new PlansTreeViewItem(name, type, parent, imageURI);
				
					AddTopPlansFolderItemChildren(item, type);
				
					break;
			
				case PlansTreeItemType.DEV_LINE:
				case PlansTreeItemType.ITERATION:
				case PlansTreeItemType.PLAN:
					item = new PlansTreeViewItem(name, type, parent);
					break;
			}
			
			return item;
		}
		
		/// <summary>
		/// Adds the children items for the plans tree node
		/// </summary>
		/// <param name="parent">Plans Tree parent item</param>
		public void AddPlansFolderItemChildren(TreeItem parent)
		{
			// Now add the child placeholders for MyPlans / CurrentPlans / AllPlans
			parent.Add(GetRootItem(PlansUIResources.MyCurrentPlansNode, PlansTreeItemType.MY_CURRENT_PLANS, parent));
			parent.Add(GetRootItem(PlansUIResources.CurrentPlansNode, PlansTreeItemType.CURRENT_PLANS, parent));
			parent.Add(GetRootItem(PlansUIResources.AllPlansNode, PlansTreeItemType.ALL_PLANS, parent));
		}
		
		/// <summary>
		/// Add the child placeholder to be populated on expansion of the node
		/// The child place holder added is an UnresolvedChildrenPlaceholderItem 
		/// </summary>
		/// <param name="parent">TreeItem node to which the children are added</param>
		/// <param name="type">Plan folder object type of the node</param>
		public void AddTopPlansFolderItemChildren(TreeItem parent, PlansTreeItemType type)
		{
			// Each top folder gets one placeholder whose provider fills the folder only when it is
			// expanded.
			switch(type)
			{
				case PlansTreeItemType.ALL_PLANS:
					UnresolvedChildrenPlaceholderItem allPlansUnresolvedChiled = new UnresolvedChildrenPlaceholderItem(parent);
					allPlansUnresolvedChiled.ChildrenProviders += GetDevelopmentLines;
					parent.Add(allPlansUnresolvedChiled);
					break;
				
				case PlansTreeItemType.MY_CURRENT_PLANS:
					UnresolvedChildrenPlaceholderItem myPlansUnresolvedChiled = new UnresolvedChildrenPlaceholderItem(parent);
					myPlansUnresolvedChiled.ChildrenProviders += GetMyCurrentPlans;
					parent.Add(myPlansUnresolvedChiled);
					break;
				
				case PlansTreeItemType.CURRENT_PLANS:
					UnresolvedChildrenPlaceholderItem currPlansUnresolvedChiled = new UnresolvedChildrenPlaceholderItem(parent);
					currPlansUnresolvedChiled.ChildrenProviders += GetCurrentPlans;
					parent.Add(currPlansUnresolvedChiled);
					break;
				
				default: return; // Do Nothing
			}
		}
		
		/// <summary>
		/// Adds the children items for the Dev Lines item in the plans tree - places holders for UnresolvedChildrenPlaceholderItem
		/// </summary>
		/// <param name="rootItem">Plans Tree parent item</param>
		public void AddDevLinesItemChildren(TreeItem rootItem)
		{
			UnresolvedChildrenPlaceholderItem unresolvedChiled = new UnresolvedChildrenPlaceholderItem(rootItem);
			unresolvedChiled.ChildrenProviders += GetDevelopmentLinesDetails;
			rootItem.Add(unresolvedChiled);
		}
		
		/// <summary>
		/// Adds the children items for the Iteration item in the plans tree - places holders for UnresolvedChildrenPlaceholderItem
		/// </summary>
		/// <param name="rootItem">Plans Tree parent item</param>
		public void AddIterationItemChildren(TreeItem rootItem)
		{
			UnresolvedChildrenPlaceholderItem unresolvedChiled = new UnresolvedChildrenPlaceholderItem(rootItem);
			unresolvedChiled.ChildrenProviders += GetIterationDetails;
			rootItem.Add(unresolvedChiled);
		}
		
		/// <summary>
		/// Background handler for: Retrieving the list of development lines that applies (filters) for the project area plans folder
		/// </summary>
		/// <param name="parent">Parent project area plans folder</param>
		/// <param name="monitor">Long running task monitor</param>
		/// <returns>List of treeitem's representing dev line node abd or designated team area node</returns>
		
		private List<TreeItem> GetDevelopmentLines(TreeItem parent, IProgressMonitor monitor)
		{
			// Total work is 100 but only 75 is reported, 25 of it through the sub-monitor, so
			// progress never reaches the end.
			monitor = ProgressMonitorUtil.BeginWork(monitor, PlansUIResources.FetchingPlansData, 100);
			
			ProjectAreaWorkingCopy projArea = PlansUtil.GetProjectArea(parent);
			
			List<TreeItem> treeItems = new List<TreeItem>();
			
			monitor.Worked(25);
			
			// projArea is not checked for null; a parent outside a project area throws here.
			List<PlanWrapper> allDevLines = PlansClient.DefaultInstance.
				GetDevelopmentLines(projArea.Parent, projArea.DTO.ItemId, new SubProgressMonitor(monitor, 25));
			
			monitor.Worked(25);

			List<PlansTreeViewItem> treeItemsToSort = new List<PlansTreeViewItem>(1);
			
			if (allDevLines != null)
			{				
				// Prepate UI TreeItems and add it to the PlansFolder root node
				foreach ( PlanWrapper wrapper in allDevLines )
				{

					PlansTreeViewItem developmentLineTreeViewItem = GetRootItem(wrapper.Label, PlansTreeItemType.DEV_LINE);
					developmentLineTreeViewItem.Parent = parent;
					developmentLineTreeViewItem.Handle = wrapper;
					developmentLineTreeViewItem.Icon = PlansUtil.GetImageURI(wrapper);
				
					// Each development line gets its own placeholder so its iterations are fetched
					// only on expansion.
					UnresolvedChildrenPlaceholderItem unresolvedChiled = new UnresolvedChildrenPlaceholderItem(developmentLineTreeViewItem);
					unresolvedChiled.ChildrenProviders += GetDevelopmentLinesDetails;
					developmentLineTreeViewItem.Add(unresolvedChiled);
				
					treeItemsToSort.Add(developmentLineTreeViewItem);
				}
			}
			
			// Items are sorted before being returned so the tree order does not depend on server
			// order.
			treeItemsToSort.Sort(new PlansTreeItemsComparator());

			treeItems.AddRange(treeItemsToSort.ToArray());		
			
			monitor.Worked(25);
			
			return treeItems;
		}
		
		
		/// <summary>
		/// Computes currently logged in contributor
		/// </summary>
		/// <param name="repository">Team repository</param>
		/// <returns>Currently logged in contributor ID</returns>
		/// <remarks>ContributorHandle will break on the eclipse plug-ins </remarks>
		public string GetCurrentUserID(ITeamRepository repository)
		{
			if (repository != null)
			{
				Contributor contributor = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository);

				if (contributor != null)
				{
					return contributor.ItemId;
				}
			}
			
			return null;
		}

		/// <summary>
		/// Background handler for: My Current Plans Folder in the Plans tree
		/// </summary>
		/// <param name="parent">Parent project area plans folder</param>
		/// <param name="monitor">Long running task monitor</param>
		/// <returns>List of treeitem's representing dev line node abd or designated team area node</returns>
		private List<TreeItem> GetMyCurrentPlans(TreeItem parent, IProgressMonitor monitor)
		{
			// Work totals 75: three steps of 25 here plus 25 inside the sub-monitor, so the
			// reported work exceeds the total.
			monitor = ProgressMonitorUtil.BeginWork(monitor, PlansUIResources.FetchingPlansData, 75);
			
			ProjectAreaWorkingCopy projArea = PlansUtil.GetProjectArea(parent);
			
			List<TreeItem> treeItems = new List<TreeItem>();
			
			monitor.Worked(25);
			
			// Step 1.a: Identify all the iterations from my current plans
			// Currently uses OOTB i.e. That is My Current Iteration is set to contributor/owners
			
			ICollection<PlanWrapper> currentIterations = PlansClient.DefaultInstance.
				GetMyCurrentPlans(projArea.Parent, GetCurrentUserID(projArea.Parent), projArea.DTO.ItemId, new SubProgressMonitor(monitor, 25));
			
			monitor.Worked(25);

			// Step 2: Compile a list of all the tree items for the given dev line and return it
			List<PlansTreeViewItem> treeItemsToSort = new List<PlansTreeViewItem>(1);
			
			if (currentIterations != null)
			{				
				// Prepate UI TreeItems and add it to the PlansFolder root node
				foreach ( PlanWrapper wrapper in currentIterations )
				{
					// Only iteration entries are expanded; plan entries at this level are dropped.
					if (wrapper.IsIteration)
					{
						// Filtering is off here, so every plan under these iterations is shown
						// regardless of team area.
						List<PlansTreeViewItem> childrentTreeItem = AddIterationNodes(parent, wrapper, wrapper.Label, projArea.Parent , false);
						
						foreach (PlansTreeViewItem pti in childrentTreeItem)
						{
							treeItemsToSort.Add(pti);
						}
					}
				}
				
				treeItemsToSort.Sort(new PlansTreeItemsComparator());

				treeItems.AddRange(treeItemsToSort.ToArray());				
			}
				
			monitor.Worked(25);
			
			return treeItems;
		}

		/// <summary>
		/// Background handler for: Current Plans Folder in the Plans tree
		/// </summary>
		/// <param name="parent">Parent project area plans folder</param>
		/// <param name="monitor">Long running task monitor</param>
		/// <returns>List of treeitem's representing dev line node abd or designated team area node</returns>
		private List<TreeItem> GetCurrentPlans(TreeItem parent, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, PlansUIResources.FetchingPlansData, 75);
			
			ProjectAreaWorkingCopy projArea = PlansUtil.GetProjectArea(parent);
			
			List<TreeItem> treeItems = new List<TreeItem>();
			
			monitor.Worked(25);
			
			// Step 1.a: Identify all the iterations from my current plans
			// Currently uses OOTB i.e. That is all Current Iterations for the project area
			
			ICollection<PlanWrapper> currIterations = PlansClient.DefaultInstance.
				GetCurrentPlans(projArea.Parent, projArea.DTO.ItemId, new SubProgressMonitor(monitor, 25));
			
			monitor.Worked(25);

			// Step 2: Compile a list of all the tree items for the given dev line and return it
			List<PlansTreeViewItem> treeItemsToSort = new List<PlansTreeViewItem>(1);
			
			if (currIterations != null)
			{				
				// Prepate UI TreeItems and add it to the PlansFolder root node
				foreach (PlanWrapper wrapper in currIterations)
				{
					if (wrapper.IsIteration)
					{
						List<PlansTreeViewItem> childrentTreeItem = AddIterationNodes(parent, wrapper, wrapper.Label, projArea.Parent, false);
						
						foreach (PlansTreeViewItem pti in childrentTreeItem)
						{
							treeItemsToSort.Add(pti);
						}
					}
				}
				
				treeItemsToSort.Sort(new PlansTreeItemsComparator());

				treeItems.AddRange(treeItemsToSort.ToArray());				
			}
				
			monitor.Worked(25);
			
			return treeItems;
		}
		
		#region Helper methods
		/// <summary>
		/// Background handler for expanding the dev line node and termed "Details" i.e. Retrieving this iteration plans under the given dev line
		/// </summary>
		/// <param name="parent">Parent dev line node</param>
		/// <param name="monitor">Long running task monitor</param>
		/// <returns>List of treeitem's representing iteration node</returns>
		private List<TreeItem> GetDevelopmentLinesDetails(TreeItem parent, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, PlansUIResources.FetchingPlansData, 50);
			
			PlanWrapper wrapper = parent.Handle as PlanWrapper;
			
			List<TreeItem> treeItems = new List<TreeItem>(1);
			
			monitor.Worked(10);
			
			// Only development line handles are expanded; other handles give an empty list.
			if (wrapper != null && wrapper.IsDevLine)
			{				
				ProjectAreaWorkingCopy projArea = PlansUtil.GetProjectArea(parent);
				
				// Use OOTB filter first to get the current iteration. Do filtering by team areas etc. here
				PlanWrapper devLineIterationWrapper = PlansClient.DefaultInstance.GetIterationTreeForDevLine(projArea.Parent, projArea.DTO.ItemId,
					wrapper.Label, wrapper.ItemID, true, new SubProgressMonitor(monitor, 40));
				
				if (devLineIterationWrapper != null)
				{
					// Plans under the development line are labelled with the development line's
					// own name.
					treeItems.AddRange(AddIterationNodes(parent, devLineIterationWrapper, parent.Name, projArea.Parent, false).ToArray());
				}
			}
			
			monitor.Worked(40);
			
			return treeItems;
		}
		
		/// <summary>
		/// Background handler for expanding the iteration node and termed "Details" i.e. Retrieves the next iteration node under the given iteration
		/// </summary>
		/// <param name="parent">Parent iteration (parent) node</param> 
		/// <param name="monitor">Long running task monitor</param>
		/// <returns>List of treeitem's representing child iteration node</returns>
		private List<TreeItem> GetIterationDetails(TreeItem parent, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, PlansUIResources.FetchingPlansData, 60);
			
			PlanWrapper iteration = parent.Handle as PlanWrapper;
			
			monitor.Worked(10);
			
			List<TreeItem> treeItems = new List<TreeItem>(1);
			
			if (iteration != null)
			{
				PlanWrapper wrapper = null;
				
				String devLineID = PlansUtil.GetDevLineId(parent);
				
				ProjectAreaWorkingCopy projArea = PlansUtil.GetProjectArea(parent);
				
				// With a development line ancestor, plans come from that line; otherwise, as under
				// the current plans folders, the current iteration plans are used. Both calls cap
				// the result at 200.
				if (!String.IsNullOrEmpty(devLineID))
				{
					wrapper = PlansClient.DefaultInstance.GetIterationPlans(projArea.Parent, 200, projArea.DTO.ItemId, devLineID, iteration.Label,
						iteration.ItemID, new SubProgressMonitor(monitor, 50));
				}
				else
				{
					wrapper = PlansClient.DefaultInstance.GetCurrentIterationPlans(projArea.Parent, 200, projArea.DTO.ItemId, iteration.Label, iteration.ItemID,
					                                                               new SubProgressMonitor(monitor, 50));	
				}
				
				if (wrapper != null)
				{
					// Filtering by team area is applied only here, when expanding an iteration.
					treeItems.AddRange(AddIterationNodes(parent, wrapper, parent.Name, projArea.Parent, true).ToArray());
				}
			}
			
			monitor.Worked(50);
			
			return treeItems;
		}
		
		/// <summary>
		/// Recursively add iteration nodes to the given parent node
		/// Includes handling of: Iteration and Plan types
		/// Also, includes the TANFILTER applicablity where the plans are filtered depending on the associated team areas (with the given configuration)
		/// </summary>
		/// <param name="rootItem">Root tree Item to which the iteration node has to be appended</param>
		/// <param name="rootWrapper">Root tree wrapper which caontains the iteration node</param>
		/// <param name="parentName">Name shown in brackets after each plan name</param>
		/// <param name="repository">Team Repository</param>
		/// <param name="applyFilter">Indicates if TANFILTER is applicable for the context</param>
		/// <returns>List of child nodes representing iteration and plan</returns>
		private List<PlansTreeViewItem> AddIterationNodes(TreeItem rootItem, PlanWrapper rootWrapper, String parentName, ITeamRepository repository, bool applyFilter)
		{
			// A wrapper with no children gives an empty list and the filter manager is not
			// consulted.
			if (rootWrapper.HasChildren)
			{
				TANFilterManager tanFilterMgr = TANFilterManager.GetInstance();
				
				List<PlansTreeViewItem> treeItems = new List<PlansTreeViewItem>(1);
				
				IList<String> includeFilters = new List<String>();
				
				IList<String> excludeFilters = new List<String>();
				
				if (applyFilter)
				{
					// The filter lists are loaded once per call and reused for every child plan.
					tanFilterMgr.GetFilteredProcessAreas(repository, out includeFilters, out excludeFilters, new NullProgressMonitor());
				}
				
				foreach (PlanWrapper wrapper in rootWrapper.GetChildren())
				{
					// Child iterations get their own placeholder, so deeper levels load lazily,
					// one level per expansion.
					if (wrapper.IsIteration)
					{
						PlansTreeViewItem treeItem = GetRootItem(wrapper.Label, PlansTreeItemType.ITERATION);
						treeItem.Parent = rootItem;
						treeItem.Handle = wrapper;
						
						treeItem.Icon = PlansUtil.GetImageURI(wrapper);
					
						treeItems.Add(treeItem);
					
						AddIterationItemChildren(treeItem);
					}
					else if (wrapper.IsPlan)
					{
						// Iterations are never filtered; only plans are tested against the team
						// area include and exclude lists.
						if (applyFilter == false || tanFilterMgr.ShouldNotFilter(wrapper.OwningProcessAreaID, includeFilters, excludeFilters))
						{
							// Plan names carry the parent name in brackets, for example "Sprint
							// Plan [Release 1]", which tells plans with the same label apart when
							// listed together.
							String name = String.Format("{0} [{1}]", wrapper.Label, parentName);
							
							PlansTreeViewItem treeItem = GetRootItem( name , PlansTreeItemType.PLAN);
							treeItem.Parent = rootItem;
							treeItem.Handle = wrapper;
						
							treeItem.Icon = PlansUtil.GetImageURI(wrapper);
						
							treeItems.Add(treeItem);
						}
					}
				}
	
				treeItems.Sort(new PlansTreeItemsComparator());
				return treeItems;
			}
			
			return new List<PlansTreeViewItem>(1);
		}
		
		/// <summary>
		/// Clears the data that has been currently cached.
		/// </summary>
		public void ClearData()
		{
			// Only clears the cached list; tree items already built are not touched.
			PlansContributions = null;
		}
		
		#endregion
	}
}
