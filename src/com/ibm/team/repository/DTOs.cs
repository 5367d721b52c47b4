/*
 * Defines the data contracts that the repository service sends and receives. They cover licences,
 * contributor records, queries and their result pages, fetch results, external user registries,
 * diagnostics and database sizing. The classes declare only auto-properties, so how they travel
 * depends on the DataContract serializer. It maps each property to the element named in its
 * DataMember attribute and writes members in Order sequence after any base-class members. Several
 * items come in pairs: an empty *Handle class and a full class that both implement the same handle
 * interface, so either can be passed where that interface is expected. Nested contracts link the
 * graph, for example LicensesInfoDTO holding ContributorLicenseTypeDTO entries that hold
 * LicenseNoticeDTO notices.
 */
namespace com.ibm.team.repository
{
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using com.ibm.team.repository.dtos;

    /// <summary>
    /// Wire names come from the DataMember Name, not the property name, so renaming a property
    /// leaves the contract unchanged, while editing a Name or Order changes what both ends must
    /// agree on. No member is marked required, so an absent element leaves its property at the
    /// default: null for strings and arrays, false for bools.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.repository")]
    public class LicenseTypeDTO : Value
    {
        [DataMember(Name="disabledReason", Order=1)]
        public string DisabledReason  { get; set; }


        [DataMember(Name="id", Order=2)]
        public string Id  { get; set; }

        [DataMember(Name="description", Order=3)]
        public string Description  { get; set; }

        [DataMember(Name="productName", Order=4)]
        public string ProductName  { get; set; }

        [DataMember(Name="buyURL", Order=5)]
        public string BuyURL  { get; set; }

        [DataMember(Name="editionName", Order=6)]
        public string EditionName  { get; set; }

        [DataMember(Name="variantName", Order=7)]
        public string VariantName  { get; set; }

        [DataMember(Name="infoURL", Order=8)]
        public string InfoURL  { get; set; }

        /// <summary>
        /// The expiration is carried as an unparsed string, and nothing here checks its format, so
        /// any date handling happens in the code that reads it.
        /// </summary>
        [DataMember(Name="expirationTime", Order=9)]
        public string ExpirationTime  { get; set; }

        [DataMember(Name="trial", Order=10)]
        public bool Trial  { get; set; }

        /// <summary>
        /// Null when the element is absent, so readers should test before iterating.
        /// </summary>
        [DataMember(Name="notices", Order=11)]
        public LicenseNoticeDTO[] Notices  { get; set; }

        [DataMember(Name="hasAgreement", Order=12)]
        public bool HasAgreement  { get; set; }
    }

    /// <summary>
    /// Orders restart at 1 because the serializer writes every base-class member before derived
    /// ones. The element sequence is therefore disabledReason through hasAgreement (LicenseTypeDTO
    /// orders 1 to 12), then max, used, total, free and onward, so a new member needs a unique
    /// Order within this class only.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.repository")]
    public class ContributorLicenseTypeDTO : LicenseTypeDTO
    {
        /// <summary>
        /// Max, Used, Total and Free are independent ints, and nothing here keeps Free equal to
        /// Total minus Used. A missing element reads as 0, which cannot be told apart from a real
        /// zero.
        /// </summary>
        [DataMember(Name="max", Order=1)]
        public int Max  { get; set; }

        [DataMember(Name="used", Order=2)]
        public int Used  { get; set; }

        [DataMember(Name="total", Order=3)]
        public int Total  { get; set; }

        [DataMember(Name="free", Order=4)]
        public int Free  { get; set; }

        [DataMember(Name="name", Order=5)]
        public string Name  { get; set; }

        [DataMember(Name="countedInServerLimit", Order=6)]
        public bool CountedInServerLimit  { get; set; }

        [DataMember(Name="functional", Order=7)]
        public bool Functional  { get; set; }

        [DataMember(Name="floating", Order=8)]
        public bool Floating  { get; set; }

        [DataMember(Name="version", Order=9)]
        public string Version  { get; set; }

        [DataMember(Name="hasUnactivatedTrial", Order=10)]
        public bool HasUnactivatedTrial  { get; set; }

