using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Service to add or subtract a list of contributors to a given workspace</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsContributorList")]
  public class ParmsContributorList : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary>the url of the repository in which these contributors are found</summary>
    public string repositoryUrl;
    
    /// <summary>the list of contributors to validate and/or search for in the repository</summary>
    public string[] contributorItemIds;
  }
}
