namespace com.ibm.team.scm.ui.jazzproperties {
    using System.Collections.Generic;
    using com.ibm.team.scm.ui.resources;

    /// <summary>
    /// This is collection of key-value pari objects that can get displayed as a collection in the property window or other editors.
    /// </summary>
    public class PropertyDictionary : Dictionary<string, string>
    {
        /// <summary>
        /// Returns a the value contained for help within the property window for this object.
        /// </summary>
        /// <returns>String representation for this object</returns>
        public override string ToString()
        {
            // Returns a fixed resource string, so the property grid shows this text in place of
            // the dictionary's contents.
            return SCMUILibraryResources.PROPERTIES_COLLECTION;
        }
    }
}
