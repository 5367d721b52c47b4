/*
 * Holds progress state in public fields. With no Name or Order set, each field is written under
 * its own name in alphabetical order: cancelled, progress, subTask, taskName.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.filesystem {
	[DataContract()]
	public class ProgressMonitorDTO : com.ibm.team.foundation.dtos.IParameterWrapper {
		[DataMember()]
		public string taskName;
		[DataMember()]
		public string subTask;
		[DataMember()]
		public bool cancelled;
		[DataMember()]
		public double progress;
	}
}
