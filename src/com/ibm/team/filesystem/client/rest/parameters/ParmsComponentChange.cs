using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Service to add or remove a single contributor/component to a given workspace and component</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsComponentChange")]
  public class ParmsComponentChange : IParameterWrapper 
  {
    
    /// <summary>command to execute (LOAD or UNLOAD, or PARK), provide legal value in rest ui</summary>
    public string cmd;
    
    /// <summary>the item id of the component to load or unload</summary>
    public string componentItemId;
    
    /// <summary>name of the component to load or unload</summary>
    public string name;
    
    /// <summary>the seed for the component equivalance map</summary>
    public ParmsComponentSeed seed;
  }
}
