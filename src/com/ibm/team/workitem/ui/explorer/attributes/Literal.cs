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
using com.ibm.team.workitem.client.util;
using com.ibm.team.workitem.ui.utils.editableProperties;
using com.ibm.team.workitem.ui.utils;
using System.Collections.Generic;

namespace com.ibm.team.workitem.ui.explorer.attributes
{
    /// <summary>
    /// Represents a PresentationValue
    /// </summary>
    public class Literal : IComparable
    {
        /// <summary>
        /// A literal is a named presentation value (state, priority and so on) that belongs to one
        /// project area and sorts by that area's configured order when it is known.
        /// </summary>
        private readonly string identifier;
        private readonly string displayName;
        private readonly string attributeName;
        private readonly Uri iconURL;
        private readonly ProjectAreaWorkingCopy projectArea;

        public Literal(string identifier, string attributeName, string displayName, Uri iconURL, ProjectAreaWorkingCopy projectArea)
        {
            this.identifier = identifier;
            this.displayName = displayName;
            this.attributeName = attributeName;
            this.iconURL = iconURL;
            this.projectArea = projectArea;
        }

        /// <summary>
        /// Identifier for this Data.
        /// NOTE: This will also be present in the icons, if any,
        ///       associated with this data.  For example, 
        ///       Priority:  http://localhost:9540/internal_resource/_sFOAwKdEEduCpIfL41j_EA/EnabledIcons/com.ibm.team.apt.attribute.priority/literal/P2.gif
        /// </summary>
        public string Identifier
        {
            get { return identifier; }
        }

        /// <summary>
        /// Display name for this data.  This will be localized 
        /// to the current client if there 
        /// is a localized name in the element that will be displayed in the UI.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return displayName;
            }
        }

        /// <summary>
        /// Icon for this data.  This may be null if there is no icon
        /// defined for this data element.
        /// </summary>
        public Uri IconURL
        {
            get { return iconURL; }
        }

        public override bool Equals(object obj)
        {
            if (null == obj)
            {
                return false;
            }
            if (Object.ReferenceEquals(this, obj))
            {
                return true;
            }
            if (GetType() != obj.GetType())
            {
                return false;
            }
            Literal l = (Literal)obj;
            // Project areas are compared by reference, so equal literals from two different
            // working copies are never equal.
            if (l.projectArea != projectArea)
            {
                return false;
            }
            // The identifier and icon play no part in equality; the display name alone decides
            // within one project area. A null DisplayName equals only another null DisplayName.
            return String.Equals(DisplayName, l.DisplayName);
        }

        public override int GetHashCode()
        {
            // Hash on the display name, which Equals always compares, so equal literals share a hash.
            return displayName == null ? 0 : displayName.GetHashCode();
        }

        /// <summary>
        /// Comparer extended for the Literals.
        /// Checks for the id's of the literals and sorts it accordingly.
        /// Else uses the string comparison if the version is unavailable.
        /// </summary>
        /// <param name="obj">Literal value after which it has to be compared.</param>
        public virtual int CompareTo(object obj)
        {
            // Casts directly, so comparing with a non-Literal throws InvalidCastException rather
            // than returning an order.
            Literal l = (Literal)obj;
            // An id of 0 means the map knows no order for this value, and the code then falls back
            // to comparing names.
            int lhsid = PresentationPropertiesMap.GetId(projectArea, this.attributeName, this.displayName);
            int rhsid = PresentationPropertiesMap.GetId(l.projectArea, l.attributeName, l.displayName);
            // Use the ids if both of them are present
            if (lhsid != 0 && rhsid != 0)
                return lhsid.CompareTo(rhsid);
            // if not use the version normally
            // we are also checking for the null values in the dispplayValues as its subjective out client implementation is completely wrong.
            // so this acts like a safety net for whenever null is returned

            // Two empty strings are same
            if (String.IsNullOrEmpty(displayName) && String.IsNullOrEmpty(l.displayName))
            {
                return 0;
            }
            // un assigned values are lower priority
            if (String.IsNullOrEmpty(l.displayName))
            {
                return 1;
            }
            // un assigned values are lower priority
            if (String.IsNullOrEmpty(displayName))
            {
                return -1;
            }

            // Set the comparison status based upon the values obtained after comparing
            return displayName.CompareTo(l.displayName);
        }


    }
}
