/*
 * Lightweight reference to a repository item that carries only its state id, item id and type
 * name, serialized in that order. It implements IItemHandle as Item does, so properties typed as
 * handle interfaces accept either this bare form or a full item. Subclasses such as
 * ManagedItemHandle and SimpleItemHandle add no fields; on the wire their only effect is a
 * distinct contract type name.
 */
using System.Runtime.Serialization;
using com.ibm.team.build;
using com.ibm.team.process;
using com.ibm.team.scm;

namespace com.ibm.team.repository {

	// Only handle classes are listed here. A handle subclass that can appear where ItemHandle is
	// declared but is missing from this list cannot be read back into that slot.
	[DataContract( Namespace="com.ibm.team.repository")]
	[KnownType(typeof (IterationHandle))]
	[KnownType(typeof (RepositoryRootHandle))]
	[KnownType(typeof (ContributorHandle))]
	[KnownType(typeof (ServerVersionRecordHandle))]
	[KnownType(typeof (ContributorRecordHandle))]
	[KnownType(typeof (ContributorGroupHandle))]
	[KnownType(typeof (ChangeSetHandle))]
	[KnownType(typeof (ComponentHandle))]
	[KnownType(typeof (BaselineHandle))]
	[KnownType(typeof (SimpleItemHandle))]
	[KnownType(typeof (CompileContributionHandle))]
	[KnownType(typeof (JUnitTestSuiteContributionHandle))]
	[KnownType(typeof (BuildEngineActivityHandle))]
	[KnownType(typeof (DevelopmentLineHandle))]
	[KnownType(typeof (BuildAverageDataHandle))]
	[KnownType(typeof (CompilePackageHandle))]
	[KnownType(typeof (BuildResultContributionsHandle))]
	[KnownType(typeof (BuildActivitiesHandle))]
	[KnownType(typeof (ProcessChangeEventCheckHandle))]
	[KnownType(typeof (ChangeEventHandle))]
	[KnownType(typeof (LicenseTypeHandle))]
	[KnownType(typeof (LicenseAssignmentHandle))]
	[KnownType(typeof (OAuthConsumerRegistrationHandle))]
	[KnownType(typeof (LicenseKeyHandle))]
	[KnownType(typeof (FloatingLicenseLeaseHandle))]
	[KnownType(typeof (FloatingLicensePolicyHandle))]
	[KnownType(typeof (WorkspaceHandle))]
	[KnownType(typeof (ConfigurationHandle))]
	[KnownType(typeof (ChangeHistoryHandle))]
	[KnownType(typeof (ComponentEntryHandle))]
	[KnownType(typeof (SuspendedHandle))]
	[KnownType(typeof (ProcessDomainDefinitionHandle))]
	[KnownType(typeof (HistoricBasisHandle))]
	[KnownType(typeof (RepositoryProgressMonitorHandle))]
	[KnownType(typeof (ContributorSCMRecordHandle))]
	[KnownType(typeof (FolderLastModifiedInWorkspaceEntryHandle))]
	[KnownType(typeof (ComponentOwnerHandle))]
	[KnownType(typeof (PendingHandle))]
	[KnownType(typeof (UnmanagedItemHandle))]
	[KnownType(typeof (ProcessDefinitionHandle))]
	[KnownType(typeof (FolderHandle))]
	[KnownType(typeof (JUnitTestClassHandle))]
	[KnownType(typeof (ProcessAreaHandle))]
	[KnownType(typeof (ProjectAreaHandle))]
	[KnownType(typeof (TeamAreaHandle))]
	[KnownType(typeof (ReadAccessListHandle))]
	[KnownType(typeof (ProjectLinkHandle))]
	[KnownType(typeof (ProcessGenericItemHandle))]
	[KnownType(typeof (BaselineSetHandle))]
	[KnownType(typeof (IterationTypeHandle))]
	[KnownType(typeof (VersionableHandle))]
	[KnownType(typeof (ProcessAttachmentHandle))]
	[KnownType(typeof (ContributorDetailsHandle))]
	[KnownType(typeof (AuditableBaselineHandle))]
	[KnownType(typeof (ManagedItemHandle))]
	[KnownType(typeof (AuditableHandle))]
	[KnownType(typeof (BuildResultHandle))]
	[KnownType(typeof (BuildEngineHandle))]
	[KnownType(typeof (BuildDefinitionHandle))]
	[KnownType(typeof (BuildRequestHandle))]
	public class ItemHandle : IItemHandle
	{
		// These three element names match those in Item, so the identifying part of a full item
		// and of its handle read the same on the wire. Here stateId comes first, with no other
		// members around it.
		[DataMember( Name="stateId", Order=1 )]
		public string StateId { get; set; }
		[DataMember( Name="itemId", Order=2 )]
		public string ItemId { get; set; }
		[DataMember( Name="com.ibm.team.repository.typeName", Order=3 )]
		public string TypeName { get; set; }
	}
}
