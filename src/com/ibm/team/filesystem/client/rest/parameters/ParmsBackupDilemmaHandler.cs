using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Data structure for handeling sandbox backup</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsBackupDilemmaHandler")]
  public class ParmsBackupDilemmaHandler : IParameterWrapper 
  {
    
    /// <summary>whether backup should be performed</summary>
    public bool backupEnabled = true;
    
    /// <summary>optional field, the preferred lifespan of the backup</summary>
    public int? preferredShedLifespan;
    
    /// <summary>optional field, the max file size</summary>
    public int? maxFileSize;
  }
}
