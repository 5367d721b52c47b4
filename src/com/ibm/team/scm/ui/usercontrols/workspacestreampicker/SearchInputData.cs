/*
 * Holds the inputs that one picker search needs: the repository, which kinds to search, and the
 * cached workspace and stream entries. The full cached lists are stored, and each
 * CachedWorkspaceTargets or CachedStreamTargets read builds a fresh list of only the entries whose
 * repositoryUrl equals SearchRepository's URI, so changing SearchRepository changes what later
 * local searches see.
 */
using System.Collections.Generic;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.usercontrols.workspacestreampicker
{
	class SearchInputData
	{

		public SearchInputData(ITeamRepository repository,
			List<BasicWorkspaceDetails> cachedWorkspaceTargets, List<BasicWorkspaceDetails> cachedStreamTargets) : this(repository, false, false,
			cachedWorkspaceTargets, cachedStreamTargets)
		{
		}

		/// <summary>
		/// streamsOnly takes precedence when both flags are set, and neither flag gives COMMON;
		/// SearchRepository starts equal to Repository.
		/// </summary>
		public SearchInputData(ITeamRepository repository,
			bool streamsOnly, bool workspacesOnly,
			List<BasicWorkspaceDetails> cachedWorkspaceTargets, List<BasicWorkspaceDetails> cachedStreamTargets)
		{
			Repository = repository;
			SearchRepository = repository;
			StreamsOnly = streamsOnly;
			WorkspacesOnly = workspacesOnly;
			if (streamsOnly)
			{
				SelectionType = SelectionType.STREAM;
			}
			else if (workspacesOnly)
			{
				SelectionType = SelectionType.WORKSPACE;
			}
			else
			{
				SelectionType = SelectionType.COMMON;
			}

			cachedWorkspaceTargetMap = cachedWorkspaceTargets;
			cachedStreamTargetMap = cachedStreamTargets;
		}


		public ITeamRepository Repository { get; set; }
		public ITeamRepository SearchRepository { get; set; }

		private List<BasicWorkspaceDetails> cachedWorkspaceTargetMap;
		public List<BasicWorkspaceDetails> CachedWorkspaceTargets
		{
			get
			{
				// The list is rebuilt on every read, so callers get a copy they may alter without
				// touching the stored list; SearchRepository must be set before reading.
				List<BasicWorkspaceDetails> cachedWorkspaceTargets = new List<BasicWorkspaceDetails>();
				foreach (BasicWorkspaceDetails workspace in cachedWorkspaceTargetMap)
				{
					if (workspace.repositoryUrl == SearchRepository.ConnectionInfo.RepositoryURI)
					{
						cachedWorkspaceTargets.Add(workspace);
					}
				}
				return cachedWorkspaceTargets;
			}
		}

		private List<BasicWorkspaceDetails> cachedStreamTargetMap;
		public List<BasicWorkspaceDetails> CachedStreamTargets
		{
			get
			{
				List<BasicWorkspaceDetails> cachedStreamTargets = new List<BasicWorkspaceDetails>();
				foreach (BasicWorkspaceDetails stream in cachedStreamTargetMap)
				{
					if (stream.repositoryUrl == SearchRepository.ConnectionInfo.RepositoryURI)
					{
						cachedStreamTargets.Add(stream);
					}
				}
				return cachedStreamTargets;
			}
		}
		public bool StreamsOnly { get; set; }
		public bool WorkspacesOnly { get; set; }
		public SelectionType SelectionType { get; set; }
	}
}
