/*
 * Symlink target kinds converted through GlobalEnumConverter, with Directory as member 0.
 */
using System.ComponentModel;
using com.ibm.team.scm.common;
using com.ibm.team.repository.client;

namespace com.ibm.team.scm.ui.jazzproperties                                                         
    {
    [TypeConverterAttribute(typeof(GlobalEnumConverter))]
    public enum SymlinkType
        {
        /// <summary>
        /// Being member 0, Directory is what default(SymlinkType) yields.
        /// </summary>
        [Browsable(false)]
        Directory,
        File,
        }
    }
