/*
 * Base for web locations that join a repository's address with a subclass's relative URI. The
 * constructor reads the repository URI once and stores it, minus one trailing separator, as the
 * host name. WebURL then forms host name, slash and RelativeURI into an absolute Uri, or returns
 * null when there is no host name.
 */
namespace com.ibm.team.workitem.common.web.location {

using System;

using com.ibm.team.repository.common;

using com.ibm.team.workitem.common.resources;

public abstract class Location {
	private const string FORWARD_SLASH = "/";
	private const string BACKWARD_SLASH = "\\";

	private readonly ITeamRepository repository;
	private readonly string hostName;

	protected Location(ITeamRepository repository) {
		this.repository = repository;
		// Runs before any subclass constructor body, so GetHostName may read only the repository
		// field assigned above.
		this.hostName = GetHostName();
	}

	public ITeamRepository Repository {
		get {
			return this.repository;
		}
	}

	public string HostName {
		get {
			return hostName;
		}
	}

	public abstract string RelativeURI {
		get;
	}

	public Uri WebURL {
		get {
			if (hostName != null) {
				if (!UseResourceName) {
                    return new Uri(hostName + FORWARD_SLASH + RelativeURI);
                } else {
                    return new Uri(hostName + FORWARD_SLASH + RelativeURI);
                }
			}
			return null;
		}
	}
	
	private string GetHostName() {
        // fetch web context path, remove trailing separator if needed
		string url = repository.ConnectionInfo.RepositoryURI;
		// Only one character is removed, so a URI ending in "/ccm/" becomes "/ccm" and WebURL adds
		// back exactly one slash; a URI ending in "//" keeps one slash.
		if (url.EndsWith(FORWARD_SLASH) || url.EndsWith(BACKWARD_SLASH) || url.EndsWith(WorkItemCommonResources.FORWARD_SLASH) || url.EndsWith(WorkItemCommonResources.BACKWARD_SLASH)) {
			url = url.Substring(0, url.Length - 1);
		}
		return url;
	}

	protected abstract bool UseResourceName {
		get;
	}
}
}