        [DataMember(Name="unactivatedTrialExpirationTime", Order=11)]
        public string UnactivatedTrialExpirationTime  { get; set; }

        /// <summary>
        /// Typed as this same class, so each entry can carry its own counts and its own nested Keys
        /// array. The array is null when the element is absent.
        /// </summary>
        [DataMember(Name="keys", Order=12)]
        public ContributorLicenseTypeDTO[] Keys  { get; set; }

        [DataMember(Name="purchaseCountLocked", Order=13)]
        public bool PurchaseCountLocked  { get; set; }

        [DataMember(Name="activationNotificationURL", Order=14)]
        public string ActivationNotificationURL  { get; set; }

        [DataMember(Name="activationNotificationMessage", Order=15)]
        public string ActivationNotificationMessage  { get; set; }
    }

    /// <summary>
    /// Declares no data members of its own and serializes only what AuditableHandle carries.
    /// ContributorRecord implements the same interface with the full state, so a consumer typed by
    /// the interface may receive either.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.repository")]
    public class ContributorRecordHandle : AuditableHandle, IContributorRecordHandle
    {
    }


    [DataContract(Namespace="com.ibm.team.repository")]
    public class ContributorRecord : Auditable, IContributorRecordHandle
    {
        [DataMember(Name="emailAddress", Order=1)]
        public string EmailAddress  { get; set; }

        /// <summary>
        /// Typed as an interface, so the serializer writes the runtime type of the assigned object.
        /// That concrete class must be one the serializer can resolve as a known type, or
        /// serialization fails.
        /// </summary>
        [DataMember(Name="details", Order=2)]
        public IContributorDetailsHandle Details  { get; set; }

        [DataMember(Name="archived", Order=3)]
        public bool Archived  { get; set; }

        [DataMember(Name="name", Order=4)]
        public string Name  { get; set; }

        /// <summary>
        /// Each user id is wrapped in a ContributorUserId object rather than sent as a bare string,
        /// so the element carries a nested userId per entry.
        /// </summary>
        [DataMember(Name="userIds", Order=5)]
        public ContributorUserId[] UserIds  { get; set; }

        [DataMember(Name="identities", Order=6)]
        public ContributorIdentity[] Identities  { get; set; }
    }

    [DataContract(Namespace="com.ibm.team.repository")]
    public class ContributorUserId : Helper
    {
        [DataMember(Name="userId", Order=1)]
        public string UserId  { get; set; }
    }

    [DataContract(Namespace="com.ibm.team.repository")]
    public class DataField : Value
    {
        [DataMember(Name="name", Order=1)]
        public string Name  { get; set; }

        [DataMember(Name="fieldType", Order=2)]
        public int FieldType  { get; set; }
    }

    /// <summary>
    /// Base for DataQuery and ItemQuery. Its two members serialize first, so a DataQuery's elements
    /// come out as queryString, internalParmTypes, returnTypes.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.repository")]
    public class Query : Value
    {
        [DataMember(Name="queryString", Order=1)]
        public string QueryString  { get; set; }

        [DataMember(Name="internalParmTypes", Order=2)]
        public string InternalParmTypes  { get; set; }
    }

    [DataContract(Namespace="com.ibm.team.repository")]
    public class DataQuery : Query
    {
        [DataMember(Name="returnTypes", Order=1)]
        public string ReturnTypes  { get; set; }
    }

    /// <summary>
    /// The paging fields are plain ints and a string token with no range checks here. Negative or
    /// zero sizes and a null Token pass through unchanged.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.repository")]
    public class QueryPage : Value
    {
        [DataMember(Name="size", Order=1)]
        public int Size  { get; set; }

        [DataMember(Name="resultSize", Order=2)]
        public int ResultSize  { get; set; }

        [DataMember(Name="startPosition", Order=3)]
        public int StartPosition  { get; set; }

        [DataMember(Name="token", Order=4)]
        public string Token  { get; set; }
    }

    /// <summary>
    /// Adds the field descriptions and raw values after the four base paging fields. RawData is a
    /// flat string array, so any grouping into rows is left to the code that reads it.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.repository")]
    public class DataQueryPage : QueryPage
    {
        [DataMember(Name="dataFields", Order=1)]
        public DataField[] DataFields  { get; set; }

