namespace com.ibm.team.foundation.core.client
{
    /// <summary>
    /// Application data folder used by the Visual Studio client to store its preferences: the
    /// default store's.
    /// </summary>
    public class VisualStudioApplicationPreferencesStore : DefaultApplicationPreferencesStore
    {
    }
}
