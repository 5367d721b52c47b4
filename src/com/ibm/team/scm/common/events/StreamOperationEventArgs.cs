using System;
using System.Collections.Generic;
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.common.events {

	/// <summary>
	/// Event arg of the stream events of the ScmEventMediator. It carries either the stream (and
	/// for a created stream the components it was created with), or only the repository and id of
	/// a stream whose structure changed; the other fields are then null.
	/// </summary>
	public class StreamOperationEventArgs : EventArgs {

		public readonly StreamWorkingCopy stream;
		public readonly List<ComponentWorkingCopy> components;

		public readonly ITeamRepository repository;
		public readonly string streamId;

		public StreamOperationEventArgs(StreamWorkingCopy stream)
			: this(stream, null) {
		}

		public StreamOperationEventArgs(StreamWorkingCopy stream, List<ComponentWorkingCopy> components) {
			this.stream = stream;
			this.components = components;
		}

		public StreamOperationEventArgs(ITeamRepository repository, string streamId) {
			this.repository = repository;
			this.streamId = streamId;
		}
	}
}
