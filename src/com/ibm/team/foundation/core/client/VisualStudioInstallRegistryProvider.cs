namespace com.ibm.team.foundation.core.client
{
    /// <summary>
    /// Install locations of the Visual Studio client: the default provider's, the 3rd Party folder
    /// beside the extension, else the install location the client's setup recorded in the registry.
    /// </summary>
    public class VisualStudioInstallRegistryProvider : DefaultInstallRegistryProvider
    {
    }
}
