using System;
using System.Windows.Controls;
using com.ibm.team.repository.common;

namespace com.ibm.team.workitem.ui.explorer.attributes
{
    /// <summary>
    /// plain container class for attribute
    /// </summary>
    public class Attribute
    {
        private readonly String id;
        private readonly String type;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="attributeId">id</param>
        /// <param name="attributeType">type</param>
        public Attribute(String attributeId, String attributeType) : this(attributeId, attributeType, string.Empty)
        {
        }

        /// <summary>
        /// Specifies label for the attribute.
        /// </summary>
        /// <param name="attributeId">GUID for the attribute.</param>
        /// <param name="attributeType">attribute type as defined in attribute repository.</param>
        /// <param name="attributeLabel">The label that will be displayed to users.</param>
        public Attribute(String attributeId, String attributeType, String attributeLabel) : this(attributeId, attributeType, attributeLabel, false)
        {
        }

        /// <summary>
        /// Specifies label and bulk editability for the attribute.
        /// </summary>
        /// <param name="attributeId">GUID for the attribute.</param>
        /// <param name="attributeType">attribute type as defined in attribute repository.</param>
        /// <param name="attributeLabel">The label that will be displayed to users.</param>
        /// <param name="isBulkEditable">Whether the attribute can be bulk edited.</param>
        public Attribute(String attributeId, String attributeType, String attributeLabel, bool isBulkEditable)
        {
            // Values are stored as given; null ids or types are not rejected.
            this.id = attributeId;
            this.type = attributeType;
            this.Label = attributeLabel;
            this.IsBulkEditable = isBulkEditable;
        }

        /// <summary>
        /// gets id
        /// </summary>
        public string Id
        { 
            get
            {
                return id;
            }
        }
        /// <summary>
        /// gets type
        /// </summary>
        public string Type
        {
            get
            {
                return type;
            }
        }
        /// <summary>
        /// gets label
        /// </summary>
        public string Label{ get; set; }


        /// <summary>
        /// Specifies whether the attribute can be bulk edited.
        /// </summary>
        public bool IsBulkEditable { get; set; }

        /// <summary>
        /// Specifies if the attribute type is list.
        /// </summary>
        public bool IsListAttributeType { get; set; }

        /// <summary>
        /// Specifies if this is an enumeration attribute
        /// </summary>
        public bool IsEnumeration { get; set; }

        /// <summary>
        /// Specifies if this is a link attribute.
        /// </summary>
        public bool IsLink { get; set; }
    }
}
