/*
 * Settable record of one work item's number, summary, item id and location, as listed in
 * ChangeSetWrapper.WorkItems.
 */
namespace com.ibm.team.scm.common.wrappers
{
public class WorkItemDataInChangeset
{
     public int Id { get; set; } 
     public string Summary { get; set; } 
     public string WorkItemItemId { get; set; } 

     public string Location { get; set; }
}
}
