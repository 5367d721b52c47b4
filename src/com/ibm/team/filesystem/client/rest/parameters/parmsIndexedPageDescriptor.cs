/*
 * Describes one page of an indexed list for a workspace and component: page size and starting
 * index, plus total size and sync time. pageSize is an int while the other three are longs; all
 * start null.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsIndexedPageDescriptor")]
	public class ParmsIndexedPageDescriptor : IValidatingParameterWrapper
	{
		public ParmsWorkspace workspace = null;
		public string componentId = null;
		public System.Nullable<int> pageSize = null;
		public System.Nullable<long> startingIndex = null;
		public System.Nullable<long> totalSize = null;
		public System.Nullable<long> syncTime = null;
	}
}
