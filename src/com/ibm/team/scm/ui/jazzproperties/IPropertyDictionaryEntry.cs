/*
 * Describes one editable name and value pair of a property dictionary.
 */
using System.Windows;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.jazzproperties
{
    /// <summary>
    /// It has no access modifier, so it is internal to its assembly.
    /// </summary>
    interface IPropertyDictionaryEntry
    {
        [GlobalDisplayName("NAME_PROPERTY")]
        string Name
        {
            get;
            set;
        }

        [GlobalDisplayName("VALUE_PROPERTY")]
        string Value
        {
            get;
            set;
        }
    }
}
