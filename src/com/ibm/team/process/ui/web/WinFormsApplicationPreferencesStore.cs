using com.ibm.team.foundation.core.client;

namespace com.ibm.team.process.ui.web {

    /// <summary>
    /// Application data folder of the browser processes: the one of the client that starts them,
    /// so their logs sit beside the client's.
    /// </summary>
    public class WinFormsApplicationPreferencesStore : DefaultApplicationPreferencesStore {
    }
}
