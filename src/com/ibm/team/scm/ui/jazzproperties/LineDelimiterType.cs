/*
 * Line delimiter choices converted through GlobalEnumConverter; TO_BE_SET is member 0 and
 * therefore the default value.
 */
using com.ibm.team.repository.client;
using System.ComponentModel;

namespace com.ibm.team.scm.ui.jazzproperties                                                         
    {
    [TypeConverterAttribute(typeof(GlobalEnumConverter))]
    public enum LineDelimiterType
    {
        /// <summary>
        /// Browsable(false) asks property browsers to hide this default entry.
        /// </summary>
        [Browsable(false)]
        TO_BE_SET,
        PLATFORM,
        NONE,
        CR,
        LF,
        CRLF,
    }
}
