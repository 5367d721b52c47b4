using System;

namespace com.ibm.team.scm.ui
{
	/// <summary>
	/// This static class defines string constant for guids defined in the .vsct file.
	/// </summary>
	public static class GuidList
	{
		/// <summary>
		/// Guid of the command set (as defined in the .vsct file).
		/// </summary>
		public const string guidFilesystemClientCmdSetString = "3158de49-cbfb-40d6-a76a-af361e85e57c";

        /// <summary>
        /// Guid of the command set (as defined in the .vsct file).
        /// </summary>
        public const string guidScmUIHistoryViewCmdSetString = "26a7e559-6baa-4500-801d-7c607aa6bf22";

        /// <summary>
        /// Guid of the command set (as defined in the .vsct file).
        /// </summary>
        public const string guidChangeSetExplorerCmdSetString = "56187b21-a063-4406-bc7b-57f443d1e979";

        /// <summary>
        /// Guid of the command set (as defined in the .vsct file).
        /// </summary>
        public const string guidRepositoryFileBrowserCmdSetString = "335f7656-6f75-41f6-a60c-6008874545ab";

        /// <summary>
		/// Guid of the HTML Editor text marker service
		/// </summary>
		public const string guidTextMarkerService = "BE9AC792-DCDB-4fe1-BB1D-095553365420";

		/// <summary>
		/// Guid of the Annotation Markers in HTML Editor 
		/// </summary>
		public const string guidAnnotationTextMarker = "29EB72E9-95AA-4f14-A5EA-AD62A72EAF9D";

		/// <summary>
		/// Guid of the source control provider.
		/// </summary>
		public static readonly Guid guidSccProvider = new Guid("{A2A26E11-F0AF-4f12-A447-DCDBB6430F9B}");

		/// <summary>
		/// Guid of the source control provider service.
		/// </summary>
		public static readonly Guid guidSccProviderService = new Guid("{A69D9113-A241-4239-9261-C3923CB03B97}");

		/// <summary>
		/// Guid of the source control provider package.
		/// </summary>
		public static readonly Guid guidSccProviderPkg = new Guid("{AC8810C5-F6E7-4145-83AA-FDFFF6F5506D}");

		/// <summary>
		/// Guid of the source control provider command set.
		/// </summary>
		public static readonly Guid guidSccProviderCmdSet = new Guid("{A52E84A7-1E8D-4973-8408-31A7C8BE9ED4}");

		/// <summary>
		/// The guid that defines the FilesystemClient Command set
		/// </summary>
		public static readonly Guid guidFilesystemClientCmdSet = new Guid(guidFilesystemClientCmdSetString);

		/// <summary>
		/// The guid that defines the ScmUIHistoryView Command set
		/// </summary>
		public static readonly Guid guidScmUIHistoryViewCmdSet = new Guid(guidScmUIHistoryViewCmdSetString);

        /// <summary>
        /// The guid that defines the changeSetExplorer Command set
        /// </summary>
        public static readonly Guid guidChangeSetExplorerCmdSet = new Guid(guidChangeSetExplorerCmdSetString);

        /// <summary>
        /// The guid that defines the ChangeSummary Command set
        /// </summary>
        public static readonly Guid guidChangeSummaryCmdSet = new Guid("A815D7E8-75B3-45C2-9A19-7179012C9CF5");

        /// <summary>
        /// The guid that defines the RepositoryFileBrowser Command set
        /// </summary>
        public static readonly Guid guidRepositoryFileBrowserCmdSet = new Guid(guidRepositoryFileBrowserCmdSetString);
    }
}
