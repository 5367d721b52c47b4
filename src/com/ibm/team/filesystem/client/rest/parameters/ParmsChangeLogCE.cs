using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>This service will take one or more snapshot IDs and the parameters needed to produce a report.</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsChangeLogCE")]
  public class ParmsChangeLogCE : IValidatingParameterWrapper 
  {
    
    /// <summary>The ID of the workspace or workspace snapshot whose change log to generate.
    ///  Can be &quot;all&quot; if the ID is a snapshot on the server.
    ///  This is a required argument.</summary>
    public string inputID;
    
    /// <summary>If we don&apos;t want the full change log for this snapshot/workspace,
    ///  but rather just the changes since Y, where Y is another snapshot ID,
    ///  will be &quot;in&quot; or &quot;out&quot; (default is &quot;null&quot;)</summary>
    public string flowDirection;
    
    /// <summary>Include &quot;Flow Direction&quot; indicator as a node in the change log.
    ///  (default is &quot;false&quot;)</summary>
    public bool showDirectionNodes;
    
    /// <summary>Include components in change log (default is &quot;true&quot;)</summary>
    public bool includeComponents = true;
    
    /// <summary>Include paths in change log (default is &quot;true&quot;)</summary>
    public bool includePaths = true;
    
    /// <summary>Include change sets in change log (default is &quot;true&quot;)</summary>
    public bool includeChangeSets = true;
    
    /// <summary>Show user that created a change set (default is &quot;false&quot;)</summary>
    public bool showChangeSetCreator;
    
    /// <summary>Show the creation date of a change set (default is &quot;false&quot;)</summary>
    public bool showChangeSetCreationDate;
    
    /// <summary>Include work items in change log (default is &quot;true&quot;)</summary>
    public bool includeWorkItems = true;
    
    /// <summary>Show work items in change set in change log even if includeWorkItems
    ///  is set to false (default is &quot;false&quot;)</summary>
    public bool showChangeSetWorkItems;
    
    /// <summary>Include OSLC links in change log (default is &quot;true&quot;)</summary>
    public bool includeOslcLinks = true;
    
    /// <summary>Show OSLC links in change set in change log even if includeOslcLinks
    ///  is set to false (default is &quot;false&quot;)</summary>
    public bool showChangeSetOslcLinks;
    
    /// <summary>Include baselines in change log (default is &quot;true&quot;)</summary>
    public bool includeBaselines = true;
    
    /// <summary>Show creator of a baseline (default is &quot;false&quot;)</summary>
    public bool showBaselineCreator;
    
    /// <summary>Show the creation date of a baseline (default is &quot;false&quot;)</summary>
    public bool showBaselineCreationDate;
    
    /// <summary>Include contributors in change log (default is &quot;true&quot;)</summary>
    public bool includeContributors = true;
    
    /// <summary>Include &quot;in&quot; or &quot;out&quot; direction indicator in change log (default is &quot;true&quot;)</summary>
    public bool includeDirection = true;
    
    /// <summary>Include version identifiers in change log (default is &quot;true&quot;)</summary>
    public bool includeVersionIdentifiers = true;
    
    /// <summary>Show the versionables (default is &quot;true&quot;)</summary>
    public bool showVersionables = true;
    
    /// <summary>Show version IDs (default is &quot;false&quot;).</summary>
    public bool showVersionIDs;
    
    /// <summary>Show full version IDs (default is &quot;false&quot;).</summary>
    public bool showFullVersionIDs;
    
    /// <summary>Show item IDs (default is &quot;false&quot;).</summary>
    public bool showItemIDs;
    
    /// <summary>Output report in CSV format (default is &quot;false&quot;).</summary>
    public bool outputInCSV;
    
    /// <summary>Format to use for displaying the contributor information in the change log,
    ///  e.g. &quot;John Doe&quot; or &quot;john_doe&quot;,
    ///  (default is &quot;NAME&quot;)</summary>
    public string contribFormat;
    
    /// <summary>Format to use for displaying dates in the change log</summary>
    public string dateFormat;
    
    /// <summary>Below what level of component hierarchy to traverse when associating
    ///  work items to components (associating a work item to a component also
    ///  associates the work item to all of its parent components).
    ///  (default is &quot;0&quot;)</summary>
    public string workitemRerootDepth;
    
    /// <summary>ParmsProperty that specifies whether change sets from components
    ///  that are identical in both workspaces should be in the total information
    ///  set.&lt;br&gt;Default is &quot;false&quot; in which case change sets from all
    ///  components are shown.&lt;br&gt;If set to &quot;true&quot; no change details from
    ///  components that are unchanged between workspaces will appear.</summary>
    public bool pruneUnchangedComponents;
    
    /// <summary>ParmsProperty that specifies whether directions (incoming/outgoing)
    ///  that have no changes should be in the total information set.
    ///  This is of interest when reporting the difference in changes
    ///  between two workspaces.&lt;br&gt;Default is &quot;false&quot; in which case
    ///  both directions are shown even when only one is present.&lt;br&gt;If set to
    ///  true only non-empty directions will appear.</summary>
    public bool pruneEmptyDirections;
  }
}