        [DataMember(Name="rawData", Order=2)]
        public string[] RawData  { get; set; }
    }

    [DataContract(Namespace="com.ibm.team.repository")]
    public class DBTableSizeDTO : Value
    {
        [DataMember(Name="component", Order=1)]
        public string Component  { get; set; }

        [DataMember(Name="typeName", Order=2)]
        public string TypeName  { get; set; }

        /// <summary>
        /// Counts and content size are long, so values above int.MaxValue (2,147,483,647) fit
        /// without overflow.
        /// </summary>
        [DataMember(Name="itemCount", Order=3)]
        public long ItemCount  { get; set; }

        [DataMember(Name="stateCount", Order=4)]
        public long StateCount  { get; set; }

        [DataMember(Name="contentSize", Order=5)]
        public long ContentSize  { get; set; }
    }

    /// <summary>
    /// In expressions inside this class, the simple name Value refers to the string property rather
    /// than the base class. The same holds in IntExtensionEntry and LargeStringExtensionEntry.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.repository")]
    public class DetailEntry : Value
    {
        [DataMember(Name="key", Order=1)]
        public string Key  { get; set; }

        [DataMember(Name="value", Order=2)]
        public string Value  { get; set; }
    }

    [DataContract(Namespace="com.ibm.team.repository")]
    public class DiagnosticTestResultDTO : Value
    {
        [DataMember(Name="id", Order=1)]
        public string Id  { get; set; }

        [DataMember(Name="title", Order=2)]
        public string Title  { get; set; }

        [DataMember(Name="description", Order=3)]
        public string Description  { get; set; }

        /// <summary>
        /// Error and Warning are separate flags, and nothing here prevents both being true or both
        /// false, so readers decide how to rank them.
        /// </summary>
        [DataMember(Name="error", Order=4)]
        public bool Error  { get; set; }

        [DataMember(Name="warning", Order=5)]
        public bool Warning  { get; set; }

        [DataMember(Name="executionTime", Order=6)]
        public string ExecutionTime  { get; set; }

        [DataMember(Name="executionDuration", Order=7)]
        public int ExecutionDuration  { get; set; }

        [DataMember(Name="status", Order=8)]
        public string Status  { get; set; }

        [DataMember(Name="currentProgress", Order=9)]
        public int CurrentProgress  { get; set; }

        [DataMember(Name="disabled", Order=10)]
        public bool Disabled  { get; set; }

        /// <summary>
        /// The per-node results are independent of NodeScopedTest; this class sets neither from the
        /// other, so callers must keep them consistent.
        /// </summary>
        [DataMember(Name="nodesResults", Order=11)]
        public NodeDiagnosticTestResultDTO[] NodesResults  { get; set; }

        [DataMember(Name="nodeScopedTest", Order=12)]
        public bool NodeScopedTest  { get; set; }

        [DataMember(Name="invocationPeriod", Order=13)]
        public int InvocationPeriod  { get; set; }

        [DataMember(Name="nextInvocation", Order=14)]
        public string NextInvocation  { get; set; }
    }

    [DataContract(Namespace="com.ibm.team.repository")]
    public class ExternalGroup : Value
    {
        [DataMember(Name="description", Order=1)]
        public string Description  { get; set; }

        [DataMember(Name="name", Order=2)]
        public string Name  { get; set; }
    }

    [DataContract(Namespace="com.ibm.team.repository")]
    public class ExternalLicenseCheckout : Value
    {
        [DataMember(Name="provider", Order=1)]
        public string Provider  { get; set; }

        [DataMember(Name="data", Order=2)]
        public string Data  { get; set; }

        [DataMember(Name="expirationDate", Order=3)]
        public string ExpirationDate  { get; set; }

        [DataMember(Name="feature", Order=4)]
        public string Feature  { get; set; }
    }

    [DataContract(Namespace="com.ibm.team.repository")]
    public class ExternalRegistryConfigurationDTO : Value
    {
        [DataMember(Name="writable", Order=1)]
        public bool Writable  { get; set; }

        [DataMember(Name="queryable", Order=2)]
        public bool Queryable  { get; set; }

