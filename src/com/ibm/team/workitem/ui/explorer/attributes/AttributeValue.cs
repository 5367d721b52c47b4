/*
 * Holds one selectable value of an Attribute, described either by a plain label or by a ListDTO,
 * plus an optional icon. RepositoryId and WorkitemId are never set by the constructors and are
 * assigned by callers afterwards.
 */
using System;
using com.ibm.team.workitem.query.rest.dto;

namespace com.ibm.team.workitem.ui.explorer.attributes
{
    /// <summary> Definition for enum or number/iteration attribute value </summary>
    public class AttributeValue
    {
        readonly Attribute attribute;
        readonly String label;
        readonly ListDTO listInfo;
        readonly Uri iconUrl;
        public String RepositoryId { get; set; }
        public int? WorkitemId { get; set; }


        /// <summary>
        /// Label form: ListInfo stays null.
        /// </summary>
        public AttributeValue(Attribute attribute, String label, Uri iconUrl)
        {
            this.attribute = attribute;
            this.label = label;
            this.listInfo = null;
            this.iconUrl = iconUrl;
        }
        /// <summary>
        /// List form: Label stays null, so callers must check which of the two is set.
        /// </summary>
        public AttributeValue(Attribute attribute, ListDTO listInfo, Uri iconUrl)
        {
            this.attribute = attribute;
            this.label = null;
            this.listInfo = listInfo;
            this.iconUrl = iconUrl;
        }


        public Attribute Attribute { get { return attribute; } }
        /// <summary>
        /// False when no attribute was given, rather than throwing.
        /// </summary>
        public bool IsLinkAttribue
        {
            get
            {
                return attribute != null && attribute.IsLink;
            }
        }
        public bool IsListAttribute
        {
            get
            {
                return attribute != null && attribute.IsListAttributeType;
            }
        }


        public String Label { get { return label; } }
        public ListDTO ListInfo { get { return listInfo; } }
        public Uri IconUrl { get { return iconUrl; } }

    }
}
