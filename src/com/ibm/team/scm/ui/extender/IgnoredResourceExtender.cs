/*
 * Three more COM-visible extenders built on the resource extenders. The two ignored-resource types
 * expose IgnoredDueTo, which always returns the unknown-value text and is hidden from the grid.
 * The symlink type adds link properties, built over the base class's Cache each time they are
 * read, so they follow the same path resolution and reload rules.
 */
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.jazzproperties;
using EnvDTE;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
namespace com.ibm.team.scm.ui.extender
{
    [Guid("A46B6819-EFE4-4b61-82D8-CED4071348F4")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class IgnoredResourceExtender : ResourceExtender, IIgnoredResourceExtender
    {
        [GlobalCategoryAttribute("Jazz"),
        Browsable(false)]
        public string IgnoredDueTo
        {
            get { return resources.ScmUIResources.VALUE_UNKNOWN; }
        }
    }

    [Guid("A68AFD4C-C138-4e47-BF84-22107DD1A7BF")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class IgnoredFileResourceExtender : FileResourceExtender, IIgnoredResourceExtender
    {
        [GlobalCategoryAttribute("Jazz"),
        Browsable(false)]
        public string IgnoredDueTo
        {
            get { return resources.ScmUIResources.VALUE_UNKNOWN; }
        }
    }

    [Guid("CAB1A468-FC2E-4904-BD2B-A2A2085434F3")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class SymlinkResourceExtender : ResourceExtender, ISymlinkResourceExtender
    {
        /// <summary>
        /// Still runs the base parameterless constructor, which traces entry and exit.
        /// </summary>
        public SymlinkResourceExtender()
        {
        }

        /// <summary>
        /// With a cache supplied here, no load happens in Init(string).
        /// </summary>
        public SymlinkResourceExtender(IPropertyDataCache cache)
            : base(cache)
        {
        }

        [GlobalCategoryAttribute("Jazz"),
        GlobalDisplayName("SYMBOLIC_LINK_PROPERTIES")]
        public SymlinkProperties SymlinkProperties
        {
            // A new properties object is built over the resolved cache on each read.
            get { return new SymlinkProperties(Cache); }
        }
    }
}
