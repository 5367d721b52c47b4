using System.Runtime.InteropServices;

namespace com.ibm.team.msscci
{
    /// <summary>
    /// This interface provides enhanced SCC functionality within the SCC Client provider.
    /// </summary>
    [ComVisible(true)]
    public interface IJazzScmScciPlus : IJazzScmScci
    {        

       /// \addtogroup PluginSCC
       /// @{

        /// Get the up to date version of a user preference setting. Source control clients may cache some of these user preferences, thus it is not guaranteed that the setting has changed.
        /// \param 
        ///		userPrefId The user preference ID of the user preference whose value is to be updated .Possible Values  
        ///		\c SCC_PREF_VERSION,\c SCC_PREF_TRACING,\c PROP_CONFIG_NAME, \c PROP_CS_WORKSPACE_NAME, \c PROP_CS_WORKSPACE_UUID. 
        /// \param 
        ///		prefVal The value the user preference found given by its corresponding id.
        /// \returns \c  S_OK if the function has been successfully executed, \c E_INVALIDARG if the given preference is unknown.
       int GetUserPreference(int userPrefId, ref string prefVal);

       /// This function adds or sets a user preference to the given value. The user preference id can have one of the following values.
       /// \param 
       ///		userPrefId The user preference ID of the user preference whose value is to be updated .Possible Values  
       ///		\c PROP_CONFIG_NAME, \c PROP_CS_WORKSPACE_NAME, \c PROP_CS_WORKSPACE_UUID. 
       /// \param 
       ///		prefVal The new value the user preference value.
       /// \returns    \c  S_OK if the function has been successfully executed, \c E_INVALIDARG if the given preference is unknown or the 
       /// \c prefVal can not be converted to the value type of the user preference.
       int SetUserPreference(int userPrefId, string prefVal);

       /// This function opens the Pending changes view in the Microsoft Visual Studio IDE.
       /// \param 
       ///		\c None.
       /// \returns    \c  S_OK if the Pending changes view has been opened, \c E_INVALIDARG otherwise.
       int OpenPendingChangesView();

       /// This function closes the Pending changes view in the Microsoft Visual Studio IDE.
       /// \param 
       ///		\c None.
       /// \returns    \c  S_OK if the Pending changes view has been closed, \c E_INVALIDARG otherwise.
       int ClosePendingChangesView();

      /// @} PluginSCC

    }

}
