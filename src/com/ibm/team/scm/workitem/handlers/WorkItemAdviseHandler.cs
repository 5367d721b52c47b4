namespace com.ibm.team.scm.workitem.handlers
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Text.RegularExpressions;
	using System.Windows;
	using System.Windows.Threading;
	using System.Xml;
	using com.ibm.team.filesystem.rest.client.core;
	using com.ibm.team.filesystem.ui.util;
	using com.ibm.team.foundation.core.operationrunner;
	using com.ibm.team.foundation.ui;
	using com.ibm.team.foundation.ui.operationrunner;
	using com.ibm.team.process.ui.teamadvisor.events;
	using com.ibm.team.process.ui.teamadvisor.util;
	using com.ibm.team.repository.client.internalimpl;
	using com.ibm.team.repository.common;
	using com.ibm.team.RTC.NET.diagnostic;
	using com.ibm.team.scm.workitem.util;
	using com.ibm.team.workitem.ui.utils;

	/// <summary>
	/// Team Advisor Handler implementations for SCM WorkItem
	/// </summary>
	public class WorkItemAdviseHandler
	{
		private const string REQUIRE_WI_APPROVAL_PROBLEM_ID = "require-workitem-approval-errors";
		private const string REPOSITORY_UUID_KEY = "repository-uuid";
		private const string WORKITEM_UUID_KEY = "work-item-uuid";
		private const string WORKITEM_NUMBER_KEY = "work-item-number";
		/// <summary>
		/// Default Constructor
		/// </summary>
		public WorkItemAdviseHandler()
		{
			// The mediator holds these handlers and never releases them. Each new instance adds
			// another subscription, so creating two would handle every event twice.
			TeamAdvisorEventMediator.DefaultInstance.NewActionAdvises += NewActionAdvises;
			TeamAdvisorEventMediator.DefaultInstance.DescriptionLinkClick += AdviseDescriptionLinkClick;
		}

		/// <summary>
		/// Handle the new action actions
		/// </summary>
		/// <param name="sender">Mediation object</param>
		/// <param name="e">AdviseActionEventArgs event args</param>
		private static void NewActionAdvises(Object sender, AdviseActionEventArgs e)
		{
			if (InterestedAdvise(e.Data))
			{
				// The action is offered only for advice about required work-item approval, and the
				// callback receives that advice's xml.
				e.ActionInfo.Add(new AdviseActionEventArgs.ActionData(WorkItemUIResourceUtil.OpenWorkItems, OpenWorkItems));
			}
		}

		/// <summary>
		/// Handle the description link click for work item links. Resolves the repository in the worker thread
		/// and opens the work items given in the link arguments.
		/// </summary>
		/// <param name="sender">Mediation object</param>
		/// <param name="e">DescriptionLinkEventArgs event args</param>
		private void AdviseDescriptionLinkClick(Object sender, DescriptionLinkEventArgs e)
		{
			// Links with any other key are left for other handlers.
			if (AmlConstants.WORKITEM_PARM_TAG.Equals(e.Key))
			{
				// The progress viewer binds to the dispatcher of the thread raising the click, so
				// status updates post back to that thread.
				IProgressViewer progressViewer = new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, WorkItemUIResourceUtil.OpenWorkItems);
				OperationRunner<DescriptionLinkEventArgs, String> runner = new OperationRunner<DescriptionLinkEventArgs, String>(progressViewer);

				runner.Run(ExecuteGetRepository, e, ShowWorkItems);
			}
		}

		/// <summary>
		/// Callback of the open work items action. Opens the work items listed in the advice xml data.
		/// </summary>
		/// <param name="repositoryurl">repository url where the work item exists</param>
		/// <param name="xmldata">xml data</param>
		private static void OpenWorkItems(String repositoryurl, String xmldata)
		{
			IProgressViewer progressViewer = new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, WorkItemUIResourceUtil.OpenWorkItems);
			OperationRunner<List<IDictionary<String, String>>, IDictionary<String, String>> runner = new OperationRunner<List<IDictionary<String, String>>, IDictionary<String, String>>(progressViewer);

			runner.Run(ExecuteGetRepository, GetActionData(xmldata), ShowWorkItems);
		}

		/// <summary>
		/// Execute in the worker thread for the repository object based on repository uuid value in the args values
		/// </summary>
		/// <param name="args">Participating Arguments</param>
		/// <param name="monitor">Active Monitor</param>
		/// <returns>Repository_uri</returns>
		private static string ExecuteGetRepository(DescriptionLinkEventArgs args, IProgressMonitor monitor)
		{
			// The work budget is 50, and the single repository lookup consumes 25 of it.
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUIResourceUtil.FetchingRepositories, 50);
			try
			{
				String repository_uuid = null;
				if (args != null && args.ArgMap != null && args.ArgMap.TryGetValue(AmlConstants.REPOSITORY_KEY, out repository_uuid))
				{
					TeamRepositoryDTO repositoryTeam = FilesystemRepositoryUtils.GetRepositoryByUUID(repository_uuid, new SubProgressMonitor(monitor, 25));
					if (repositoryTeam != null)
					{
						return repositoryTeam.RepositoryURI;
					}
				}
			}
			finally
			{
				monitor.Done();
			}
			// A null result makes ShowWorkItems skip opening. This happens when the args have no
			// repository key or the uuid does not resolve.
			return null;
		}


		/// <summary>
		/// Execute in the worker thread for the map repository_uuids to repository_uris based on repository uuid values in the work item list
		/// </summary>
		/// <param name="workItemList">repository uuid and work item id pairs</param>
		/// <param name="monitor">Active Monitor</param>
		/// <returns>Map of key-repository_uuids and values-repository_uris</returns>
		private static IDictionary<String, String> ExecuteGetRepository(List<IDictionary<String, String>> workItemList, IProgressMonitor monitor)
		{
			// The budget of 105 covers the 100 divided across items by the lookups below.
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUIResourceUtil.FetchingRepositories, 105);
			try
			{
				// An empty or null list returns null from the finally path, and ShowWorkItems then
				// opens nothing.
				if (workItemList != null && workItemList.Count > 0)
				{
					// maximum size
					int size = workItemList.Count;
					// remove any duplicates
					Dictionary<String, String> repoMap = new Dictionary<String, String>(size);
					String repository_uuid;
					foreach (IDictionary<String, String> itemMap in workItemList)
					{
						// A missing key sets repository_uuid to null, so that item is skipped by
						// the check below.
						itemMap.TryGetValue(REPOSITORY_UUID_KEY, out repository_uuid);
						if (!String.IsNullOrEmpty(repository_uuid))
						{
							TeamRepositoryDTO repositoryTeam = FilesystemRepositoryUtils.GetRepositoryByUUID(repository_uuid, new SubProgressMonitor(monitor, 100 / size));
							// The share is integer division of 100 by the number of items. For
							// example, 3 items give 33 each. More than 100 items give 0, so
							// progress does not advance.
							if ((repositoryTeam != null) && (!repoMap.ContainsKey(repository_uuid)))
							{
								repoMap[repository_uuid] = repositoryTeam.RepositoryURI;
							}
							monitor.Worked(100 / size);
						}
					}
					return repoMap;
				}
			}
			finally
			{
				monitor.Done();
			}
			return null;
		}

		/// <summary>
		/// Execute the common models rendering part based on the attributes value of "repository_url" and "uuids"
		/// </summary>
		/// <param name="args">Participating Arguments</param>
		/// <param name="repoURI">repository_uri</param>
		/// <param name="iscanceled">cancelled status</param>
		/// <param name="exception">Operation Exception</param>
		private static void ShowWorkItems(DescriptionLinkEventArgs args, String repoURI, Boolean iscanceled, Exception exception)
		{
			// cancel operation
			if (iscanceled)
			{
				return;
			}

			// exception handling
			if (exception != null)
			{
				// Execution continues after the dialog. Work items are opened only if a repository
				// URI was still returned.
				ExceptionHandler.DisplayExceptionInDialog(null, WorkItemUIResourceUtil.OpenWorkItems, WorkItemUIResourceUtil.ErrorOpenWorkItem, exception);
			}

			if (args != null && args.ArgMap != null && !String.IsNullOrEmpty(repoURI))
			{
				try
				{
					// repository is defined
					String uuidsString;
					// The repository is obtained before the uuids are read. If it throws, the
					// error is only traced and no dialog is shown.
					ITeamRepository repositoryTeam = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repoURI);
					if (args.ArgMap.TryGetValue(AmlConstants.UUIDS_KEY, out uuidsString))
					{
						// Leading or trailing whitespace in the value produces empty entries in
						// the array.
						String[] uuids = Regex.Split(uuidsString, "\\s+");
						WorkItemsUIUtil.OpenWorkItems(null, uuids, repositoryTeam);
					}
				}
				catch (Exception ex)
				{
					RTCTrace.Msg(TraceLevel.Error, String.Format("Error opening WorkItem: Repository {0} from team advisor {1}", repoURI, ex));
				}
			}
		}

		/// <summary>
		/// Show WorkItems from the repository work item map using repository uuid to uri map
		/// </summary>
		/// <param name="workItemList">repository uuid and work item id pairs</param>
		/// <param name="repoMap">Repository uuid to uri map</param>
		/// <param name="iscanceled">cancelled status</param>
		/// <param name="exception">Operation Exception</param>
		private static void ShowWorkItems(List<IDictionary<String, String>> workItemList, IDictionary<String, String> repoMap, Boolean iscanceled, Exception exception)
		{
			// cancel operation
			if (iscanceled)
			{
				return;
			}

			// exception handling
			if (exception != null)
			{
				// Execution continues after the dialog. Only items whose repository is in repoMap
				// are opened.
				ExceptionHandler.DisplayExceptionInDialog(null, WorkItemUIResourceUtil.OpenWorkItems, WorkItemUIResourceUtil.ErrorOpenWorkItem, exception);
			}
			// open work item
			if (workItemList != null && repoMap != null)
			{
				foreach(IDictionary<String, String> itemMap in workItemList)
				{
					String workItemNumber = null;
					String repository_uri = null;
					try {
						// repository is defined
						workItemNumber = itemMap[WORKITEM_NUMBER_KEY];
						// If the item's repository was not resolved, the indexer throws
						// KeyNotFoundException. If the number is not an integer, int.Parse throws
						// FormatException. Both are caught per item, so the remaining items still
						// open.
						repository_uri = repoMap[itemMap[REPOSITORY_UUID_KEY]];
						ITeamRepository repositoryTeam = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repository_uri);
						WorkItemsUIUtil.OpenWorkItem(int.Parse(workItemNumber), repositoryTeam);
					}
					catch (Exception ex)
					{
						RTCTrace.Msg(TraceLevel.Error, String.Format("Error opening WorkItem: {0} Repository {1} from team advisor {2}", workItemNumber, repository_uri, ex));
					}
				}
			}
		}

		/// <summary>
		/// Get the work item data of the advice from the xml data.
		/// </summary>
		/// <param name="xmlData">xml data</param>
		/// <returns>Data List or null</returns>
		private static List<IDictionary<String, String>> GetActionData(String xmlData)
		{
			if (!String.IsNullOrEmpty(xmlData))
			{
				XmlDocument doc = new XmlDocument();
				// A null resolver stops the document from fetching external DTDs or entities while
				// it parses advice data.
				doc.XmlResolver = null;
				// Malformed xml throws XmlException here. This runs on the calling thread before
				// the runner starts, so the exception reaches the action caller rather than the
				// error dialog.
				doc.InnerXml = xmlData;
				// Only top-level nodes are searched, and the first matching element wins.
				foreach (Object subNode in doc.ChildNodes)
				{
					XmlElement subElement;
					if ((subElement = subNode as XmlElement) != null && REQUIRE_WI_APPROVAL_PROBLEM_ID.Equals(subElement.Name))
					{
						return GetAttributes(subElement);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Get attributes from the element in the form of List of Dictionary of key, value pair
		/// Key is element attribute name and value is element attribute value
		/// [ 
		/// {key1=value1, key2=value2},
		/// {key1=value1, key2=value2},
		/// {key1=value1, key2=value2}
		/// ]
		/// </summary>
		/// <param name="element">XML Element</param>
		/// <returns>List of Attributes</returns>
		private static List<IDictionary<String, String>> GetAttributes(XmlElement element)
		{
			if (element != null)
			{
				List<IDictionary<String,String>> result = new List<IDictionary<String, String>>(element.ChildNodes.Count);
				foreach (Object childNode in element.ChildNodes)
				{
					XmlElement child;
					if ((child = childNode as XmlElement) != null)
					{
						String uuid = child.GetAttribute(WORKITEM_UUID_KEY);
						String number = child.GetAttribute(WORKITEM_NUMBER_KEY);
						// Children missing either attribute are dropped, so the list can be empty.
						if (!String.IsNullOrEmpty(number) && !String.IsNullOrEmpty(uuid))
						{
							Dictionary<String, String> attributes = new Dictionary<String, String>(3);
							attributes[WORKITEM_UUID_KEY] = uuid;
							attributes[WORKITEM_NUMBER_KEY] = number;
							// Every work item takes its repository uuid from the parent element.
							// If that attribute is absent, the value is an empty string. The
							// lookup then skips it, and opening the item fails and is traced.
							attributes[REPOSITORY_UUID_KEY] = element.GetAttribute(REPOSITORY_UUID_KEY);
							result.Add(attributes);
						}
					}
				}
				return result;
			}
			return null;
		}

		/// <summary>
		/// to check if the advise matches the interested advise by key
		/// </summary>
		/// <param name="xmlData">xml data</param>
		/// <returns>boolean result</returns>
		private static Boolean InterestedAdvise(String xmlData)
		{
			String problemId = ScmWorkItemUtil.GetAdviceProblemId(xmlData);
			// If no problem id is found, the comparison is simply false and no action is offered.
			return REQUIRE_WI_APPROVAL_PROBLEM_ID.Equals(problemId);
		}
	}
}
