/*
 * Builds a resource-style relative URI for an item from its namespace, type name, ID value and
 * optional query, and reports UseResourceName as true. The URI is computed once in the constructor
 * and RelativeURI returns that same string afterward.
 */
namespace com.ibm.team.workitem.common.web.location {

using System;

using com.ibm.team.repository.common;

using com.ibm.team.workitem.common.resources;

public class ResourceLocation : Location {
	public const string SLASH = "/";
	public const string RESOURCE_NS = "resource";

	private readonly string itemNS;
	private readonly string itemTypeName;
	private readonly string itemIdPropertyValue;
	private readonly string query;
	private readonly string relativeURI;

	public ResourceLocation(ITeamRepository repository, string itemNS, string itemTypeName, string itemIdPropertyValue, string query) : base(repository) {
        this.itemNS = itemNS;
        this.itemTypeName = itemTypeName;
        this.itemIdPropertyValue = itemIdPropertyValue;
        this.query = query;
		// Must follow the four assignments, because GetRelativeURI reads them through the
		// properties.
		this.relativeURI = GetRelativeURI();
	}

	public string ItemNS {
		get {
			return itemNS;
		}
	}


	public string ItemTypeName {
		get {
			return itemTypeName;
		}
	}


	public string ItemIdPropertyValue {
		get {
			return itemIdPropertyValue;
		}
	}


	public string Query {
		get {
			return this.query ?? String.Empty;
		}
	}

	public override string RelativeURI {
		get {
			return this.relativeURI;
		}
	}

	protected override bool UseResourceName {
		get {
			return true;
		}
	}

	private string GetRelativeURI() {
		string resourceLocation;
		// Example: namespace "ns", type "T", ID "7" and query "a=b" give "resource/ns/T/7?a=b". A
		// null or empty query adds no "?", and a null part joins in as empty text.
		resourceLocation = "resource/" + ItemNS + '/' + ItemTypeName + '/' + ItemIdPropertyValue;
		if (!String.IsNullOrEmpty(Query)) {
			resourceLocation = resourceLocation + '?' + Query;
		}
		return resourceLocation;
	}
}
}
