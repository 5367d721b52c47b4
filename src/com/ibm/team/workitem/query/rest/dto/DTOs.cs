/*
 * Declares the serializable shapes exchanged by a work item query service, plus a few repository
 * and report value types; they have no behaviour beyond auto-properties. Every class is marked
 * DataContract and every exposed property DataMember with an explicit wire name and Order. A
 * DataContract serializer therefore writes members by Order within a class, and writes base-class
 * members before derived ones. Types compose by containment: an editable query holds a tree of
 * terms, terms hold attribute expressions, and result sets hold headers and rows. Nothing
 * validates content, so any string or array may be null, and value-type members read back as zero
 * or false when absent from input.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.query.rest.dto {
    /// <summary>
    /// Full description of one query attribute. ValueProvider, DependentAttributes and NullValue
    /// default to null, so readers must check them before use. The bool flags read back as false
    /// when the input omits them, which looks the same as an explicit false.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")] 
    public class AttributeDTO : Value {
        
        [DataMember(Name="label", Order=1)]
        public string Label { get; set; }

        [DataMember(Name="id", Order=2)]
        public string Id { get; set; }

        [DataMember(Name="externalId", Order=3)]
        public string ExternalId { get; set; }

        [DataMember(Name="attributeTypeId", Order=4)]
        public string AttributeTypeId { get; set; }

        [DataMember(Name="isQueryable", Order=5)]
        public bool IsQueryable { get; set; }

        [DataMember(Name="isSortable", Order=6)]
        public bool IsSortable { get; set; }

        [DataMember(Name="isColumn", Order=7)]
        public bool IsColumn { get; set; }

        [DataMember(Name="isBulkEditable", Order=8)]
        public bool IsBulkEditable { get; set; }

        [DataMember(Name="isMultiValued", Order=9)]
        public bool IsMultiValued { get; set; }

        [DataMember(Name="isEnumeration", Order=10)]
        public bool IsEnumeration { get; set; }

        /// <summary>
        /// Despite the singular name this is an array; each ValueProviderDTO element carries its
        /// own Properties key/value list.
        /// </summary>
        [DataMember(Name="valueProvider", Order=11)]
        public ValueProviderDTO[] ValueProvider { get; set; }

        [DataMember(Name="dependentAttributes", Order=12)]
        public string[] DependentAttributes { get; set; }

        [DataMember(Name="isArchived", Order=13)]
        public bool IsArchived { get; set; }

        [DataMember(Name="isLink", Order=14)]
        public bool IsLink { get; set; }

        [DataMember(Name="imageURL", Order=15)]
        public string ImageURL { get; set; }

        [DataMember(Name="hasValueSet", Order=16)]
        public bool HasValueSet { get; set; }

        /// <summary>
        /// Typed as Object, so the runtime type of whatever is stored here must be one the
        /// serializer handles or has been given as a known type; otherwise serialization throws.
        /// </summary>
        [DataMember(Name="nullValue", Order=17)]
        public Object NullValue { get; set; }
        
        
    }

    /// <summary>
    /// One condition of an editable query: a full attribute description, an operator, and operand
    /// values and/or variables. Nothing here checks that the number of Values or Variables matches
    /// Operator.Arity.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")] 
    public class AttributeExpressionDTO : Value {

        [DataMember(Name="attribute", Order=1)]
        public AttributeDTO Attribute { get; set; }

        [DataMember(Name="operator", Order=2)]
        public OperatorDTO Operator { get; set; }

        [DataMember(Name="values", Order=3)]
        public UIItemDTO[] Values { get; set; }

        [DataMember(Name="variables", Order=4)]
        public VariableDTO[] Variables { get; set; }
        
        
    }

    /// <summary>
    /// Column metadata for a result table. Width is a string, so any units or formatting travel as
    /// text. Info is Object and has the same known-type requirement as AttributeDTO.NullValue.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")] 
    public class ColumnHeaderDTO : Value {
        
        [DataMember(Name="attributeId", Order=1)]
        public string AttributeId { get; set; }

        [DataMember(Name="attributeType", Order=2)]
        public string AttributeType { get; set; }

        [DataMember(Name="label", Order=3)]
        public string Label { get; set; }

        [DataMember(Name="isOrderable", Order=4)]
        public bool IsOrderable { get; set; }

        [DataMember(Name="alignment", Order=5)]
        public string Alignment { get; set; }

        [DataMember(Name="width", Order=6)]
        public string Width { get; set; }

        [DataMember(Name="iconOnly", Order=7)]
        public bool IconOnly { get; set; }

        [DataMember(Name="labelOnly", Order=8)]
        public bool LabelOnly { get; set; }

        [DataMember(Name="color", Order=9)]
        public string Color { get; set; }

        [DataMember(Name="info", Order=10)]
        public Object Info { get; set; }
        
        
    }

    /// <summary>
    /// Editable form of a query. Unlike QueryDTO, whose Expression is a flat ExpressionDTO array,
    /// this holds a single root TermDTO that can nest further terms. Columns reuse AttributeDTO,
    /// and Sorting uses SortOrderDTO, which itself extends AttributeDTO.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")] 
    public class EditableQueryDTO : Value {

        [DataMember(Name="itemId", Order=1)]
        public string ItemId { get; set; }

        [DataMember(Name="stateId", Order=2)]
        public string StateId { get; set; }

        [DataMember(Name="name", Order=3)]
        public string Name { get; set; }

        /// <summary>
        /// Root of the condition tree; it stays null when the input has no "expression" member.
        /// </summary>
        [DataMember(Name="expression", Order=4)]
        public TermDTO Expression { get; set; }

        [DataMember(Name="description", Order=5)]
        public string Description { get; set; }

        [DataMember(Name="creator", Order=6)]
        public UIItemDTO Creator { get; set; }

        [DataMember(Name="teamAreaAssociations", Order=7)]
        public UIItemDTO[] TeamAreaAssociations { get; set; }

        [DataMember(Name="userAssociations", Order=8)]
        public UIItemDTO[] UserAssociations { get; set; }

        [DataMember(Name="columns", Order=9)]
        public AttributeDTO[] Columns { get; set; }

        /// <summary>
        /// Each element serializes all of its inherited AttributeDTO members first and then its own
        /// "ascending" flag.
        /// </summary>
        [DataMember(Name="sorting", Order=10)]
        public SortOrderDTO[] Sorting { get; set; }

        [DataMember(Name="csvExportLink", Order=11)]
        public string CsvExportLink { get; set; }

        [DataMember(Name="htmlExportLink", Order=12)]
        public string HtmlExportLink { get; set; }

        [DataMember(Name="projectAreaItemId", Order=13)]
        public string ProjectAreaItemId { get; set; }
        
        
    }

    /// <summary>
    /// Simpler condition form in which attribute and operator are plain UIItemDTO references rather
    /// than AttributeDTO and OperatorDTO, so arity and attribute flags are not available from it.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")] 
    public class ExpressionDTO : Value {

        [DataMember(Name="attribute", Order=1)]
        public UIItemDTO Attribute { get; set; }

        [DataMember(Name="operator", Order=2)]
        public UIItemDTO Operator { get; set; }

        [DataMember(Name="values", Order=3)]
        public UIItemDTO[] Values { get; set; }
        
        
    }

    /// <summary>
    /// One histogram bucket: a grouped value and an int count. Nothing enforces that the counts of
    /// a histogram add up to HistogramDTO.TotalCount.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")] 
    public class GroupCountDTO : Value {

        [DataMember(Name="value", Order=1)]
        public UIItemDTO Value { get; set; }

        [DataMember(Name="count", Order=2)]
        public int Count { get; set; }
        
        
    }

    /// <summary>
    /// Counts of a query's results grouped by one attribute. Problems is carried alongside Counts,
    /// so a populated Counts array does not rule out reported problems.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")] 
    public class HistogramDTO : Value {
        
        [DataMember(Name="queryItemId", Order=1)]
        public string QueryItemId { get; set; }

        [DataMember(Name="totalCount", Order=2)]
        public int TotalCount { get; set; }

        [DataMember(Name="attribute", Order=3)]
        public AttributeDTO Attribute { get; set; }

        [DataMember(Name="counts", Order=4)]
        public GroupCountDTO[] Counts { get; set; }

        [DataMember(Name="problems", Order=5)]
        public StatusDTO[] Problems { get; set; }
        
        
    }

    /// <summary>
    /// Item is an untyped Object array, so each element's runtime type must be known to the
    /// serializer. ResultRowDTO.Info holds an array of these lists.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")] 
    public class ListDTO : Value {

        [DataMember(Name="item", Order=1)]
        public Object[] Item { get; set; }
        
        
    }

    /// <summary>
    /// Result of an operation: an int severity, a message, detail infos, and a reference to an
    /// EditableQueryDTO that may be null.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")] 
    public class OperationReportDTO : Value {

        [DataMember(Name="severity", Order=1)]
        public int Severity { get; set; }

        [DataMember(Name="operationName", Order=2)]
        public string OperationName { get; set; }

        [DataMember(Name="message", Order=3)]
        public string Message { get; set; }

        [DataMember(Name="infos", Order=4)]
        public ReportInfoDTO[] Infos { get; set; }

        [DataMember(Name="query", Order=5)]
        public EditableQueryDTO Query { get; set; }
        
        
    }

    [DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")] 
    public class OperatorDTO : Value {
        
        [DataMember(Name="id", Order=1)]
        public string Id { get; set; }

        [DataMember(Name="label", Order=2)]
        public string Label { get; set; }

        /// <summary>
        /// A plain int with no range check, so zero or negative values pass through unchanged.
        /// </summary>
        [DataMember(Name="arity", Order=3)]
        public int Arity { get; set; }
        
        
    }

    /// <summary>
    /// Operators allowed for one attribute, keyed by its id string. They are UIItemDTO references,
    /// not OperatorDTO, so no Arity comes with them.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")] 
    public class OperatorSetDTO : Value {
        
        [DataMember(Name="attributeId", Order=1)]
        public string AttributeId { get; set; }

        [DataMember(Name="operators", Order=2)]
        public UIItemDTO[] Operators { get; set; }
        
        
    }

    /// <summary>
    /// Gathers what presenting one attribute needs: a widget class name, the attribute itself,
    /// key/value Properties, and the variables and operators it accepts.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")] 
    public class PresentationDTO : Value {

        [DataMember(Name="widgetClass", Order=1)]
        public string WidgetClass { get; set; }

        [DataMember(Name="attribute", Order=2)]
        public AttributeDTO Attribute { get; set; }

        [DataMember(Name="properties", Order=3)]
        public Property[] Properties { get; set; }

        [DataMember(Name="variables", Order=4)]
        public VariableDTO[] Variables { get; set; }

        [DataMember(Name="operators", Order=5)]
        public OperatorDTO[] Operators { get; set; }
        
        
    }

    /// <summary>
    /// String key/value pair. Nothing in these types detects duplicate keys within a Properties
    /// array, so consumers decide which entry wins.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")] 
    public class Property : Value {
        
        [DataMember(Name="key", Order=1)]
        public string Key { get; set; }

        [DataMember(Name="value", Order=2)]
        public string Value { get; set; }
        
        
    }

    /// <summary>
    /// Summary of a saved query as listed to clients. IsEditable, CurrentCount and HasParameters
    /// are Nullable, so unlike the plain bool and int members elsewhere they can distinguish "not
    /// sent" (null) from false or zero.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")] 
    public class QueryDTO : Value {

        [DataMember(Name="itemId", Order=1)]
        public string ItemId { get; set; }

        [DataMember(Name="name", Order=2)]
        public string Name { get; set; }

        [DataMember(Name="owner", Order=3)]
        public UIItemDTO Owner { get; set; }

        [DataMember(Name="description", Order=4)]
        public string Description { get; set; }

        [DataMember(Name="expression", Order=5)]
        public ExpressionDTO[] Expression { get; set; }

        [DataMember(Name="isEditable", Order=6)]
        public Nullable<bool> IsEditable { get; set; }

        [DataMember(Name="currentCount", Order=7)]
        public Nullable<int> CurrentCount { get; set; }

        [DataMember(Name="csvExportLink", Order=8)]
        public string CsvExportLink { get; set; }

        [DataMember(Name="htmlExportLink", Order=9)]
        public string HtmlExportLink { get; set; }

        [DataMember(Name="hasParameters", Order=10)]
        public Nullable<bool> HasParameters { get; set; }

        [DataMember(Name="projectAreaItemId", Order=11)]
        public string ProjectAreaItemId { get; set; }

        /// <summary>
        /// Sort entries here are SortCriteriaDTO with "isAscending", whereas
        /// EditableQueryDTO.Sorting uses SortOrderDTO with "ascending". The two do not map onto
        /// each other on the wire.
        /// </summary>
        [DataMember(Name="sortCriterias", Order=12)]
        public SortCriteriaDTO[] SortCriterias { get; set; }
        
        
    }

    [DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")] 
    public class ReportInfoDTO : Value {

        [DataMember(Name="severity", Order=1)]
        public int Severity { get; set; }

        [DataMember(Name="summary", Order=2)]
        public string Summary { get; set; }

        [DataMember(Name="description", Order=3)]
        public string Description { get; set; }
        
        
    }

    /// <summary>
    /// One result row. Nothing here ties the lengths of Labels, IconUrls and Info to each other or
    /// to ResultSetDTO.Headers, so index access needs bounds checks.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")] 
    public class ResultRowDTO : Value {
        
        [DataMember(Name="id", Order=1)]
        public string Id { get; set; }

        [DataMember(Name="itemId", Order=2)]
        public string ItemId { get; set; }

        [DataMember(Name="stateGroup", Order=3)]
        public int StateGroup { get; set; }

        [DataMember(Name="labels", Order=4)]
        public string[] Labels { get; set; }

        [DataMember(Name="iconUrls", Order=5)]
        public string[] IconUrls { get; set; }

        /// <summary>
        /// Each ListDTO is itself an Object array, so a row nests two levels of untyped values that
        /// all need known-type support.
        /// </summary>
        [DataMember(Name="info", Order=6)]
        public ListDTO[] Info { get; set; }

        [DataMember(Name="locationUri", Order=7)]
        public string LocationUri { get; set; }
        
        
    }

    /// <summary>
    /// A batch of query results. StartIndex, TotalCount, EstimatedTotal and Limit are independent
    /// ints, and nothing checks them against Rows. For example, a reply with StartIndex 50, Limit
    /// 25 and TotalCount 60 may still carry any number of rows, or a null Rows.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")] 
    public class ResultSetDTO : Value {

        [DataMember(Name="startIndex", Order=1)]
        public int StartIndex { get; set; }

        [DataMember(Name="totalCount", Order=2)]
        public int TotalCount { get; set; }

        [DataMember(Name="estimatedTotal", Order=3)]
        public int EstimatedTotal { get; set; }

        [DataMember(Name="limit", Order=4)]
        public int Limit { get; set; }

        [DataMember(Name="token", Order=5)]
        public string Token { get; set; }

        [DataMember(Name="headers", Order=6)]
        public ColumnHeaderDTO[] Headers { get; set; }

        [DataMember(Name="rows", Order=7)]
        public ResultRowDTO[] Rows { get; set; }

        [DataMember(Name="problems", Order=8)]
        public StatusDTO[] Problems { get; set; }
        
        
    }

    /// <summary>
    /// Groups queries under one scope, identified by an int Scope plus ScopeItemId and ScopeName.
    /// These types do not define what each Scope number means.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")] 
    public class ScopedQueriesDTO : Value {

        [DataMember(Name="scope", Order=1)]
        public int Scope { get; set; }

        [DataMember(Name="scopeItemId", Order=2)]
        public string ScopeItemId { get; set; }

        [DataMember(Name="scopeName", Order=3)]
        public string ScopeName { get; set; }

        [DataMember(Name="queries", Order=4)]
        public QueryDTO[] Queries { get; set; }
        
        
    }

    [DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")] 
    public class SortCriteriaDTO : Value {
        
        [DataMember(Name="attributeId", Order=1)]
        public string AttributeId { get; set; }

        [DataMember(Name="attributeLabel", Order=2)]
        public string AttributeLabel { get; set; }

        [DataMember(Name="isAscending", Order=3)]
        public bool IsAscending { get; set; }
        
        
    }

    /// <summary>
    /// Inherits every AttributeDTO member, so on the wire a sort entry carries the full attribute
    /// description followed by "ascending".
    /// </summary>
    [DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")] 
    public class SortOrderDTO : AttributeDTO {
        
        /// <summary>
        /// Order=1 does not move this member ahead of the inherited ones, because the serializer
        /// writes the base contract's members before those of the derived class.
        /// </summary>
        [DataMember(Name="ascending", Order=1)]
        public bool Ascending { get; set; }
        
        
    }

    /// <summary>
    /// Problem report with a message, optional detail lines and an int severity. HistogramDTO and
    /// ResultSetDTO both carry arrays of it.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")] 
    public class StatusDTO : Value {

        [DataMember(Name="message", Order=1)]
        public string Message { get; set; }

        [DataMember(Name="details", Order=2)]
        public string[] Details { get; set; }

        [DataMember(Name="severity", Order=3)]
        public int Severity { get; set; }
        
        
    }

    /// <summary>
    /// Node of a condition tree: a string Operator, leaf AttributeExpressions and child
    /// TermExpressions. Either array may be null or empty, and nothing limits the nesting depth.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")] 
    public class TermDTO : Value {

        [DataMember(Name="operator", Order=1)]
        public string Operator { get; set; }

        [DataMember(Name="attributeExpressions", Order=2)]
        public AttributeExpressionDTO[] AttributeExpressions { get; set; }

        /// <summary>
        /// Each child is a full TermDTO and is serialized inline inside its parent.
        /// </summary>
        [DataMember(Name="termExpressions", Order=3)]
        public TermDTO[] TermExpressions { get; set; }
        
        
    }

    /// <summary>
    /// Generic tree node. Item is Object and needs known-type support. Children recurses into
    /// TreeDTO and is null for a leaf unless an empty array is sent.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")] 
    public class TreeDTO : Value {

        [DataMember(Name="item", Order=1)]
        public Object Item { get; set; }

        [DataMember(Name="children", Order=2)]
        public TreeDTO[] Children { get; set; }
        
        
    }

    /// <summary>
    /// Lightweight item reference reused across many DTOs for owners, operators, values, creators
    /// and associations.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")] 
    public class UIItemDTO : Value {
        
        [DataMember(Name="label", Order=1)]
        public string Label { get; set; }

        [DataMember(Name="iconUrl", Order=2)]
        public string IconUrl { get; set; }

        [DataMember(Name="id", Order=3)]
        public string Id { get; set; }

        [DataMember(Name="itemType", Order=4)]
        public string ItemType { get; set; }

        /// <summary>
        /// Only a string; nothing in these types compiles or applies it.
        /// </summary>
        [DataMember(Name="validationRegex", Order=5)]
        public string ValidationRegex { get; set; }

        [DataMember(Name="isNullValue", Order=6)]
        public bool IsNullValue { get; set; }

        [DataMember(Name="arguments", Order=7)]
        public string Arguments { get; set; }

        [DataMember(Name="isArchived", Order=8)]
        public bool IsArchived { get; set; }

        [DataMember(Name="name", Order=9)]
        public string Name { get; set; }
        
        
    }

    [DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")] 
    public class ValueProviderDTO : Value {
        
        [DataMember(Name="scriptClass", Order=1)]
        public string ScriptClass { get; set; }

        [DataMember(Name="properties", Order=2)]
        public Property[] Properties { get; set; }

        [DataMember(Name="type", Order=3)]
        public string Type { get; set; }
        
        
    }

    [DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")] 
    public class VariableDTO : Value {

        [DataMember(Name="id", Order=1)]
        public string Id { get; set; }

        [DataMember(Name="label", Order=2)]
        public string Label { get; set; }

        [DataMember(Name="arguments", Order=3)]
        public string Arguments { get; set; }

        [DataMember(Name="name", Order=4)]
        public string Name { get; set; }
        
        
    }

    /// <summary>
    /// Extends UIItemDTO, so a template writes all UIItemDTO members first, then ProjectAreaItemId,
    /// Description and AttributeVariables, whose Order starts again at 1.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")] 
    public class WorkItemTemplateDTO : UIItemDTO {

        [DataMember(Name="projectAreaItemId", Order=1)]
        public string ProjectAreaItemId { get; set; }

        [DataMember(Name="description", Order=2)]
        public string Description { get; set; }

        [DataMember(Name="attributeVariables", Order=3)]
        public AttributeDTO[] AttributeVariables { get; set; }
        
        
    }

}

namespace com.ibm.team.repository {
    /// <summary>
    /// Declares no data members, so it serializes with only what its base contributes.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.repository")] 
    public class AppRenameStatus : Value {
        
        
    }

}

namespace com.ibm.team.reports.dto {
    /// <summary>
    /// Empty base for the report value wrappers below; each subclass's single "value" member is its
    /// whole payload.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.reports.dto")] 
    public class ValueDTO : Value {
        
        
    }

    [DataContract(Namespace="com.ibm.team.reports.dto")] 
    public class BooleanValueDTO : ValueDTO {
        
        [DataMember(Name="value", Order=1)]
        public bool Value { get; set; }
        
        
    }

    /// <summary>
    /// Double and float wrappers share the wire name "value", so the contract type, not the member,
    /// tells a reader which precision was sent.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.reports.dto")] 
    public class DoubleValueDTO : ValueDTO {
        
        [DataMember(Name="value", Order=1)]
        public double Value { get; set; }
        
        
    }

    /// <summary>
    /// Empty base for report filters. Through it, LogicalOperatorDTO.Operands can hold any filter
    /// subclass, including further LogicalOperatorDTO nodes.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.reports.dto")] 
    public class FilterDTO : Value {
        
        
    }

    [DataContract(Namespace="com.ibm.team.reports.dto")] 
    public class FloatValueDTO : ValueDTO {
        
        [DataMember(Name="value", Order=1)]
        public float Value { get; set; }
        
        
    }

    /// <summary>
    /// The folder, parent, process area and project area references are plain strings and are not
    /// parsed or checked as UUIDs here.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.reports.dto")] 
    public class FolderDescriptorDTO : Value {

        [DataMember(Name="folderUUID", Order=1)]
        public string FolderUUID { get; set; }

        [DataMember(Name="name", Order=2)]
        public string Name { get; set; }

        [DataMember(Name="description", Order=3)]
        public string Description { get; set; }

        [DataMember(Name="parentUUID", Order=4)]
        public string ParentUUID { get; set; }

        [DataMember(Name="processAreaUUID", Order=5)]
        public string ProcessAreaUUID { get; set; }

        [DataMember(Name="shared", Order=6)]
        public bool Shared { get; set; }

        [DataMember(Name="system", Order=7)]
        public bool System { get; set; }

        [DataMember(Name="projectAreaUUID", Order=8)]
        public string ProjectAreaUUID { get; set; }
        
        
    }

    [DataContract(Namespace="com.ibm.team.reports.dto")] 
    public class IntegerValueDTO : ValueDTO {
        
        [DataMember(Name="value", Order=1)]
        public int Value { get; set; }
        
        
    }

    [DataContract(Namespace="com.ibm.team.reports.dto")] 
    public class LogicalOperatorDTO : FilterDTO {

        [DataMember(Name="operator", Order=1)]
        public string Operator { get; set; }

        /// <summary>
        /// Elements typed FilterDTO but holding a subclass are serialized only if the serializer
        /// knows that subclass as a known type. Operands may nest LogicalOperatorDTO nodes to any
        /// depth.
        /// </summary>
        [DataMember(Name="operands", Order=2)]
        public FilterDTO[] Operands { get; set; }
        
        
    }

    /// <summary>
    /// Holds the 64-bit range; IntegerValueDTO takes only 32-bit ints, so a value above 2147483647
    /// needs this type.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.reports.dto")] 
    public class LongValueDTO : ValueDTO {
        
        [DataMember(Name="value", Order=1)]
        public long Value { get; set; }
        
        
    }

    /// <summary>
    /// Carries no member at all, so only its contract type appears on the wire, unlike the sibling
    /// wrappers with a "value" member.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.reports.dto")] 
    public class NullValueDTO : ValueDTO {
        
        
    }

}
