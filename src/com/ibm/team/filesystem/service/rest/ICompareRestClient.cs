/*
 * Declares five compare calls, each taking a parameter object and a progress monitor, and defines
 * three string constants whose values are always, never and prompt.
 */
namespace com.ibm.team.filesystem.service.rest
{
    using com.ibm.team.filesystem.client.rest.parameters;
    using com.ibm.team.foundation.dtos;
    using System;
    using com.ibm.team.foundation.core.operationrunner;


    /// <summary>
    /// RestClient used to invoke compare rest services.
    /// </summary>
    [RestServiceName("com.ibm.team.filesystem.cli.client.ui.compare.ICompareRestClient")]
    public interface ICompareRestClient
    {
        string postShowFileItemCompare(ParmsShowItemCompare parms, IProgressMonitor monitor);
        void postShowConflictCompare(ParmsSyncDescription parms, IProgressMonitor monitor);
        string postShowLocalFileChangeCompare(ParmsShowLocalChangeCompare parms, IProgressMonitor monitor);
        string postShowVersionableChangeCompare(ParmsShowVersionableChangeCompare parms, IProgressMonitor monitor);
        /// <summary>
        /// The parameter type is nested inside ParmsShowVersionableChangeCompare, so moving or
        /// renaming that outer class changes this signature.
        /// </summary>
        void postShowPropertyChangeDetailCompare(ParmsShowVersionableChangeCompare.ParmsShowPropertyChangeDetailCompare parms, IProgressMonitor monitor);

    }

    /// <summary>
    /// PARM CONSTANS FOR ICompareRestClient
    /// </summary>
    public static class ICompareRestClientConsts
    {
        /// <summary>
        /// As const fields, these values are copied into calling assemblies at compile time, so
        /// changing one requires rebuilding those callers.
        /// </summary>
        public const String COMPARE_PROPERTIES_ALWAYS = "always";
        public const String COMPARE_PROPERTIES_NEVER = "never";
        public const String COMPARE_PROPERTIES_PROMPT = "prompt";
    }

} // end namespace
