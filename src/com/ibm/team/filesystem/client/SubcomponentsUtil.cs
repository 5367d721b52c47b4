using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.scm;
using com.ibm.team.scm.common;
using System.Collections.Generic;
using Diag = com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.client
{
  /// <summary>
  /// Static helpers that turn server component data into a nested tree of working copies and then
  /// walk that tree. A tree may hold the same component at several nodes, and may hold
  /// MissingComponentWorkingCopy nodes for ids the hierarchy names but the component list lacks.
  /// </summary>
  public class SubcomponentsUtil
  {
    /// <summary>
    /// For creating HierarchicalComponentWorkingCopies from WorkspaceComponentDTO and ComponentHierarchyDTO
    /// </summary>
    public static List<IHierarchicalComponentWorkingCopy> CreateComponentHierarchy(ITeamRepository repository, Workspace workspace,
      IList<WorkspaceComponentDTO> components, IList<ComponentHierarchyDTO> hierarchy)
    {
      List<IHierarchicalComponentWorkingCopy> components1 = new List<IHierarchicalComponentWorkingCopy>();
      // A null or empty hierarchy means a flat list. Every component becomes a root with no parent
      // or children, and a null or empty component list gives an empty result.
      if (hierarchy == null || hierarchy.Count == 0)
      {
        //No nested components, just iterate through the list of components, simple case
        if (components != null && components.Count > 0)
          foreach (WorkspaceComponentDTO component in components)
          {
            // CreateWorkingCopy returns null when a component has no baseline. That null is
            // dropped here, as in the nested case.
            HierarchicalComponentWorkingCopy workingCopy = SubcomponentsUtil.CreateWorkingCopy(repository, workspace, component, (List<IHierarchicalComponentWorkingCopy>) null, (ComponentHierarchyDTO) null);
            if (workingCopy != null)
              components1.Add((IHierarchicalComponentWorkingCopy) workingCopy);
          }
      }
      else
      {
        // The id-to-DTO map keeps the first DTO seen for each ItemId, so a duplicate id in the
        // list cannot make Dictionary.Add throw.
        Dictionary<string, WorkspaceComponentDTO> dictionary = new Dictionary<string, WorkspaceComponentDTO>();
        if (components != null)
        {
          foreach (WorkspaceComponentDTO wsComp in components)
          {
            if (!dictionary.ContainsKey(((ComponentDTO) wsComp).ItemId))
              dictionary.Add(((ComponentDTO) wsComp).ItemId, wsComp);
          }
        }
        foreach (ComponentHierarchyDTO hierarchyDTO in hierarchy)
        {
          // Each top-level hierarchy entry becomes one root. A root whose id is not in the map
          // still yields a missing node, not null.
          IHierarchicalComponentWorkingCopy recursively = SubcomponentsUtil.RecursivelyCreateHierarchy(repository, workspace, hierarchyDTO, dictionary);
          if (recursively != null)
          {
            // The ParentComponent of a root is cleared explicitly, because a root never has a
            // parent.
            recursively.ParentComponent = (IHierarchicalComponentWorkingCopy) null;
            components1.Add(recursively);
          }
        }
      }
      return components1;
    }

    /// <summary>
    /// Gathers all child Components into one big list. Does not transform into Nested tree.
    /// If parent has no subcomponents, an empty list is returned.
    /// </summary>
    public static List<IHierarchicalComponentWorkingCopy> GetAllChildComponents(IHierarchicalComponentWorkingCopy parent, bool excludeMissing)
    {
      // The early return avoids allocating the list and recursing when there is nothing below the
      // parent.
      if (!parent.HasSubcomponents)
        return new List<IHierarchicalComponentWorkingCopy>(0);

      List<IHierarchicalComponentWorkingCopy> list = new List<IHierarchicalComponentWorkingCopy>();
      GetAllChildComponents(parent, list, excludeMissing);
      return list;
    }

    /// <summary>
    /// Depth-first, parent before children. A node shared by several branches appears once. Missing
    /// nodes, and everything beneath them, are left out.
    /// </summary>
    public static List<ComponentWorkingCopy> ConvertComponentTreeToFlatList(List<IHierarchicalComponentWorkingCopy> componentTree)
    {
      List<ComponentWorkingCopy> allComponents = new List<ComponentWorkingCopy>();
      foreach (IHierarchicalComponentWorkingCopy component in componentTree)
      {
        SubcomponentsUtil.AddSubcomponentsToList(component, allComponents);
      }
      return allComponents;
    }

    /// <summary>
    /// This method returns a list of Component occurences found within the supplied component tree
    /// The Component can appear multiple times in the tree, which is determined using the Component's Uuid.
    /// </summary>
    /// <param name="componentTree"> tree (list of parents) to search within</param>
    /// <param name="componentToMatch">Component to match with Uuid</param>
    /// <returns>List of matched Components</returns>
    public static List<IHierarchicalComponentWorkingCopy> FindAllOccurencesOfSubcomponent(List<IHierarchicalComponentWorkingCopy> componentTree, IHierarchicalComponentWorkingCopy componentToMatch)
    {
      // Matches are in depth-first order, and a component reached by several paths appears once
      // per occurrence.
      List<IHierarchicalComponentWorkingCopy> matches = new List<IHierarchicalComponentWorkingCopy>();
      RecursivelyFindAllOccurencesOfSubcomponent(componentTree, componentToMatch, matches);

      return matches;
    }

    /// <summary>
    /// For updating all copies of the affected component that appear in the tree.
    /// </summary>
    /// <param name="componentTree"></param>
    /// <param name="affected"></param>
    public static void UpdateAllAffectedNodesInTree(List<IHierarchicalComponentWorkingCopy> componentTree, ComponentWorkingCopy affected)
    {
      // Every occurrence of the affected component is refreshed, since the same component can sit
      // under several parents.
      foreach (IHierarchicalComponentWorkingCopy comp in componentTree)
      {
        RecursivelyVisitComponentsToUpdate(comp, affected);
      }
    }

    /// <summary>
    /// Recursively transforms the list of components and hierarchy into a nested component tree.
    /// Located Missing components are injected into the tree.
    /// </summary>
    private static IHierarchicalComponentWorkingCopy RecursivelyCreateHierarchy(ITeamRepository repository, Workspace workspace,
      ComponentHierarchyDTO hierarchyDto, Dictionary<string, WorkspaceComponentDTO> compIdToDtoMap)
    {
      // Leaf case. An id absent from the map becomes a missing node, so the tree keeps the
      // server's shape even when the component list is incomplete.
      if (hierarchyDto.Subcomponents == null || hierarchyDto.Subcomponents.Length == 0)
      {
        //base case
        WorkspaceComponentDTO comp = compIdToDtoMap.ContainsKey(hierarchyDto.ComponentItemId) ? compIdToDtoMap[hierarchyDto.ComponentItemId] : null;
        IHierarchicalComponentWorkingCopy component = comp != null

            ? (IHierarchicalComponentWorkingCopy)SubcomponentsUtil.CreateWorkingCopy(repository, workspace, comp, (List<IHierarchicalComponentWorkingCopy>)null,
            (ComponentHierarchyDTO)hierarchyDto)

            : SubcomponentsUtil.CreateMissingComponent(repository, workspace, (ComponentHierarchyDTO)hierarchyDto);

        return component;
      }
      else
      {
        //Handle any subcomponents
        List<IHierarchicalComponentWorkingCopy> subComponents = new List<IHierarchicalComponentWorkingCopy>(hierarchyDto.Subcomponents.Length);
        foreach (ComponentHierarchyDTO subHierarchy in hierarchyDto.Subcomponents)
        {
          IHierarchicalComponentWorkingCopy subcomponent = SubcomponentsUtil.RecursivelyCreateHierarchy(repository, workspace, subHierarchy, compIdToDtoMap);
          // Null children come from components without a baseline, and they are dropped from the
          // parent's child list.
          if (subcomponent != null)
          {
            subComponents.Add(subcomponent);
          }
        }
        
        // When the parent's own DTO is missing, its children are not passed to
        // CreateMissingComponent. They still get the missing node as their parent below.
        WorkspaceComponentDTO comp = compIdToDtoMap.ContainsKey(hierarchyDto.ComponentItemId) ? compIdToDtoMap[hierarchyDto.ComponentItemId] : null;
        IHierarchicalComponentWorkingCopy component = comp != null

            ? (IHierarchicalComponentWorkingCopy)SubcomponentsUtil.CreateWorkingCopy(repository, workspace, comp, subComponents, (ComponentHierarchyDTO)hierarchyDto)

            : SubcomponentsUtil.CreateMissingComponent(repository, workspace, (ComponentHierarchyDTO)hierarchyDto);
        
        //Inject this Component as their ParentComponent
        foreach (IHierarchicalComponentWorkingCopy subComp in subComponents)
        {
          subComp.ParentComponent = component;
        }

        //Return a new component
        return component;
      }
    }

    /// <summary>
    /// Recursively add children of parent into allComponents list.
    /// Additionally recursively add grandchildren of children into allComponents list.
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="allComponents"></param>
    private static void AddSubcomponentsToList(IHierarchicalComponentWorkingCopy parent, List<ComponentWorkingCopy> allComponents)
    {
      // The subtree below a missing node is not flattened.
      if (parent is MissingComponentWorkingCopy)
      {
        return;
      }
      // The Contains check stops repeated and cyclic references from adding a node twice or
      // recursing forever. It relies on how ComponentWorkingCopy defines equality.
      if (parent is HierarchicalComponentWorkingCopy && !allComponents.Contains((ComponentWorkingCopy)(parent as HierarchicalComponentWorkingCopy)))
      {
        allComponents.Add((ComponentWorkingCopy)(parent as HierarchicalComponentWorkingCopy));
        if (parent.HasSubcomponents)
        {
          foreach (IHierarchicalComponentWorkingCopy child in parent.Subcomponents)
          {
            SubcomponentsUtil.AddSubcomponentsToList(child, allComponents);
          }
        }
      }
    }

    /// <summary>
    /// Recursively add children of parent into children list.
    /// Additionally recursively add grandchildren of children into children list.
    /// Missing items are left out of this list when excludeMissing is set.
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="excludeMissing"></param>
    /// <param name="children"></param>
    private static void GetAllChildComponents(IHierarchicalComponentWorkingCopy parent, List<IHierarchicalComponentWorkingCopy> children, bool excludeMissing)
    {
      // Post-order: a child's descendants are added before the child. With excludeMissing, a
      // missing child's whole subtree is skipped. There is no duplicate check here.
      if (parent.HasSubcomponents)
      {
        foreach (IHierarchicalComponentWorkingCopy child in parent.Subcomponents)
        {
          if (!(child is MissingComponentWorkingCopy) || !excludeMissing)
          {
            if (child.HasSubcomponents)
              SubcomponentsUtil.GetAllChildComponents(child, children, excludeMissing);
            children.Add(child);
          }
        }
      }
    }

    /// <summary>
    /// Finds every occurrence of a component in a tree of components (matched by ItemId) or of
    /// baselines (matched by ComponentId), depth first. Below a component that matches and is not
    /// in a cycle the search goes no deeper.
    /// </summary>
    public static IEnumerable<IHierarchicalWorkingCopy> RecursivelyFindAllOccurencesOfSubcomponent(IEnumerable<IHierarchicalWorkingCopy> tree, string componentItemId)
    {
      List<IHierarchicalWorkingCopy> matches = new List<IHierarchicalWorkingCopy>();
      foreach (IHierarchicalWorkingCopy node in tree)
      {
        IHierarchicalComponentWorkingCopy component = node as IHierarchicalComponentWorkingCopy;
        HierarchicalBaselineWorkingCopy baseline = node as HierarchicalBaselineWorkingCopy;
        bool matched = component != null ? componentItemId.Equals(component.ItemId) : baseline != null && componentItemId.Equals(baseline.ComponentId);
        if (matched)
          matches.Add(node);
        if (component != null && component.HasSubcomponents && !(matched && !component.InCycle))
          matches.AddRange(SubcomponentsUtil.RecursivelyFindAllOccurencesOfSubcomponent(component.Subcomponents, componentItemId));
        else if (baseline != null && baseline.HasChildBaselines)
          matches.AddRange(SubcomponentsUtil.RecursivelyFindAllOccurencesOfSubcomponent(baseline.SubBaselines, componentItemId));
      }
      return matches;
    }

    private static void RecursivelyFindAllOccurencesOfSubcomponent(List<IHierarchicalComponentWorkingCopy> componentTree, IHierarchicalComponentWorkingCopy componentToMatch, List<IHierarchicalComponentWorkingCopy> matches)
    {
      foreach (IHierarchicalComponentWorkingCopy component in componentTree)
      {
        //We know this component appears multiple times, but to avoid cycles, we can stop recursing down
        //if it is a directed cycle. Find all branches where it is a back or cross reference and do not go any deeper.
        bool inDirectedCycle = false;
        // The descent stops after a match whose InCycle is false, so the search does not go deeper
        // below that occurrence. Descent continues below a match only when InCycle is true.
        if (component.Equals(componentToMatch))
        {
          //not in cycle, just a normal multiple appearance
          matches.Add(component);
          if (!component.InCycle)
          {
            inDirectedCycle = true;
          }
        }

        if (component.HasSubcomponents && !inDirectedCycle)
        {
          SubcomponentsUtil.RecursivelyFindAllOccurencesOfSubcomponent(component.Subcomponents, componentToMatch, matches);
        }
      }
    }

    private static HierarchicalComponentWorkingCopy CreateWorkingCopy(ITeamRepository repository, Workspace workspace,
      WorkspaceComponentDTO wsComp, List<IHierarchicalComponentWorkingCopy> subComponents, ComponentHierarchyDTO hierarchyDto)
    {
      // Returns null for a null DTO or a null baseline; the baseline case is also traced as a
      // warning.
      if (wsComp == null)
        return null;
      BaselineDTO baselineInfo = wsComp.Baseline;
      if (baselineInfo != null)
      {
        HierarchicalComponentWorkingCopy workingCopy = new HierarchicalComponentWorkingCopy(
            wsComp.ItemId, wsComp.Name, workspace, repository, ((IItemHandle)wsComp.Owner).ItemId,
            baselineInfo.Id, baselineInfo.Name, wsComp.AtBaseline,
            new SourceArtifactVisibility(wsComp.ReadScope.ReadScope,
                wsComp.ReadScope.DefersTo == null ? null : ((IItemHandle)wsComp.ReadScope.DefersTo).ItemId),
            subComponents, hierarchyDto);

        return workingCopy;
      }

      Diag.RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Null baseline info for component " + ((ComponentDTO)wsComp).Name);
      return null;
    }

    private static MissingComponentWorkingCopy CreateMissingComponent(ITeamRepository repository, Workspace workspace, ComponentHierarchyDTO hierarchyDto)
    {
      return new MissingComponentWorkingCopy(repository, workspace, hierarchyDto);
    }

    private static void RecursivelyVisitComponentsToUpdate(IHierarchicalComponentWorkingCopy parent, ComponentWorkingCopy affected)
    {
      // Missing nodes and their subtrees are not updated.
      if (parent is MissingComponentWorkingCopy)
      {
        return;
      }

      if (parent is HierarchicalComponentWorkingCopy)
      {
        //Fix information if this component is the one that was changed.
        if (parent.ItemId.Equals(affected.ItemId))
        {
          ((HierarchicalComponentWorkingCopy)(parent as HierarchicalComponentWorkingCopy)).UpdatePropertiesUsingMasterCopy(affected);
          // As in the search above, recursion continues below an updated node only when its
          // InCycle is true.
          if (!parent.InCycle)
            return;
        }

        if (parent.HasSubcomponents)
        {
          foreach (IHierarchicalComponentWorkingCopy component in parent.Subcomponents)
          {
            RecursivelyVisitComponentsToUpdate(component, affected);
          }
        }
      }
    }
  }
}
