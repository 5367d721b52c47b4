namespace com.ibm.team.workitem.common.web.location {
using com.ibm.team.repository.common;

using System;

/**
 * We should avoid using this URI unless if it is absolutely required, as we should
 * be providing all URIs as resource URIs rather that project specific ones. This
 * is put in place because some clients require a project-specific URI for some
 * operations such as when creating a new new work item.
 */
public class ProjectLocation : Location {
	/// <summary>
	/// Builds a project-specific web link. Resource links are preferred where a client accepts
	/// them.
	/// </summary>
	private readonly string projectAreaName;
	private string actionName;
	private readonly string[] parameters;
	private string parameterString;
	private readonly string relativeURI;

	public ProjectLocation(ITeamRepository repository, string projectAreaName, string actionName, string[] parameters): base(repository) {
        this.projectAreaName = projectAreaName;
		this.actionName = actionName;
		this.parameters = parameters;
		// Computed once here. This also rewrites actionName and parameterString.
		this.relativeURI = GetProjectSpecificRelativeURI();
	}

	public string ProjectAreaName {
		get {
			return projectAreaName;
		}
	}

	public string ActionName {
		get {
			return actionName;
		}
	}

	public string ParameterString {
		get {
			// Gives an empty string when no parameters were appended.
			return parameterString ?? String.Empty;
		}
	}

	public override string RelativeURI {
		get {
			return this.relativeURI;
		}
	}

	protected override bool UseResourceName {
		get {
			return false;
		}
	}

	private string GetProjectSpecificRelativeURI() {
        // With no project the path is "web/" and the project segment is left empty. With no
        // project and an action, the result is "web/#action=".
        string webToken = (projectAreaName != null) ? "web/projects/" : "web/";
        string startToken = (actionName != null) ? "#action=" : String.Empty;
        // Clears actionName when either value is null, so ActionName can return an empty string
        // instead of the value passed in.
        actionName = (projectAreaName == null || actionName == null) ? String.Empty : actionName;
		// The project name is escaped, so "My Proj" becomes "My%20Proj".
		string projectAreaNameEncoded = (projectAreaName != null) ? Uri.EscapeDataString(projectAreaName) : projectAreaName;
        string uri = webToken + projectAreaNameEncoded + startToken + actionName;
		// Parameters are added only when there is a project and an action. Each one is prefixed
		// with '&', for example "web/projects/P#action=a&x=1&y=2".
		if (projectAreaName != String.Empty && actionName != String.Empty && parameters != null) {
			foreach(string s in parameters) {
                parameterString = parameterString + '&' + s;
            }
            uri = uri + parameterString;
        }
		return uri;
	}
}
}
