using System;
using Microsoft.Win32;
using System.Runtime.InteropServices;


namespace com.ibm.team.scm.ui.jazzproperties
{
    /// <summary>
    /// Dual interface, so COM clients can bind early through the vtable or late through IDispatch;
    /// adding, removing or reordering members changes the layout existing COM callers rely on. Most
    /// members are read-only strings, while UserProperties is the only settable member and carries
    /// extra properties beside the fixed ones. ShowUUIDs returns a UUIDs value rather than a bool,
    /// so callers compare against that type's members.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IResourceExtender
    {
        /// <summary>
        /// Gets the repository name & workspace name. RepoName:RepoWS Name
        /// </summary>
        /// <value>
        /// The provider.
        /// </value>
        String Provider { get; }

        /// <summary>
        /// Gets the Uri of the resource inside of the repository
        /// </summary>
        /// <value>
        /// The location URI.
        /// </value>
        String LocationUri { get; }

        /// <summary>
        /// Gets the fully-qualified URL that will launch the resource using the 
        /// preferred external web browser. This is similar to the Location URI, but formatted for 
        /// external use.
        /// </summary>
        /// <value>
        /// The web URL.
        /// </value>
        String WebUrl { get; }

        /// <summary>
        /// Gets the local path relative to the workspace root
        /// </summary>
        /// <value>
        /// The local full path.
        /// </value>
        String LocalFullPath { get; }

        /// <summary>
        /// Gets the path to the resource in the remote repository
        /// </summary>
        /// <value>
        /// The remote path.
        /// </value>
        String RemotePath { get; }

        /// <summary>
        /// Returns the state of the resource. Values are: Under_Source_Control, Not_Connected, 
        /// Outgoing changes, Incoming changes, or Conflicts. This is the concise form of this state property.
        /// </summary>
        /// <value>
        /// The state.
        /// </value>
        String State { get; }

        /// <summary>
        /// Gets the complete UUID Uri of the controlling repository
        /// </summary>
        /// <value>
        /// The repository URI.
        /// </value>
        String RepositoryUri { get; }

        /// <summary>
        /// Gets the fully qualified path to the resource on disk.
        /// </summary>
        /// <value>
        /// The sandbox.
        /// </value>
        String Sandbox { get; }

        /// <summary>
        /// Returns the root of the workspace folder on disk, which could be different for a different resource selection.
        /// Each shared folder on disk has its own base.
        /// </summary>
        /// <value>
        /// The share root.
        /// </value>
        String ShareRoot { get; }

        /// <summary>
        /// Returns the name of the Jazz SCM workspace with the controlling workspace connection for the selected resource.
        /// </summary>
        /// <value>
        /// The name of the repository workspace.
        /// </value>
        String RepositoryWorkspaceName { get; }

        /// <summary>
        /// Returns the name of the Jazz SCM component with the controlling workspace connection for the selected resource.
        /// </summary>
        /// <value>
        /// The name of the component.
        /// </value>
        String ComponentName { get; }

        /// <summary>
        /// with read access?
        /// </summary>
        /// <value>
        /// The read access.
        /// </value>
        String ReadAccess { get; }

        /// <summary>
        /// dictionary for additional user-defined properties
        /// </summary>
        /// <value>
        /// The user properties.
        /// </value>
        PropertyDictionary UserProperties { get; set; }

        /// <summary>
        /// Gets a value indicating whether to show UUIDs or not.
        /// </summary>
        /// <value>
        /// The show UU ds.
        /// </value>
        UUIDs ShowUUIDs { get; }    
        }
    }
