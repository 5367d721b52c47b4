/*
 * Holds the inputs for fetching consolidated change-set path reports: the view model, the
 * repository, and a context given by type id, id and name, all fixed at construction. It also
 * holds the fetched report list, which starts as null and can only be set from inside this
 * assembly.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.changesummary.view;
using com.ibm.team.repository.common;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.filesystem.changesummary.data
{
	public class ParmsGetConsolidatedChangesPathReport
	{
		public ChangeSummaryViewModel Model
		{
			get; private set;
		}
		public ITeamRepository Repository
		{
			get; private set;
		}
		public String ContextTypeId
		{
			get; private set;
		}
		public String ContextId
		{
			get; private set;
		}
		public String ContextName
		{
			get; private set;
		}
		/// <summary>
		/// Stays null until the fetch step fills it, so readers must check for null.
		/// </summary>
		public List<ScmConsolidatedChangeSetsPathReport> ConsolidatedChangesPathReports
		{
			internal set; get;
		}

		public ParmsGetConsolidatedChangesPathReport(ChangeSummaryViewModel model, ITeamRepository repository, string contextTypeId, string contextId, string contextName)
		{
			Model = model;
			Repository = repository;
			ContextTypeId = contextTypeId;
			ContextId = contextId;
			ContextName = contextName;
			ConsolidatedChangesPathReports = null;
		}
	}
}
