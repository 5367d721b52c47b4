/*
 * Declares the client contract for a plan REST service and the parameter objects its calls take.
 * Each interface method receives one IParameterWrapper class, whose public fields carry the
 * request arguments, plus an IProgressMonitor, and returns a DTO.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;
using com.ibm.team.repository.common.transport;
using System.Diagnostics.CodeAnalysis;
using com.ibm.team.apt.rest.vsclient;

namespace com.ibm.team.apt.rest {
/// <summary>
/// Arguments for getProjectConfiguration; it carries only the project area id.
/// </summary>
public class GetProjectConfigurationParams : IParameterWrapper {
    public string projectAreaId = null;
}

/// <summary>
/// Arguments for getPlanSearchResults; unset strings stay null, the bools default to false, and
/// startIndex and maxResults default to 0 unless assigned.
/// </summary>
public class SearchParams : IParameterWrapper {
    public string projectAreaId = null;
    public string keywords = null;
    public string relationshipType = null;
    public string relatedItemId = null;
    public bool currentOnly;
    public bool includeBacklog;
    public int startIndex;
    public int maxResults;
    public string token = null;
}

public class GetPlanItemsParams : IParameterWrapper {
    public string planItemId = null;
    public string owner = null;
}

/**
 * An interface for the Plan Management REST Service.
 */
[RestServiceName("com.ibm.team.apt.internal.service.rest.IVSClientPlanRestService")]
public interface IVSClientPlanRestService : ITeamModelledRestService
{

   /**
    Gets the search results for plans.
    */
   PlanSearchResultDTO getPlanSearchResults(SearchParams param, IProgressMonitor monitor);

   /**
    Gets the search results for plan items.
    */
   PlanItemSearchResultDTO getPlanItems(GetPlanItemsParams param, IProgressMonitor monitor);

   /**
    Gets the project configuration.
    */
   ProjectConfigurationDTO getProjectConfiguration(GetProjectConfigurationParams param, IProgressMonitor monitor);

}
}
