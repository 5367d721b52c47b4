using System;
using System.Runtime.InteropServices;
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.ui.jazzproperties
{
    /// <summary>
    /// Base class for all new (plug-in provided) properties.
    ///                                                                                
    /// Note: while this interface is not extensively tied to a pre-selected data structure
    /// it can be destructive to change what properties are included after a release.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("ED3678C1-1704-4E59-B91A-24CD4E3C4BA3")]
    public abstract class AbstractResourceExtender : IResourceExtender
    {

        /// <summary>
        /// Indicates that changes have been made so the properties should be prepared to save.
        /// </summary>
        public abstract void MarkDirty();
        /// <summary>
        /// Applies any changes to the client.
        /// </summary>
        public virtual void Apply()
        {
        }

        /// <summary>
        /// Clears any unsaved changes to any Jazz or user properties.
        /// </summary>
        public virtual void Clear()
        {
        }

        /// <summary>
        /// Returns Name of the property provider
        /// </summary>
        public abstract string Provider
        { get; }

        /// <summary>
        /// The LocationURI represents the Jazz resource that this element is created for (or ""
        /// if not possible because the element is not contained in a repository).
        /// </summary>
        public abstract string LocationUri
        { get; }

        /// <summary>
        /// The repository web URL represents the web URL of Jazz resource that this element is created for.
        /// </summary>
        public abstract string WebUrl
        { get; }

        /// <summary>
        /// The fullPath represents the path on the local file system if the item
        /// is represented on the file system.  It will be an empty string if
        /// there is no such representation.
        /// </summary>
        public abstract string LocalFullPath
        { get; }

        /// <summary>
        /// The remote path represents the path in the repository if the item
        /// is represented in the repository. In straight jazz this is not
        /// supported.
        /// </summary>
        public abstract string RemotePath
        { get; }

        /// <summary>
        /// The state for the resource. For example: incoming, outgoing changes etc.
        /// </summary>
        public abstract string State
        { get; }

        /// <summary>
        /// The repositoryUri is the Jazz repository uri for the corresponding properties
        /// otherwise this will be "".
        /// </summary>
        public abstract string RepositoryUri
        { get; }

        /// <summary>
        /// The Jazz Sand box for the corresponding resource; this will be null
        /// if this is not represented in this file system.
        /// </summary>
        public abstract string Sandbox
        { get; }

        /// <summary>
        /// The name of the Jazz Sand box for the corresponding resource; this will be null
        /// if this is not represented in this file system.
        /// </summary>
        public abstract string ShareRoot
        { get; }

        /// <summary>
        /// . The name of the Jazz Repository Workspace for the corresponding resource.
        /// </summary>
        public abstract string RepositoryWorkspaceName
        { get; }

        /// <summary>
        /// The name of the Jazz container name for the corresponding resource.
        /// </summary>
        public abstract string ComponentName
        { get; }

        /// <summary>
        /// . The readAccess for the corresponding resource:  true, false, unknown ""
        ///    If the property is not repository based (e.g. "Jazz Repository") then it
        ///    will be ""
        /// </summary>
        public abstract string ReadAccess
        { get; }

        /// <summary>
        /// Return the set of user properties for the corresponding property that can 
        /// be seen user searches and other place.   All keys must be 
        /// prefixed with the string provided by the getProvider() method.
        /// </summary>
        public abstract PropertyDictionary UserProperties
        { get; set; }
        /// <summary>
        /// ShowUUID property. 
        /// </summary>
        public abstract UUIDs ShowUUIDs { get; }

    }
}
