using  com.ibm.team.repository.dtos;
using System.Runtime.Serialization;


namespace com.ibm.team.filesystem.rest.client.core
{
/// <summary>
/// Remote object that provides state of a particular IShare, that is a share of a particular
/// sub-hierarchy of versionable items into the sandbox.
/// <p>
/// <b>This class is NOT supposed to be instantiated or sub-classed by client code!</b>
/// </p>
/// </summary>
/// <created>September 7, 2007</created>
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.core")]
public class ShareDTO : Value 
{
    /// <summary>
    /// Context is a workspace or a stream, as IsWorkspaceContext shows; ContextName is only for
    /// display.
    /// </summary>
    [DataMember(Name="componentItemId", Order=1)]
    public string ComponentItemId { get; set; }

    [DataMember(Name="componentName", Order=2)]
    public string ComponentName { get; set; }

    [DataMember(Name="contextItemId", Order=3)]
    public string ContextItemId { get; set; }

    [DataMember(Name="contextName", Order=4)]
    public string ContextName { get; set; }

    [DataMember(Name="isWorkspaceContext", Order=5)]
    public bool IsWorkspaceContext { get; set; }

    /// <summary>
    /// Share path made of segments; SandboxPath holds the sandbox root it is relative to.
    /// </summary>
    [DataMember(Name="path", Order=6)]
    public PathDTO Path { get; set; }

    [DataMember(Name="repositoryId", Order=7)]
    public string RepositoryId { get; set; }

    [DataMember(Name="rootVersionableItemId", Order=8)]
    public string RootVersionableItemId { get; set; }

    [DataMember(Name="rootVersionableItemType", Order=9)]
    public string RootVersionableItemType { get; set; }

    [DataMember(Name="sandboxPath", Order=10)]
    public string SandboxPath { get; set; }

    /// <summary>
    /// True when the share is loaded under a different name than its root item, so Path may not
    /// match the item name.
    /// </summary>
    [DataMember(Name="isLoadedWithAnotherName", Order=11)]
    public bool IsLoadedWithAnotherName { get; set; }
}
}