        /// <summary>
        /// Read as 0 when the element is absent, the same as an explicit zero limit.
        /// </summary>
        [DataMember(Name="maxLimitForUserSearchQuery", Order=3)]
        public int MaxLimitForUserSearchQuery  { get; set; }

        [DataMember(Name="readOnlyUserAttributes", Order=4)]
        public string[] ReadOnlyUserAttributes  { get; set; }

        [DataMember(Name="groups", Order=5)]
        public ExternalGroup[] Groups  { get; set; }
    }

    /// <summary>
    /// FullNames, UserIds and EmailAddresses are separate arrays with no length or index pairing
    /// enforced here.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.repository")]
    public class ExternalUser : Value
    {
        [DataMember(Name="fullNames", Order=1)]
        public string[] FullNames  { get; set; }

        [DataMember(Name="userIds", Order=2)]
        public string[] UserIds  { get; set; }

        [DataMember(Name="emailAddresses", Order=3)]
        public string[] EmailAddresses  { get; set; }

        [DataMember(Name="detailFields", Order=4)]
        public DetailEntry[] DetailFields  { get; set; }

        /// <summary>
        /// A nested object rather than a flag, so it is null when absent and must be checked before
        /// reading Valid or Message.
        /// </summary>
        [DataMember(Name="status", Order=5)]
        public ExternalUserStatus Status  { get; set; }
    }

    [DataContract(Namespace="com.ibm.team.repository")]
    public class ExternalUsersDTO : Value
    {
        [DataMember(Name="maxLimitOfReturnedUsers", Order=1)]
        public int MaxLimitOfReturnedUsers  { get; set; }

        [DataMember(Name="externalUsers", Order=2)]
        public ExternalUser[] ExternalUsers  { get; set; }
    }

    [DataContract(Namespace="com.ibm.team.repository")]
    public class ExternalUserStatus : Value
    {
        [DataMember(Name="message", Order=1)]
        public string Message  { get; set; }

        [DataMember(Name="valid", Order=2)]
        public bool Valid  { get; set; }
    }

    /// <summary>
    /// Splits the requested items into three arrays by outcome. The class itself does not stop an
    /// item from appearing in more than one array, and any of the arrays may be null.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.repository")]
    public class FetchResult : Value
    {
        [DataMember(Name="notFoundItems", Order=1)]
        public Item[] NotFoundItems  { get; set; }

        [DataMember(Name="retrievedItems", Order=2)]
        public Item[] RetrievedItems  { get; set; }

        [DataMember(Name="permissionDeniedItems", Order=3)]
        public Item[] PermissionDeniedItems  { get; set; }
    }

    [DataContract(Namespace="com.ibm.team.repository")]
    public class FetchUserDTO : Value
    {
        [DataMember(Name="readOnlyProperties", Order=1)]
        public string[] ReadOnlyProperties  { get; set; }

        [DataMember(Name="externaluser", Order=2)]
        public ExternalUser Externaluser  { get; set; }
    }

    /// <summary>
    /// Adds no members beyond SimpleItemHandle. FloatingLicenseLease implements the same interface
    /// with the full lease data.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.repository")]
    public class FloatingLicenseLeaseHandle : SimpleItemHandle, IFloatingLicenseLeaseHandle
    {
    }

    [DataContract(Namespace="com.ibm.team.repository")]
    public class FloatingLicenseLease : SimpleItem, IFloatingLicenseLeaseHandle
    {
        [DataMember(Name="server", Order=1)]
        public string Server  { get; set; }

        [DataMember(Name="repoRootId", Order=2)]
        public string RepoRootId  { get; set; }

        /// <summary>
        /// An interface-typed reference, so its runtime type must be resolvable by the serializer
        /// when written.
        /// </summary>
        [DataMember(Name="policy", Order=3)]
        public IFloatingLicensePolicyHandle Policy  { get; set; }

        /// <summary>
        /// Start and expiration dates are raw strings, and nothing here orders or validates them
        /// against each other.
        /// </summary>
        [DataMember(Name="expirationDate", Order=4)]
        public string ExpirationDate  { get; set; }

        [DataMember(Name="operationId", Order=5)]
        public string OperationId  { get; set; }

        [DataMember(Name="userId", Order=6)]
        public string UserId  { get; set; }

