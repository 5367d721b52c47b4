/*
 * Expandable property group that shows and edits whether a symbolic link points to a directory,
 * reading and writing the link type through the shared property data cache.
 */
using com.ibm.team.scm.ui.itemssources;
using System;
using System.ComponentModel;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.jazzproperties
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class SymlinkProperties
    {
        private readonly IPropertyDataCache cache;
        public SymlinkProperties(IPropertyDataCache cache)
        {
            this.cache = cache;
        }

        [GlobalDisplayName("DIRECTORY")]
        public bool Directory
        {
            get
            {
                String type = cache.SymlinkProps.Type;
                // Parsing ignores case, so a stored "directory" or "DIRECTORY" both map to
                // SymlinkType.Directory; any other valid name reads as false.
                SymlinkType t = (SymlinkType)Enum.Parse(typeof(SymlinkType), type, true);
                
                return t == SymlinkType.Directory;
            }
            set
            {
                // Stores the enum name, either "Directory" or "File".
                cache.SetType(value ? SymlinkType.Directory.ToString(): SymlinkType.File.ToString());
            }
        }

        public override string ToString()
        {
            // Empty text keeps the collapsed group's row blank in the property grid.
            return string.Empty;
        }
    }
}
