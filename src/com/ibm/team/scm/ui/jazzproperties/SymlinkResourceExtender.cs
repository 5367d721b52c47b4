/*
 * Extender for symbolic links that adds an expandable link-properties group in the Jazz category
 * on top of BasicResourceExtender's properties.
 */
using com.ibm.team.scm.ui.itemssources;
using System;
using System.Runtime.InteropServices;

namespace com.ibm.team.scm.ui.jazzproperties
{
    [Guid("F27D1F04-195E-4EF4-8B0A-CD9B7498A2C2")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class SymlinkResourceExtender : BasicResourceExtender, ISymlinkResourceExtender
    {
        public SymlinkResourceExtender()
            : base()
        {
        }

        public SymlinkResourceExtender(IPropertyDataCache cache)
            : base(cache)
        {
        }

        [GlobalCategory("Jazz")]
        [GlobalDisplayName("SYMBOLIC_LINK_PROPERTIES")]
        public SymlinkProperties SymlinkProperties
        {
            get
            {
                // Each read builds a new SymlinkProperties over the same cache, so edits land in
                // the cache and this getter holds no state.
                return new SymlinkProperties(base.cache);
            }
        }
    }
}