        [DataMember(Name="startDate", Order=7)]
        public string StartDate  { get; set; }

        [DataMember(Name="externalCheckout", Order=8)]
        public ExternalLicenseCheckout ExternalCheckout  { get; set; }
    }

    [DataContract(Namespace="com.ibm.team.repository")]
    public class FloatingLicensePolicyHandle : SimpleItemHandle, IFloatingLicensePolicyHandle
    {
    }

    [DataContract(Namespace="com.ibm.team.repository")]
    public class FloatingLicensePolicy : SimpleItem, IFloatingLicensePolicyHandle
    {
        [DataMember(Name="policyId", Order=1)]
        public string PolicyId  { get; set; }

        /// <summary>
        /// A long count of leases held, so large counts do not overflow an int.
        /// </summary>
        [DataMember(Name="activeLeases", Order=2)]
        public long ActiveLeases  { get; set; }
    }

    [DataContract(Namespace="com.ibm.team.repository")]
    public class FloatingSetupStatusDTO : Value
    {
        [DataMember(Name="serverURL", Order=1)]
        public string ServerURL  { get; set; }

        [DataMember(Name="connectionError", Order=2)]
        public string ConnectionError  { get; set; }

        [DataMember(Name="client", Order=3)]
        public bool Client  { get; set; }

        [DataMember(Name="server", Order=4)]
        public bool Server  { get; set; }
    }

    /// <summary>
    /// Within this namespace, the simple name Type binds to this class ahead of System.Type brought
    /// in by the using directive, so code here that needs the reflection type must write
    /// System.Type.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.repository")]
    public class Type : Value
    {
        [DataMember(Name="namespaceURI", Order=1)]
        public string NamespaceURI  { get; set; }

        [DataMember(Name="name", Order=2)]
        public string Name  { get; set; }

        [DataMember(Name="abstract", Order=3)]
        public bool Abstract  { get; set; }
    }

    /// <summary>
    /// Adds no members and serializes the same three fields as Type, but under its own contract
    /// name.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.repository")]
    public class HelperType : Type
    {
    }

    [DataContract(Namespace="com.ibm.team.repository")]
    public class IntExtensionEntry : Value
    {
        [DataMember(Name="key", Order=1)]
        public string Key  { get; set; }

        [DataMember(Name="value", Order=2)]
        public int Value  { get; set; }
    }

    [DataContract(Namespace="com.ibm.team.repository")]
    public class ItemQuery : Query
    {
        /// <summary>
        /// Declared as ItemType rather than Type, so this member names the narrower contract. It is
        /// null when absent.
        /// </summary>
        [DataMember(Name="returnType", Order=1)]
        public ItemType ReturnType  { get; set; }
    }

    [DataContract(Namespace="com.ibm.team.repository")]
    public class ItemQueryPage : QueryPage
    {
        /// <summary>
        /// Declared as Item[], so each element's runtime type is written, and subclasses of Item
        /// placed here must be known to the serializer.
        /// </summary>
        [DataMember(Name="itemHandles", Order=1)]
        public Item[] ItemHandles  { get; set; }
    }

    [DataContract(Namespace="com.ibm.team.repository")]
    public class ItemType : Type
    {
    }

    [DataContract(Namespace="com.ibm.team.repository")]
    public class JPIMappingHandle : AuditableHandle, IJPIMappingHandle
    {
    }

    [DataContract(Namespace="com.ibm.team.repository")]
    public class JPIMapping : Auditable, IJPIMappingHandle
    {
        [DataMember(Name="url", Order=1)]
        public string Url  { get; set; }

        [DataMember(Name="jpi", Order=2)]
        public string Jpi  { get; set; }

        [DataMember(Name="mappingEventId", Order=3)]
        public string MappingEventId  { get; set; }
    }

    [DataContract(Namespace="com.ibm.team.repository")]
    public class LargeStringExtensionEntry : Value
    {
        [DataMember(Name="key", Order=1)]
        public string Key  { get; set; }

        [DataMember(Name="value", Order=2)]
        public string Value  { get; set; }
    }

    [DataContract(Namespace="com.ibm.team.repository")]
    public class LicenseAssignmentHandle : SimpleItemHandle, ILicenseAssignmentHandle
    {
    }

