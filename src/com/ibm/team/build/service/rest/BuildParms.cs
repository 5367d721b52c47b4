using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.build.service.rest {
	//build definition parameter
    public class BuildDefintionParms : IParameterWrapper {
        /// <summary>
        /// The field name spelling must be kept, because it is the request parameter name the
        /// server reads.
        /// </summary>
        public String defintionUUID;//uuid
	}

    public class BuildResultPresentationParms : IParameterWrapper {
        public String buildResultUUID;//uuid
    }

    public class BuildResultActivitiesParams : IParameterWrapper {
        public String buildResultActivitiesUUID;//uuid
    }

    public class BuildResultJUnitContributionParams : IParameterWrapper {
        public String JUnitContributionUUID;//uuid
    }

    /// <summary>
    /// Each parms class carries only the one UUID its service path needs.
    /// </summary>
    public class BuildResultJUnitTestClassParams : IParameterWrapper {//uuid
        public String JUnitTestClassUUID;//uuid
    }

    public class BuildResultCompileContributionParams : IParameterWrapper {
        public String CompilationContributionUUID;//uuid
    }

    public class BuildResultCompilePackageParams : IParameterWrapper {
        public String CompilePackageUUID;//uuid
    }

    public class BuildDefinitionStatusRecordParm : IParameterWrapper {
        public String profile;//profile
        /// <summary>
        /// Several definitions can be asked for in one call by passing more than one UUID.
        /// </summary>
        public String[] uuid;//[] one or more uuids
    }

    public class BuildEngineStatusRecordsParm : IParameterWrapper {
		public String projectAreaUUID;//uuid
		public String profile;//profile
	}

	public class BuildDefinitionParms : IParameterWrapper {
		public String projectAreaUUID;//uuid
		/// <summary>
		/// Both flags default to false, so only the project area's own definitions and no handles
		/// are returned unless set.
		/// </summary>
		public bool includeChildTeamAreas = false;//false
		public bool includeProcessAreaHandles = false;//false
	}

    public class BuildActivityParm : IParameterWrapper {
		public String engineUUID;//uuid
		public String profile;//profile
	}

	public class BuildQueueParm : IParameterWrapper {
		public String projectAreaUUID;//uuid
		public String profile;//profile
	}

	public class BuildRequestParms : IParameterWrapper {
		public BuildRequestData requestData;//BuildRequestData object
	}

	public class BuildRequestData : IParameterWrapper {
		public String definition;//definition 
		/// <summary>
		/// Null leaves the choice to the server; set true or false only to override it.
		/// </summary>
		public bool? personalBuild = null;//null
		public bool? allowDuplicateRequests = null;//null
		/// <summary>
		/// Properties listed here are added or changed on the request; deletedProperties removes
		/// them, so a name should not appear in both.
		/// </summary>
		public BuildReqPropertyData[] newOrModifiedProperties;//BuildReqPropertyData[] array of new or modified properties
		public BuildReqPropertyData[] deletedProperties;//BuildReqPropertyData[] array of deleted properties
	}

	public class BuildReqPropertyData : IParameterWrapper {
		public String name;//name
		public String value;//value
		public String description;//description
		public String kind;//kind
        public bool? genericEditAllowed = null;//null
		public bool? required = null;//null
		/// <summary>
		/// Unlike the nullable flags, hidden is always sent, and it is false unless set.
		/// </summary>
		public bool hidden = false;//false
	}

	public class BuildResultsParms : IParameterWrapper {
		public String definitionUUID;//uuid
		public String engineUUID;//uuid
		public String profile;//profile
	}

	public class BuildResultsRecordsParms : IParameterWrapper {
		public String definitionUUID;//uuid
		public String engineUUID;//uuid
		public String[] uuid;//array of uuids
		public String profile;//profile
		/// <summary>
		/// Null sends no limit, so the server's default count applies.
		/// </summary>
		public int? max = null;//null
	}

	public class BuildResultContributionParms : IParameterWrapper {
		public String contributionsID;//uuid
	}

    public class BuildSnapshotParms: IParameterWrapper {
		public String snapshotItemID;//uuid
	}

	public class BuildRequestUUIDParms : IParameterWrapper {
		public String buildRequestUUID;//uuid
	}

	public class BuildCompileContributionParms : IParameterWrapper {
		public String buildContributionId;//uuid
	}

	public class BuildItemMoveParms : IParameterWrapper {
		public BuildMoveItem[] items;//array of build items
	}

	public class BuildMoveItem : IParameterWrapper {
		public String itemId; //itemId
		public String typeName;//typeName
		public String stateId; //stateId
		public String uri; //uri

		/// <summary>
		/// The uri is derived once here, so changing itemId or typeName later leaves it stale. For
		/// typeName "T" and itemId "X" it is "itemOid/T/X".
		/// </summary>
		public BuildMoveItem(String itemId, String typeName, String stateId) : base() {
			this.itemId = itemId;
			this.typeName = typeName;
			this.stateId = stateId;
			this.uri = "itemOid/" + typeName + "/" + itemId;
		}
	}

    public class
        BuildFolderParms : IParameterWrapper {
        public String folderUuid;//uuid
    }

	public class BuildStateParms : IParameterWrapper {
		public String buildState;//name of state
	}

	public class BuildTagParms : IParameterWrapper {
        public String tags;//tags
        /// <summary>
        /// When false, the given tags may only be added, not used to remove existing ones.
        /// </summary>
        public bool deleteAllowed;//true or false
	}
}
