using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.core
{
/// <summary>
/// Remote object that provides state of a particular hierarcy tree related to a component, baseline,or change set.
/// <p>
/// <b>This class is NOT supposed to be instantiated or sub-classed by client code!</b>
/// </p>
/// </summary>
/// <seealso cref="IWorkspaceRestService#changeSetHierarchy(List{Reference} changeSets, boolean addToWorkspace)">
/// Description of each consistance HierarchyDTO
/// <li>accessible : Indicates whether or not current client can access the hierarchy item's details
/// <li>componentItemId : Item id of the component which contains the scm hierarchy item
/// <li>ancestorPath : Path from the root of the hierarchy item to the parent of the hierarchy item
/// <li>branchContainsCycles : Indicates whether or not the branch containing the hierarchy item has any subbase line cycles Some hierarchy relationships can cause infinite tree expansion. If set to true, the branch under the item contains cycles. If false, the branch does not have cycles and the entire tree can be expanded without being concerned about cycles. (Note that the inCycle value of false does not imply that the item is not contained in cycles. The item could have a child which is a member of a subbaseline and the cyclical reference only occurs as the child expands leading to the self-reference.)
/// <li>inCycle : Indicate whether or not the hierarchy item has any subbaseline cycles Some hierarchy relationships can cause infinite tree expansion. If set to true, expanding this hierarchy item could lead to an infinite tree. If false, this hierarchy item is not involved in cycles and the tree expanded from this item will not include any cycles.
///                 With problems that can occur from having an infinite hierarchy tree, there is inCycle attribute in hierarchy item information (scm:subbaselines, scm:changeSets, scm:components).
/// <li>name : Name of component or hierarchy item
/// <li>root : Indicate whether the hierarchy item is hierarchy tree
/// </ul>
/// @noinstantiate This class is not intended to be instantiated by clients.
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.core")]
public class HierarchyDTO : Value 
{
    /// <summary>
    /// Base of both baseline and component trees; derived classes add their child arrays and rely
    /// on these flags to stop expansion.
    /// </summary>
    [DataMember(Name="name", Order=1)]
    public string Name { get; set; }

    /// <summary>
    /// Segments run from the hierarchy root to the parent of this item, so a root item has an empty
    /// or null path.
    /// </summary>
    [DataMember(Name="ancestorPath", Order=2)]
    public string[] AncestorPath { get; set; }

    [DataMember(Name="root", Order=3)]
    public bool Root { get; set; }

    /// <summary>
    /// False means the whole branch below can be expanded without cycle checks; true means
    /// expansion needs a visited set.
    /// </summary>
    [DataMember(Name="branchContainsCycles", Order=4)]
    public bool BranchContainsCycles { get; set; }

    /// <summary>
    /// InCycle false does not make the item cycle free below it; a child inside a subbaseline can
    /// still lead back to this item, so check BranchContainsCycles too.
    /// </summary>
    [DataMember(Name="inCycle", Order=5)]
    public bool InCycle { get; set; }

    [DataMember(Name="componentItemId", Order=6)]
    public string ComponentItemId { get; set; }

    /// <summary>
    /// When false the client may not read the item's details, so other members may be empty.
    /// </summary>
    [DataMember(Name="accessible", Order=7)]
    public bool Accessible { get; set; }
}
}