    [DataContract(Namespace="com.ibm.team.repository")]
    public class LicenseAssignment : SimpleItem, ILicenseAssignmentHandle
    {
        /// <summary>
        /// Both references are handle interfaces, so their concrete classes must be resolvable by
        /// the serializer. Either may be null when absent.
        /// </summary>
        [DataMember(Name="license", Order=1)]
        public ILicenseTypeHandle License  { get; set; }

        [DataMember(Name="contributor", Order=2)]
        public IContributorHandle Contributor  { get; set; }
    }

    [DataContract(Namespace="com.ibm.team.repository")]
    public class LicenseAssignmentResultDTO : Value
    {
        [DataMember(Name="message", Order=1)]
        public string Message  { get; set; }

        /// <summary>
        /// A plain int status with 0 as the default when the element is missing.
        /// </summary>
        [DataMember(Name="status", Order=2)]
        public int Status  { get; set; }
    }

    [DataContract(Namespace="com.ibm.team.repository")]
    public class LicenseKeyHandle : SimpleItemHandle, ILicenseKeyHandle
    {
    }

    [DataContract(Namespace="com.ibm.team.repository")]
    public class LicenseKey : SimpleItem, ILicenseKeyHandle
    {
        [DataMember(Name="id", Order=1)]
        public string Id  { get; set; }

        /// <summary>
        /// The property shares its name with its type. Under C#'s rule for such members, the simple
        /// name Content in this class can reach both the property and the type's static members.
        /// </summary>
        [DataMember(Name="content", Order=2)]
        public Content Content  { get; set; }

        /// <summary>
        /// In expressions inside LicenseKey, Type refers to this string property, not to the Type
        /// contract class.
        /// </summary>
        [DataMember(Name="type", Order=3)]
        public string Type  { get; set; }
    }

    [DataContract(Namespace="com.ibm.team.repository")]
    public class LicenseLeaseDTO : Value
    {
        [DataMember(Name="userId", Order=1)]
        public string UserId  { get; set; }

        [DataMember(Name="contributorUUID", Order=2)]
        public string ContributorUUID  { get; set; }

        [DataMember(Name="endDate", Order=3)]
        public string EndDate  { get; set; }

        [DataMember(Name="userName", Order=4)]
        public string UserName  { get; set; }

        [DataMember(Name="licenseId", Order=5)]
        public string LicenseId  { get; set; }

        [DataMember(Name="licenseName", Order=6)]
        public string LicenseName  { get; set; }

        [DataMember(Name="id", Order=7)]
        public string Id  { get; set; }

        /// <summary>
        /// Defaults to false when absent, which reads the same as an explicit false.
        /// </summary>
        [DataMember(Name="counted", Order=8)]
        public bool Counted  { get; set; }
    }

    [DataContract(Namespace="com.ibm.team.repository")]
    public class LicenseNoticeDTO : Value
    {
        [DataMember(Name="name", Order=1)]
        public string Name  { get; set; }

        [DataMember(Name="text", Order=2)]
        public string Text  { get; set; }
    }

    [DataContract(Namespace="com.ibm.team.repository")]
    public class LicenseOperationCheckDTO : Value
    {
        [DataMember(Name="operationId", Order=1)]
        public string OperationId  { get; set; }

        [DataMember(Name="allowed", Order=2)]
        public bool Allowed  { get; set; }
    }

    [DataContract(Namespace="com.ibm.team.repository")]
    public class LicensePurchase : Value
    {
        /// <summary>
        /// Defaults to 0 when the element is absent.
        /// </summary>
        [DataMember(Name="purchased", Order=1)]
        public int Purchased  { get; set; }

        [DataMember(Name="id", Order=2)]
        public string Id  { get; set; }
    }

    /// <summary>
    /// Pairs the server licence with the per-contributor licence types. Either member is null when
    /// its element is absent.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.repository")]
    public class LicensesInfoDTO : Value
    {
        [DataMember(Name="serverLicense", Order=1)]
        public ServerLicenseTypeDTO ServerLicense  { get; set; }

        [DataMember(Name="types", Order=2)]
        public ContributorLicenseTypeDTO[] Types  { get; set; }
    }
}
