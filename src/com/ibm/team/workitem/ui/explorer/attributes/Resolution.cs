/*
 * A Literal for resolution values whose attribute name is fixed to internalResolution;
 * GetFormattedAttribute creates one for that attribute id, and sorting looks up configured ids
 * under that name before falling back to display names.
 */
using System;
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
    /// Represents a Resolution
    /// </summary>
    public class Resolution : Literal
    {
        public Resolution(String identifier, String displayName, Uri iconURL, ProjectAreaWorkingCopy pwc) : base(identifier, "internalResolution", displayName, iconURL, pwc) { }
    }
}
