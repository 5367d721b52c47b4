/*
 * A Literal for workflow state values under the attribute name internalState that also carries a
 * StateGroup number.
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
    /// Represents a State
    /// </summary>
    public class State : Literal
    {
        /// <summary>
        /// Not set by the constructor, so it stays 0 until assigned; GetFormattedAttribute creates
        /// State objects without setting it.
        /// </summary>
        public int StateGroup { get; set; }
        public State(String identifier, String displayName, Uri iconURL, ProjectAreaWorkingCopy pwc) : base(identifier,"internalState", displayName, iconURL, pwc) { }
    }
}
