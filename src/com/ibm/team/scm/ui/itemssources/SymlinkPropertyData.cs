using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.scm.client;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.itemssources
{
    /// <summary>
    /// Data model to represent SymLink properties, e.g. SymLinkType
    /// </summary>
    public class SymlinkPropertyData
    {
        /// <summary>
        /// Returns the SymLink type as either "library" or "folder"
        /// </summary>
        public string Type { get; internal set; }
        
       /// <summary>
        /// Constructor which initializes default values and gets the values overridden from the server
       /// </summary>
       /// <param name="dto"></param>
        public SymlinkPropertyData(SymlinkPropertiesDTO dto)
        {
            // Defaults come first, so a null dto leaves Type null and not unset.
            SetDefaults();

            if(dto==null)
            {
                return;
            }
            // The server value is copied as it is, with no check against the documented types.
            Type = dto.Type;                    
        }

        /// <summary>
        /// Constructor which initializes default values
        /// </summary>
        public SymlinkPropertyData()
        {
            SetDefaults();
        }

        /// <summary>
        /// Initialize var values to defauls
        /// </summary>
        private void SetDefaults()
        {            
            Type=null;            
        }
    }
}
