namespace com.ibm.team.foundation.core.client
{
    /// <summary>
    /// Provides the system installed language for the Operating System
    /// </summary>
    public interface ILanguageProvider
    {
        /// <summary>
        /// Gets the system installed language for the Operating System
        /// </summary>
        /// <returns></returns>
        string GetLanguage();
    }
}
