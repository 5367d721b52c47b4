namespace com.ibm.team.scm.common
{
    using IExternalCompareConfiguration = com.ibm.team.foundation.core.preferences.IExternalCompareConfiguration;
    using IExternalCompareTool = com.ibm.team.foundation.core.preferences.IExternalCompareTool;

    /// <summary>
    /// Provides access to external compare options
    /// Only requirement is that the save method shall be called after
    /// some options are updated so that options shared between settings
    /// pages will be updated automatically
    /// </summary>
    public interface IExternalCompareOptions : IExternalCompareTool, IExternalCompareConfiguration
    {
        /// <summary>
        /// Declared together with Save: per the interface summary, Save must follow changes so that
        /// settings pages sharing these options see the update.
        /// </summary>
        void PreOpen();

        void Save();
    }
}
