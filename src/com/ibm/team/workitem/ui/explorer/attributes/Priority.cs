/*
 * A Literal for priority values that fixes the attribute name to internalPriority, which
 * Literal.CompareTo passes to PresentationPropertiesMap so priorities sort by their configured ids
 * when both are found and by display name otherwise.
 */
using System;
using System.Resources;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.util;
using com.ibm.team.workitem.client;
using com.ibm.team.workitem.common;
using com.ibm.team.workitem.common.expression;
using ArrayList = System.Collections.ArrayList;
using Exception = System.Exception;
using String = System.String;
using Type = System.Type;
using Wrapper = com.ibm.team.foundation.core.wrappers.Wrapper;
using com.ibm.team.process.common;

namespace com.ibm.team.workitem.ui.explorer.attributes
{
    /// <summary>
    /// Represents a Priority
    /// </summary>
    public class Priority : Literal
    {
        public Priority(String identifier, String displayName, Uri iconURL, ProjectAreaWorkingCopy pwc) : base(identifier, "internalPriority",displayName, iconURL, pwc) { }

    }
}
