using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.core
{
/// <summary>
/// Remote object that provides state of a particular component hierarcy tree which is bound to concrete component baseline.
/// <p>
/// <b>This class is NOT supposed to be instantiated or sub-classed by client code!</b>
/// </p>
/// </summary>
/// <seealso cref="IWorkspaceRestService#createSnapshot(WorkspaceHandleDTO baseRef, SnapshotDescriptorDTO snapshotDescriptor, SubmonitorDTO monitorRef, com.ibm.team.workitem.common.WorkItemOperation operation)">
/// Description of each ComponentHierarchyDTO
/// <li>workspaceItemId : Item id of the workspace which stream stream owns the component
/// @noinstantiate This class is not intended to be instantiated by clients.
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.core")]
public class ComponentHierarchyDTO : HierarchyDTO 
{
    /// <summary>
    /// Item id of the workspace or stream that owns the component.
    /// </summary>
    [DataMember(Name="workspaceItemId", Order=1)]
    public string WorkspaceItemId { get; set; }

    /// <summary>
    /// Nested components reuse this type; guard recursion using the inherited cycle flags.
    /// </summary>
    [DataMember(Name="subcomponents", Order=2)]
    public ComponentHierarchyDTO[] Subcomponents { get; set; }

    /// <summary>
    /// Shows whether the component is part of the workspace being described.
    /// </summary>
    [DataMember(Name="inWorkspace", Order=3)]
    public bool InWorkspace { get; set; }
}
}
