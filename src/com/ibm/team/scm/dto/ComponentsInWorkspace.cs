using System.Runtime.Serialization;
namespace com.ibm.team.scm.dto
{
	/// <summary>A class to represent a workspace and its list of components. This class is returned by the   findComponents method of IScmService</summary>
	[DataContract(Name = "ComponentsInWorkspace", Namespace = "com.ibm.team.scm.dto")]
	public class ComponentsInWorkspace : com.ibm.team.repository.dtos.Value
	{
		private IWorkspaceHandle _workspace;
		/// <summary>
		/// These are the component handles for the single workspace above.
		/// </summary>
		private IComponentHandle[] _components;

		[DataMember(Name = "workspace", Order = 1)]
		public  IWorkspaceHandle Workspace
		{
			get
			{
				return _workspace;
			}
			set
			{
				_workspace = value;
			}
		}

		[DataMember(Name = "components", Order = 2)]
		public  IComponentHandle[] Components
		{
			get
			{
				return _components;
			}
			set
			{
				_components = value;
			}
		}

	}
}
