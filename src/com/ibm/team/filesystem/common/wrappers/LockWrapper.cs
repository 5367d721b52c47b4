/*
 * Holds a file lock's identity: the repository URL, the file's item id and name, the component and
 * stream item ids, and optionally the contributor holding the lock. All of these are set at
 * construction and exposed read-only.
 */
#region Using Directives

using com.ibm.team.scm.common;
using com.ibm.team.foundation.core.wrappers;
using System;
using com.ibm.team.scm.common.wrappers;

#endregion

namespace com.ibm.team.filesystem.common.wrappers
{
	public class LockWrapper : Wrapper
	{
		/// <summary>
		/// These fields are assigned only in the constructors, so a lock's identity never changes
		/// after it is created.
		/// </summary>
		private readonly string repositoryUrl;
		private readonly String fileItemId;
		private readonly String fileName;
		private readonly String componentItemId;
		private readonly String streamItemId;
		private readonly String contributorItemId;

		/// <summary>
		/// The repository URL and the file, component and stream ids are checked with
		/// AssertNotNullOrEmpty. The file name is not checked, and with this overload the
		/// contributor stays null.
		/// </summary>
		public LockWrapper(String repositoryUrl, String fileItemId, String fileName, String componentItemId, String streamItemId) : base()
		{
			AssertNotNullOrEmpty("repositoryUrl", repositoryUrl);
			AssertNotNullOrEmpty("fileItemId", fileItemId);
			AssertNotNullOrEmpty("componentItemId", componentItemId);
			AssertNotNullOrEmpty("streamItemId", streamItemId);
			this.repositoryUrl = repositoryUrl;
			this.fileItemId = fileItemId;
			this.fileName = fileName;
			this.componentItemId = componentItemId;
			this.streamItemId = streamItemId;
		}
		/// <summary>
		/// A lock with the contributor who holds it.
		/// </summary>
		public LockWrapper(String repositoryUrl, String fileItemId, String fileName, String componentItemId, String streamItemId, String contributorItemId)
			: this(repositoryUrl, fileItemId, fileName, componentItemId, streamItemId)
		{
			this.contributorItemId = contributorItemId;
		}

		public override string RepositoryURL
		{
			get
			{
				return repositoryUrl;
			}
		}
		public String FileItemId
		{
			get
			{
				return fileItemId;
			}
		}

		public String FileName
		{
			get
			{
				return fileName;
			}
		}

		public String ComponentItemId
		{
			get
			{
				return componentItemId;
			}
		}

		public String StreamItemId
		{
			get
			{
				return streamItemId;
			}
		}

		/// <summary>
		/// The item id of the contributor holding the lock; null when it was not given.
		/// </summary>
		public String ContributorItemId
		{
			get
			{
				return contributorItemId;
			}
		}

	}
}
