using System;
using com.ibm.team.scm.ui.jazzproperties;
using com.ibm.team.scm.ui.itemssources.filebrowser;

namespace com.ibm.team.scm.ui.itemssources
{
    /// <summary>
    /// Property data for one or more repository items. The Set methods record pending changes,
    /// MarkDirty flags them so changed values can be obtained, ApplyChanges writes them to each
    /// item, and ClearChanges discards them.
    /// </summary>
    public interface IPropertyDataCache
    {
        /// <summary>
        /// Get the full path to the object in its repository
        /// </summary>
        string FullPath { get; }

        /// <summary>
        /// Get resource properties.
        /// \note Note that some resources will not have this type of property
        /// </summary>
        ResourcePropertyData ResourceProps { get; }

        /// <summary>
        /// Get file properties.
        /// \note Note that some resources will not have this type of property
        /// </summary>
        FilePropertyData FileProps { get; }

        /// <summary>
        /// Get symlink properites
        /// \note Note that some resources will not have this type of property
        /// </summary>
        SymlinkPropertyData SymlinkProps { get; }

        /// <summary>
        /// Set whether or not the item is marked as executable.
        /// The text 'executable' is appended/removed from the user properties string, and the 
        /// data is refreshed for the displayed rows
        /// /// \note Note that this function is useful as a helper binding for the executable
        /// checkbox, as it's saves need to be handled differently from other user props.
        /// \note This does not call MarkDirty, but it does flag that Execute have been changed.
        /// </summary>
        /// <param name="isExecutable">Flag whether to mark as executable or not.</param>
        void SetExecutable(bool isExecutable);

        /// <summary>
        /// Set the mime type of the item.
        /// \note Note that this function is useful as a helper binding for the mime type fields, 
        /// as it's saves need to be handled differently from other user props.
        /// \note This does not call MarkDirty, but it does flag that MimeType has been changed.
        /// <param name="mimeType">The mime type string of the items will have.</param>
        /// </summary>
        void SetMimeType(string mimeType);

        /// <summary>
        /// Sets the delimiter of the item (\r, \r\n, \n).
        /// \note This does not call MarkDirty, but it does flag that Delimiter has been changed.
        /// </summary>
        /// <param name="delimType">The new delimiter (LineDelimiterType.CR, CRLF, LF, etc.)</param>
        void SetDelimiter(LineDelimiterType delimType);

        /// <summary>
        /// Replaces the user property set with the given dictionary.
        /// </summary>
        void SetUserProperties(PropertyDictionary userProps);

        /// <summary>
        /// Sets the "type" attribute. Used for symlinks, but all nodes in a multi-select set must be
        /// symlinks.
        /// \note This does not call MarkDirty, but it does flag that Type has been changed.
        /// </summary>
        /// <param name="type">The new type.</param>
        void SetType(string type);

        /// <summary>
        /// Flag the changes to property as dirty. Changed values are then able to be obtained. 
        /// </summary>
        void MarkDirty();

        /// <summary>
        /// Apply the changes to the user properties to each item
        /// </summary>
        void ApplyChanges();

        /// <summary>
        /// Empty the list of changes.
        /// </summary>
        void ClearChanges();
    }

    /// <summary>
    /// The OwnerType enum represents the type of the owner of an Item in the Items Source.
    /// </summary>
    public enum OwnerType
    {
        /// <summary>
        /// Unknown owner type.
        /// </summary>
        UNKNOWN,

        /// <summary>
        /// Contributor is the owner type.
        /// </summary>        
        CONTRIBUTOR,

        /// <summary>
        /// Project Area is the owner type.
        /// </summary>        
        PROJECT_AREA,

        /// <summary>
        /// Team Area is the owner type.
        /// </summary>        
        TEAM_AREA
    }

}
