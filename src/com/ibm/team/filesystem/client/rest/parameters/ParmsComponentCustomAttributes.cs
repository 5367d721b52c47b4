using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Service to create, modify, or remove custom attributes of a component</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsComponentCustomAttributes")]
  public class ParmsComponentCustomAttributes : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary>The uuid of the component whose custom attributes are to be manipulated.</summary>
    public string componentUuid;
    
    /// <summary>the repository containing the component with uuid componentUuid.
    /// Note: to fully utilize the versioning facility, the repository should be provided.
    /// If this has been provided then the active component item will be loaded
    /// whenever the service needs to access the server.
    /// If the item id is not provided then the service will first need to load
    /// the max state for the component uuid before proceeding.
    /// This is necessay to guarantee freshness of the information.</summary>
    public string repositoryUrl;
    
    /// <summary>custom attributes to set (i.e. create or modify)</summary>
    public ParmsProperty[] setCustomAttrs;
    
    /// <summary>custom attributes to unset (i.e. delete)</summary>
    public string[] unsetCustomAttrs;
  }
}
