/*
 * Lazily creates one shared manager, which takes the port editor view provider from
 * FilesystemClientUIEnvironment when it is constructed and uses it to open or close port editors
 * for a PortEditorInput. Creation and lookups share one lock and closing uses another. Without a
 * provider, lookups return null and closing does nothing.
 */
using System;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.filesystem.ui.portui {
    /// <summary>
    /// A singleton class that can be used to create Port Editor tool windows.
    /// </summary>
    public class PortEditorToolWindowManager {
	
	    private static PortEditorToolWindowManager instance = null;
    	
	    private static object lockInstance1 = new Object();
	    private static object lockInstance2 = new Object();
    	
	    private IPortEditorViewProvider provider = null;
        private PortEditorToolWindowManager() {
		    this.provider = FilesystemClientUIEnvironment.PortEditorViewProvider;
	    }

	    public static PortEditorToolWindowManager Instance {
		    get {
			    // The lock ensures only one instance is created, even when the first calls arrive
			    // at the same time.
			    lock (lockInstance1) {
				    if (instance == null) {
					    instance = new PortEditorToolWindowManager();
				    }
			    }
			    return (instance);
		    }
	    }

        public TabbedPortEditor GetPortEditor(PortEditorInput input) {
		    TabbedPortEditor result;
		    if (provider != null) {
			    // Shares lockInstance1 with Instance, so lookups are serialized with each other
			    // and with the first creation.
			    lock (lockInstance1) {
				    result = provider.GetPortEditorView(input);
			    }
        	} else {
        		return null;
        	}
		    return result;
        }

	    public void CloseEditor(PortEditorInput input) {
		    // A separate lock, so closing an editor is not serialized with lookups.
		    lock (lockInstance2) {
			    if (input!=null && provider != null) {
				    provider.ClosePortEditor(input);
			    }
		    }		
	    }
    }
}
