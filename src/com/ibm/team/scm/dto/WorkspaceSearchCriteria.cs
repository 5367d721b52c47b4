/*
 * Collects the filters for a workspace search: a WorkspaceEnum kind, optional name, date-range,
 * flow, owner and owner-name filters, and two bool switches. The reference-typed filters can be
 * left null. The bools cannot be null and default to false.
 */
namespace com.ibm.team.scm.dto {
  using System.Runtime.Serialization;
  
  /**
   * Auto-generated class for WorkspaceSearchCriteria.
   */
  [DataContractAttribute(Namespace="com.ibm.team.scm.dto")]
  public class WorkspaceSearchCriteria : com.ibm.team.repository.dtos.Value {
    [DataMemberAttribute(Name = "kind", Order = 1)]
    public WorkspaceEnum Kind {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "optionalNameFilter", Order = 2)]
    public NameFilter OptionalNameFilter {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "optionalDateRange", Order = 3)]
    public DateRange OptionalDateRange {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "optionalFlowFilter", Order = 4)]
    public FlowFilter OptionalFlowFilter {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "optionalOwnerFilters", Order = 5)]
    public com.ibm.team.repository.IAuditableHandle[] OptionalOwnerFilters {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "optionalOwnerNameFilter", Order = 6)]
    public NameFilter OptionalOwnerNameFilter {
      get;
      set;
    }
    
    /// <summary>
    /// NameUnion and OldestFirst read as false when their elements are missing, so a sender that
    /// leaves them out gets false for both.
    /// </summary>
    [DataMemberAttribute(Name = "nameUnion", Order = 7)]
    public bool NameUnion {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "oldestFirst", Order = 8)]
    public bool OldestFirst {
      get;
      set;
    }
  }
}
