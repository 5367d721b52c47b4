namespace com.ibm.team.foundation.core.client
{
    /// <summary>
    /// Defines the contract to get the installation path and the related properties 
    /// </summary>
    public interface IInstallRegistryProvider
    {
        /// <summary>
        /// Returns the registry key where product registry entry is stored
        /// </summary>
        string InstallRegKey
        {
            get;
        }

        /// <summary>
        /// Returns the product installation path
        /// </summary>
        string InstallPath
        {
            get;
        }

        /// <summary>
        /// Returns the third party folder path
        /// </summary>
        string ThirdPartyFolderPath
        {
            get;
        }

        /// <summary>
        /// Returns the path for the product assemblies
        /// </summary>
        string InstallBinPath
        {
            // This folder is also the fallback location for resolving plug-in assemblies by simple
            // name.
            get;
        }

        /// <summary>
        /// Returns the path to JRE bin
        /// </summary>
        string JREBinPath
        {
            get;
        }

        /// <summary>
        /// Returns the path to help
        /// </summary>
        string HelpPath
        {
            get;
        }
    }
}
