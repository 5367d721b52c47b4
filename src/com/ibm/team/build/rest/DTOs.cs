/*
 * Declares data contracts that map service payloads for builds, foundation pickers, file system
 * debug statistics, repository service responses and change reports onto plain C# objects for the
 * .NET data contract serializers. No type has behavior. Each DataMember Name fixes an element
 * name, each Order fixes its position, and the DataContract Namespace must match the payload for
 * members to bind. Base-class members are written before derived ones, each in its declaring
 * class's namespace. The response chain Envelope, Body, Response, ReturnValue picks its concrete
 * return shape through the known types listed on ReturnValue.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.build.rest {

    /// <summary>
    /// Records one file contribution to a build result. Every member is text, so identifiers and
    /// URIs arrive unparsed, and an absent element leaves its property null. Order 1 to 10 fixes
    /// the element sequence that the serializer writes and expects when reading, so changing an
    /// Order value changes the wire layout.
    /// </summary>
    [ DataContract( Namespace="com.ibm.team.build.rest" ) ]
    public class FileContributionDTO : com.ibm.team.repository.Virtual {

        [ DataMember( Name="label" , Order=1 ) ]
        public System.String Label { get; set; }

        [ DataMember( Name="status" , Order=2 ) ]
        public System.String Status { get; set; }

        [ DataMember( Name="contentUri" , Order=3 ) ]
        public System.String ContentUri { get; set; }

        [ DataMember( Name="contentId" , Order=4 ) ]
        public System.String ContentId { get; set; }

        [ DataMember( Name="componentName" , Order=5 ) ]
        public System.String ComponentName { get; set; }

        [ DataMember( Name="filename" , Order=6 ) ]
        public System.String Filename { get; set; }

        [ DataMember( Name="linkUri" , Order=7 ) ]
        public System.String LinkUri { get; set; }

        [ DataMember( Name="contributionType" , Order=8 ) ]
        public System.String ContributionType { get; set; }

        /// <summary>
        /// This is a plain string, unlike the IBuildResultHandle used by the in-progress and JUnit
        /// contracts below, so no handle object is built here.
        /// </summary>
        [ DataMember( Name="buildResultItemId" , Order=9 ) ]
        public System.String BuildResultItemId { get; set; }

        [ DataMember( Name="internalId" , Order=10 ) ]
        public System.String InternalId { get; set; }

    }
}

namespace com.ibm.team.build.rest {

    /// <summary>
    /// Both flags are Boolean value types, so a payload that omits either element deserializes as
    /// false rather than null. A reader cannot tell an omitted flag from an explicit false.
    /// </summary>
    [ DataContract( Namespace="com.ibm.team.build.rest" ) ]
    public class IncomingChangesResponseDTO : com.ibm.team.repository.Virtual {

        [ DataMember( Name="changes" , Order=1 ) ]
        public System.Boolean Changes { get; set; }

        [ DataMember( Name="remoteFlowTargetSkipped" , Order=2 ) ]
        public System.Boolean RemoteFlowTargetSkipped { get; set; }

        [ DataMember( Name="item" , Order=3 ) ]
        public com.ibm.team.repository.Item Item { get; set; }

    }
}

namespace com.ibm.team.build.rest {

    /// <summary>
    /// Carries the definition as a full BuildDefinition object but the result only as an
    /// IBuildResultHandle. The activity label and status stay plain text with no enum mapping.
    /// </summary>
    [ DataContract( Namespace="com.ibm.team.build.rest" ) ]
    public class InProgressBuildDTO : com.ibm.team.repository.Virtual {

        [ DataMember( Name="buildDefinition" , Order=1 ) ]
        public BuildDefinition BuildDefinition { get; set; }

        [ DataMember( Name="buildResult" , Order=2 ) ]
        public IBuildResultHandle BuildResult { get; set; }

        [ DataMember( Name="label" , Order=3 ) ]
        public System.String Label { get; set; }

        [ DataMember( Name="currentBuildActivityLabel" , Order=4 ) ]
        public System.String CurrentBuildActivityLabel { get; set; }

        [ DataMember( Name="buildStatus" , Order=5 ) ]
        public System.String BuildStatus { get; set; }

    }
}

namespace com.ibm.team.build.rest {

    /// <summary>
    /// Holds per-component test counts as Int32 values that read as 0 when their element is absent.
    /// The component name takes Order 1, where JUnitSummaryDTO puts componentCount, so the two
    /// contracts share names and positions for errorCount, failureCount, testCount and buildResult.
    /// </summary>
    [ DataContract( Namespace="com.ibm.team.build.rest" ) ]
    public class JUnitComponentDTO : com.ibm.team.repository.Virtual {

        [ DataMember( Name="name" , Order=1 ) ]
        public System.String Name { get; set; }

        [ DataMember( Name="errorCount" , Order=2 ) ]
        public System.Int32 ErrorCount { get; set; }

        [ DataMember( Name="failureCount" , Order=3 ) ]
        public System.Int32 FailureCount { get; set; }

        [ DataMember( Name="testCount" , Order=4 ) ]
        public System.Int32 TestCount { get; set; }

        [ DataMember( Name="buildResult" , Order=5 ) ]
        public IBuildResultHandle BuildResult { get; set; }

    }
}

namespace com.ibm.team.build.rest {

    /// <summary>
    /// Totals are taken as sent. Nothing here sums them from JUnitComponentDTO records or checks
    /// that they agree.
    /// </summary>
    [ DataContract( Namespace="com.ibm.team.build.rest" ) ]
    public class JUnitSummaryDTO : com.ibm.team.repository.Virtual {

        [ DataMember( Name="componentCount" , Order=1 ) ]
        public System.Int32 ComponentCount { get; set; }

        [ DataMember( Name="errorCount" , Order=2 ) ]
        public System.Int32 ErrorCount { get; set; }

        [ DataMember( Name="failureCount" , Order=3 ) ]
        public System.Int32 FailureCount { get; set; }

        [ DataMember( Name="testCount" , Order=4 ) ]
        public System.Int32 TestCount { get; set; }

        [ DataMember( Name="buildResult" , Order=5 ) ]
        public IBuildResultHandle BuildResult { get; set; }

    }
}

namespace com.ibm.team.build.rest {

    /// <summary>
    /// Carries five of FileContributionDTO's element names, but at Order 1 to 5 instead of that
    /// type's 1, 7, 5, 9 and 10. The two wire layouts therefore differ even where the names match.
    /// </summary>
    [ DataContract( Namespace="com.ibm.team.build.rest" ) ]
    public class LinkContributionDTO : com.ibm.team.repository.Virtual {

        [ DataMember( Name="label" , Order=1 ) ]
        public System.String Label { get; set; }

        [ DataMember( Name="linkUri" , Order=2 ) ]
        public System.String LinkUri { get; set; }

        [ DataMember( Name="componentName" , Order=3 ) ]
        public System.String ComponentName { get; set; }

        [ DataMember( Name="buildResultItemId" , Order=4 ) ]
        public System.String BuildResultItemId { get; set; }

        [ DataMember( Name="internalId" , Order=5 ) ]
        public System.String InternalId { get; set; }

    }
}

namespace com.ibm.team.build.rest {

    /// <summary>
    /// Time zone names arrive as preformatted text alongside an id. Nothing here converts them to a
    /// TimeZoneInfo, so any lookup by Id is up to the reader.
    /// </summary>
    [ DataContract( Namespace="com.ibm.team.build.rest" ) ]
    public class TimeZoneDTO : com.ibm.team.repository.Virtual {

        [ DataMember( Name="id" , Order=1 ) ]
        public System.String Id { get; set; }

        [ DataMember( Name="shortName" , Order=2 ) ]
        public System.String ShortName { get; set; }

        [ DataMember( Name="shortGenericName" , Order=3 ) ]
        public System.String ShortGenericName { get; set; }

        [ DataMember( Name="longGenericName" , Order=4 ) ]
        public System.String LongGenericName { get; set; }

    }
}

namespace com.ibm.team.calm.foundation.rest.dto {

    /// <summary>
    /// Unlike the build contracts, the calm foundation contracts derive from dtos.Value rather than
    /// Virtual. WidthHint and HeightHint are strings, so a numeric size must be parsed by whoever
    /// reads them, and a missing hint stays null rather than 0.
    /// </summary>
    [ DataContract( Namespace="com.ibm.team.calm.foundation.rest.dto" ) ]
    public class PickerDescriptionDTO : com.ibm.team.repository.dtos.Value {

        [ DataMember( Name="title" , Order=1 ) ]
        public System.String Title { get; set; }

        [ DataMember( Name="label" , Order=2 ) ]
        public System.String Label { get; set; }

        [ DataMember( Name="url" , Order=3 ) ]
        public System.String Url { get; set; }

        [ DataMember( Name="widthHint" , Order=4 ) ]
        public System.String WidthHint { get; set; }

        [ DataMember( Name="heightHint" , Order=5 ) ]
        public System.String HeightHint { get; set; }

        /// <summary>
        /// This property happens to be named Namespace. It has no effect on the class's
        /// DataContract Namespace, which stays the calm foundation one.
        /// </summary>
        [ DataMember( Name="namespace" , Order=6 ) ]
        public System.String Namespace { get; set; }

        [ DataMember( Name="pickerType" , Order=7 ) ]
        public System.String PickerType { get; set; }

    }
}

namespace com.ibm.team.calm.foundation.rest.dto {

    /// <summary>
    /// Content and ErrorMessage are independent strings. The type lets both, either or neither be
    /// set, so a reader has to look at each.
    /// </summary>
    [ DataContract( Namespace="com.ibm.team.calm.foundation.rest.dto" ) ]
    public class ResourceResultDTO : com.ibm.team.repository.dtos.Value {

        [ DataMember( Name="content" , Order=1 ) ]
        public System.String Content { get; set; }

        [ DataMember( Name="errorMessage" , Order=2 ) ]
        public System.String ErrorMessage { get; set; }

        [ DataMember( Name="version" , Order=3 ) ]
        public System.String Version { get; set; }

    }
}

namespace com.ibm.team.calm.foundation.rest.dto {

    /// <summary>
    /// The two dialog flags are Booleans placed after the five strings, and either reads as false
    /// when omitted.
    /// </summary>
    [ DataContract( Namespace="com.ibm.team.calm.foundation.rest.dto" ) ]
    public class ServiceProviderDTO : com.ibm.team.repository.dtos.Value {

        [ DataMember( Name="serviceDocumentUrl" , Order=1 ) ]
        public System.String ServiceDocumentUrl { get; set; }

        [ DataMember( Name="name" , Order=2 ) ]
        public System.String Name { get; set; }

        [ DataMember( Name="itemLinkType" , Order=3 ) ]
        public System.String ItemLinkType { get; set; }

        [ DataMember( Name="itemLinkName" , Order=4 ) ]
        public System.String ItemLinkName { get; set; }

        [ DataMember( Name="projectLinkType" , Order=5 ) ]
        public System.String ProjectLinkType { get; set; }

        [ DataMember( Name="hasSelectionDialog" , Order=6 ) ]
        public System.Boolean HasSelectionDialog { get; set; }

        [ DataMember( Name="hasCreationDialog" , Order=7 ) ]
        public System.Boolean HasCreationDialog { get; set; }

    }
}

namespace com.ibm.team.foundation.dtos {

	/// <summary>
	/// Holds a prefix and a suffix fixed at construction, both readonly and exposed only through
	/// getters. It declares no AttributeUsage, so by default it may be applied to any target, at
	/// most once per element, and is inherited by derived classes. Its effect depends on code that
	/// reads it through reflection.
	/// </summary>
	public class CustomEnvelopeAttribute : System.Attribute {
        private readonly String prefix;
        private readonly String suffix;

        /// <summary>
        /// The constructor stores either argument as given, including null, without checks.
        /// </summary>
        public CustomEnvelopeAttribute(String prefix, String suffix) {
			this.prefix = prefix;
			this.suffix = suffix;
        }
        
        public String Prefix {
			get { return prefix; }
        }
        
         public String Suffix {
			get { return suffix; }
        }
	}
}

namespace com.ibm.team.filesystem.rest.client.debug.core {


    /// <summary>
    /// Supplies the name, elapsed time and call count shared by method and service statistics. Both
    /// counters are Int64, so values past Int32's 2,147,483,647 still fit. Subclasses inherit these
    /// three members, and the serializer writes them before any member a subclass declares.
    /// </summary>
    [ DataContract( Namespace="com.ibm.team.filesystem.rest.client.debug.core" ) ]
    public class MetronomeBaseDTO : com.ibm.team.repository.dtos.Value {

        [ DataMember( Name="name" , Order=1 ) ]
        public System.String Name { get; set; }

        [ DataMember( Name="elapsedTime" , Order=2 ) ]
        public System.Int64 ElapsedTime { get; set; }

        [ DataMember( Name="callCount" , Order=3 ) ]
        public System.Int64 CallCount { get; set; }

    }
}

namespace com.ibm.team.filesystem.rest.client.debug.core {


    /// <summary>
    /// Adds no members, so its wire form is exactly the base's name, elapsedTime and callCount. As
    /// a separate contract it gives the method arrays below their own element type.
    /// </summary>
    [ DataContract( Namespace="com.ibm.team.filesystem.rest.client.debug.core" ) ]
    public class MetronomeMethodDTO : MetronomeBaseDTO {

    }
}

namespace com.ibm.team.filesystem.rest.client.debug.core {


    /// <summary>
    /// Forms the middle level of the tree read from MetronomeRootDTO. Each repo, given by uri and
    /// repoId, owns an array of services, and each service in turn owns its methods.
    /// </summary>
    [ DataContract( Namespace="com.ibm.team.filesystem.rest.client.debug.core" ) ]
    public class MetronomeRepoDTO : com.ibm.team.repository.dtos.Value {

        [ DataMember( Name="uri" , Order=1 ) ]
        public System.String Uri { get; set; }

        [ DataMember( Name="repoId" , Order=2 ) ]
        public System.String RepoId { get; set; }

        [ DataMember( Name="services" , Order=3 ) ]
        public MetronomeServiceDTO[] Services { get; set; }

    }
}

namespace com.ibm.team.filesystem.rest.client.debug.core {


    /// <summary>
    /// Sits at the top of the metronome tree. A null or empty Repos means no repository entries
    /// were sent, and the array keeps the payload's order.
    /// </summary>
    [ DataContract( Namespace="com.ibm.team.filesystem.rest.client.debug.core" ) ]
    public class MetronomeRootDTO : com.ibm.team.repository.dtos.Value {

        [ DataMember( Name="repos" , Order=1 ) ]
        public MetronomeRepoDTO[] Repos { get; set; }

    }
}

namespace com.ibm.team.filesystem.rest.client.debug.core {


    /// <summary>
    /// Methods has Order 1 yet follows name, elapsedTime and callCount on the wire, because
    /// base-class members come first. Order only ranks members within this class.
    /// </summary>
    [ DataContract( Namespace="com.ibm.team.filesystem.rest.client.debug.core" ) ]
    public class MetronomeServiceDTO : MetronomeBaseDTO {

        [ DataMember( Name="methods" , Order=1 ) ]
        public MetronomeMethodDTO[] Methods { get; set; }

    }
}

namespace com.ibm.team.filesystem.rest.client.debug.core {


    /// <summary>
    /// Gives a flat form beside the tree: method and service statistics as two separate lists with
    /// no repository owning them, reusing the tree's element types.
    /// </summary>
    [ DataContract( Namespace="com.ibm.team.filesystem.rest.client.debug.core" ) ]
    public class MetronomeStatisticsDTO : com.ibm.team.repository.dtos.Value {

        [ DataMember( Name="methodStats" , Order=1 ) ]
        public MetronomeMethodDTO[] MethodStats { get; set; }

        [ DataMember( Name="serviceStats" , Order=2 ) ]
        public MetronomeServiceDTO[] ServiceStats { get; set; }

    }
}

namespace com.ibm.team.filesystem.rest.client.debug.core {

    /// <summary>
    /// Both paths are plain strings. Nothing here checks that they exist or normalizes separators.
    /// </summary>
    [ DataContract( Namespace="com.ibm.team.filesystem.rest.client.debug.core" ) ]
    public class PlatformInformationDTO : com.ibm.team.repository.dtos.Value {

        [ DataMember( Name="eclipseWorkspacePath" , Order=1 ) ]
        public System.String EclipseWorkspacePath { get; set; }

        [ DataMember( Name="userConfigurationPath" , Order=2 ) ]
        public System.String UserConfigurationPath { get; set; }

    }
}

namespace com.ibm.team.filesystem.rest.client.debug.core {


    /// <summary>
    /// Records one named counter, scoped by a context type and a context string, with an Int64
    /// value. StatisticsDTO wraps an array of these.
    /// </summary>
    [ DataContract( Namespace="com.ibm.team.filesystem.rest.client.debug.core" ) ]
    public class StatisticDTO : com.ibm.team.repository.dtos.Value {

        [ DataMember( Name="contextType" , Order=1 ) ]
        public System.String ContextType { get; set; }

        [ DataMember( Name="context" , Order=2 ) ]
        public System.String Context { get; set; }

        [ DataMember( Name="statisticName" , Order=3 ) ]
        public System.String StatisticName { get; set; }

        /// <summary>
        /// Inside this class the simple name Value now denotes this Int64 property, so reaching the
        /// base type needs its full name, as the class header already writes it.
        /// </summary>
        [ DataMember( Name="value" , Order=4 ) ]
        public System.Int64 Value { get; set; }

    }
}

namespace com.ibm.team.filesystem.rest.client.debug.core {


    [ DataContract( Namespace="com.ibm.team.filesystem.rest.client.debug.core" ) ]
    public class StatisticsDTO : com.ibm.team.repository.dtos.Value {

        [ DataMember( Name="statistics" , Order=1 ) ]
        public StatisticDTO[] Statistics { get; set; }

    }
}

namespace com.ibm.team.repository.dtos {

    /// <summary>
    /// Outermost contract of the response chain, in the SOAP envelope namespace. These chain types
    /// use public fields rather than properties and give no Order. With one member each here, only
    /// the element name and namespace matter.
    /// </summary>
    [ DataContract( Namespace="http://schemas.xmlsoap.org/soap/envelope/" ) ]
    public class Envelope {

		/// <summary>
		/// The prefix and colon are part of the member name text itself. The element's namespace
		/// comes from this class's DataContract Namespace, not from this string.
		/// </summary>
		[ DataMember( Name="soapenv:Body" ) ]
		public Body Body;
	}
}

namespace com.ibm.team.repository.dtos {

    /// <summary>
    /// Shares the envelope namespace with Envelope, so its response element is matched in that
    /// namespace, while Response's own members use the services namespace.
    /// </summary>
    [ DataContract( Namespace="http://schemas.xmlsoap.org/soap/envelope/" ) ]
    public class Body {

		[ DataMember( Name="response" ) ]
		public Response Response;
	}
}

namespace com.ibm.team.repository.dtos {

    /// <summary>
    /// With no Order given, members are ranked by ordinal name comparison: interface, method,
    /// returnValue, which here matches declaration order.
    /// </summary>
    [ DataContract( Namespace="http://com/ibm/team/core/services.ecore" ) ]
    public class Response {

		[ DataMember( Name="interface" ) ]
		public String Interface;
		[ DataMember( Name="method" ) ]
		public String Method;
		/// <summary>
		/// Declared as the base ReturnValue. The concrete subtype is chosen during deserialization
		/// from type information in the payload, which works only for types listed as known on
		/// ReturnValue.
		/// </summary>
		[ DataMember( Name="returnValue" ) ]
		public ReturnValue ReturnValue;
	}
}

namespace com.ibm.team.repository.dtos {

/// <summary>
/// Serves as an empty base for five return shapes listed as known types: primitive, complex,
/// primitive array, complex array and null. A new subtype must be added to this list, or a payload
/// naming it fails to deserialize wherever ReturnValue is declared. This contract sets no
/// Namespace, so it takes the default derived from its CLR namespace, unlike its subclasses.
/// </summary>
[ KnownType( typeof( PrimitiveDataArg ) ) ]
[ KnownType( typeof( ComplexDataArg ) ) ]
[ KnownType( typeof( PrimitiveArrayDataArg ) ) ]
[ KnownType( typeof( ComplexArrayDataArg ) ) ]
[ KnownType( typeof( NullDataArg ) ) ]
[ DataContract ]
public class ReturnValue {
}
}

namespace com.ibm.team.repository.dtos {

    /// <summary>
    /// Value is typed Object, so its runtime type comes from type information in the payload. The
    /// Type string is an ordinary member that the serializer does not use to make that choice.
    /// </summary>
    [ DataContract( Namespace="http://com/ibm/team/core/services.ecore" ) ]
    public class PrimitiveDataArg : ReturnValue {

		[ DataMember( Name="type" ) ]
		public String Type;
		[ DataMember( Name="value" ) ]
		public Object Value;
	}
}

namespace com.ibm.team.repository.dtos {

    /// <summary>
    /// Has the same shape as PrimitiveDataArg, but the value is a dtos.Value contract, so it binds
    /// only to Value or to a subtype the serializer knows.
    /// </summary>
    [ DataContract( Namespace="http://com/ibm/team/core/services.ecore" ) ]
    public class ComplexDataArg : ReturnValue {

		[ DataMember( Name="type" ) ]
		public String Type;
		[ DataMember( Name="value" ) ]
		public Value Value;
	}
}

namespace com.ibm.team.repository.dtos {

    /// <summary>
    /// Values is declared as IList, so on read the serializer supplies its own list implementation.
    /// Ranked by name, type comes before values.
    /// </summary>
    [ DataContract( Namespace="http://com/ibm/team/core/services.ecore" ) ]
    public class ComplexArrayDataArg : ReturnValue {

		[ DataMember( Name="type" ) ]
		public String Type;
		[ DataMember( Name="values" ) ]
		public System.Collections.Generic.IList<Value> Values;
	}
}

namespace com.ibm.team.repository.dtos {

    /// <summary>
    /// Only the type element is carried. There is no value member at all.
    /// </summary>
    [ DataContract( Namespace="http://com/ibm/team/core/services.ecore" ) ]
    public class NullDataArg : ReturnValue {

		[ DataMember( Name="type" ) ]
		public String Type;
	}
}

namespace com.ibm.team.repository.dtos {

    /// <summary>
    /// No Order is set, so members go by ordinal name: indices, type, values, which differs from
    /// declaration order because "indices" sorts before "type". Renaming a member can reshuffle
    /// that sequence. Nothing here ties the lengths of Indices and Values together.
    /// </summary>
    [ DataContract( Namespace="http://com/ibm/team/core/services.ecore" ) ]
    public class PrimitiveArrayDataArg : ReturnValue {

		[ DataMember( Name="type" ) ]
		public String Type;
		[ DataMember( Name="indices" ) ]
		public System.Collections.Generic.IList<System.Int32> Indices;
		[ DataMember( Name="values" ) ]
		public System.Collections.Generic.IList<Object> Values;
	}
}
namespace com.ibm.team.filesystem.dto {


    /// <summary>
    /// Base record for a single change. ChangeType and ChangeDetails are raw Int32 codes with no
    /// enum here, and each reads as 0 when absent. ChangeSynopsis and FileAreaUpdate append their
    /// members after these eleven.
    /// </summary>
    [ DataContract( Namespace="com.ibm.team.filesystem.dto" ) ]
    public class BasicChange : com.ibm.team.repository.dtos.Value {

        [ DataMember( Name="component" , Order=1 ) ]
        public com.ibm.team.scm.IComponentHandle Component { get; set; }

        [ DataMember( Name="changeType" , Order=2 ) ]
        public System.Int32 ChangeType { get; set; }

        [ DataMember( Name="name" , Order=3 ) ]
        public System.String Name { get; set; }

        [ DataMember( Name="oldName" , Order=4 ) ]
        public System.String OldName { get; set; }

        [ DataMember( Name="item" , Order=5 ) ]
        public com.ibm.team.scm.IVersionableHandle Item { get; set; }

        [ DataMember( Name="sourceParent" , Order=6 ) ]
        public com.ibm.team.scm.IFolderHandle SourceParent { get; set; }

        [ DataMember( Name="destinationParent" , Order=7 ) ]
        public com.ibm.team.scm.IFolderHandle DestinationParent { get; set; }

        /// <summary>
        /// Before and After are text, unlike Item and the two parent folders, which are handles.
        /// </summary>
        [ DataMember( Name="before" , Order=8 ) ]
        public System.String Before { get; set; }

        [ DataMember( Name="after" , Order=9 ) ]
        public System.String After { get; set; }

        [ DataMember( Name="previousComponent" , Order=10 ) ]
        public com.ibm.team.scm.IComponentHandle PreviousComponent { get; set; }

        [ DataMember( Name="changeDetails" , Order=11 ) ]
        public System.Int32 ChangeDetails { get; set; }

    }
}

namespace com.ibm.team.filesystem.dto {


    /// <summary>
    /// Groups change synopses with the change set and component handles. Each ChangeSynopsis
    /// carries the full BasicChange members plus two parent paths.
    /// </summary>
    [ DataContract( Namespace="com.ibm.team.filesystem.dto" ) ]
    public class ChangeSetSynopsis : com.ibm.team.repository.dtos.Value {

        [ DataMember( Name="changes" , Order=1 ) ]
        public ChangeSynopsis[] Changes { get; set; }

        [ DataMember( Name="underlyingChangeSet" , Order=2 ) ]
        public com.ibm.team.scm.IChangeSetHandle UnderlyingChangeSet { get; set; }

        [ DataMember( Name="component" , Order=3 ) ]
        public com.ibm.team.scm.IComponentHandle Component { get; set; }

    }
}

namespace com.ibm.team.filesystem.dto {

    /// <summary>
    /// On the wire the eleven BasicChange members come first, then sourceParentPath and
    /// destinationParentPath. Their Order values 1 and 2 only rank them within this class.
    /// </summary>
    [ DataContract( Namespace="com.ibm.team.filesystem.dto" ) ]
    public class ChangeSynopsis : BasicChange {

        [ DataMember( Name="sourceParentPath" , Order=1 ) ]
        public com.ibm.team.scm.dto.NameItemPair[] SourceParentPath { get; set; }

        [ DataMember( Name="destinationParentPath" , Order=2 ) ]
        public com.ibm.team.scm.dto.NameItemPair[] DestinationParentPath { get; set; }

    }
}

namespace com.ibm.team.filesystem.dto {


    /// <summary>
    /// Bundles three reports. The sync and item n-way conflict reports use scm dto types, and the
    /// logical conflict report is resolved from this namespace.
    /// </summary>
    [ DataContract( Namespace="com.ibm.team.filesystem.dto" ) ]
    public class CompareResult : com.ibm.team.repository.dtos.Value {

        [ DataMember( Name="syncReport" , Order=1 ) ]
        public com.ibm.team.scm.dto.ChangeHistorySyncReport SyncReport { get; set; }

        [ DataMember( Name="logicalConflictReport" , Order=2 ) ]
        public LogicalConflictReport LogicalConflictReport { get; set; }

        [ DataMember( Name="itemNWayConflictReports" , Order=3 ) ]
        public com.ibm.team.scm.dto.ItemNWayConflictReport[] ItemNWayConflictReports { get; set; }

    }
}

namespace com.ibm.team.filesystem.dto {


    /// <summary>
    /// Member order differs from ConflictResolution2. Here it is parent, item, name, conflictType,
    /// and there it is component, item, parent, name with no conflict type.
    /// </summary>
    [ DataContract( Namespace="com.ibm.team.filesystem.dto" ) ]
    public class ConflictResolution : com.ibm.team.repository.dtos.Value {

        [ DataMember( Name="parent" , Order=1 ) ]
        public com.ibm.team.scm.IFolderHandle Parent { get; set; }

        [ DataMember( Name="item" , Order=2 ) ]
        public com.ibm.team.scm.IVersionableHandle Item { get; set; }

        [ DataMember( Name="name" , Order=3 ) ]
        public System.String Name { get; set; }

        [ DataMember( Name="conflictType" , Order=4 ) ]
        public System.Int32 ConflictType { get; set; }

    }
}

namespace com.ibm.team.filesystem.dto {


    [ DataContract( Namespace="com.ibm.team.filesystem.dto" ) ]
    public class ConflictResolution2 : com.ibm.team.repository.dtos.Value {

        [ DataMember( Name="component" , Order=1 ) ]
        public com.ibm.team.scm.IComponentHandle Component { get; set; }

        [ DataMember( Name="item" , Order=2 ) ]
        public com.ibm.team.scm.IVersionableHandle Item { get; set; }

        [ DataMember( Name="parent" , Order=3 ) ]
        public com.ibm.team.scm.IFolderHandle Parent { get; set; }

        [ DataMember( Name="name" , Order=4 ) ]
        public System.String Name { get; set; }

    }
}

namespace com.ibm.team.filesystem.dto {


    /// <summary>
    /// Resolution is a separate type from ConflictResolution and ConflictResolution2 above, and
    /// this array holds only Resolution elements.
    /// </summary>
    [ DataContract( Namespace="com.ibm.team.filesystem.dto" ) ]
    public class ConflictResolutionReport : com.ibm.team.repository.dtos.Value {

        [ DataMember( Name="resolutions" , Order=1 ) ]
        public Resolution[] Resolutions { get; set; }

    }
}

namespace com.ibm.team.scm.dto2 {

    /// <summary>
    /// Base for the detail types below, in the scm dto2 namespace. Flags is a raw Int32 with no
    /// enum here and reads as 0 when absent, and Resolved reads as false.
    /// </summary>
    [ DataContract( Namespace="com.ibm.team.scm.dto2" ) ]
    public class ChangeDetail : com.ibm.team.repository.dtos.Value {

        [ DataMember( Name="parentId" , Order=1 ) ]
        public System.String ParentId { get; set; }

        [ DataMember( Name="id" , Order=2 ) ]
        public System.String Id { get; set; }

        [ DataMember( Name="resolved" , Order=3 ) ]
        public System.Boolean Resolved { get; set; }

        [ DataMember( Name="flags" , Order=4 ) ]
        public System.Int32 Flags { get; set; }

    }
}

namespace com.ibm.team.filesystem.dto {

    /// <summary>
    /// Derives across namespaces. parentId, id, resolved and flags are matched in
    /// com.ibm.team.scm.dto2, and the two hash strings in com.ibm.team.filesystem.dto, so a payload
    /// must put each element in its declaring class's namespace.
    /// </summary>
    [ DataContract( Namespace="com.ibm.team.filesystem.dto" ) ]
    public class ContentChangeDetail : com.ibm.team.scm.dto2.ChangeDetail {

		[ DataMember( Name="beforeHashString" , Order=1 ) ]
		public String BeforeHashString { get; set; }
		[ DataMember( Name="afterHashString" , Order=2 ) ]
		public String AfterHashString { get; set; }
	}
}

namespace com.ibm.team.filesystem.dto {

    /// <summary>
    /// Follows the content detail's pattern: four base members, then a before and after pair, here
    /// content types kept as strings.
    /// </summary>
    [ DataContract( Namespace="com.ibm.team.filesystem.dto" ) ]
    public class ContentTypeChangeDetail : com.ibm.team.scm.dto2.ChangeDetail {

		[ DataMember( Name="beforeContentType" , Order=1 ) ]
		public String BeforeContentType { get; set; }
		[ DataMember( Name="afterContentType" , Order=2 ) ]
		public String AfterContentType { get; set; }
	}
}

namespace com.ibm.team.filesystem.dto {

    /// <summary>
    /// Follows the same pattern, with before and after character encodings as unparsed strings.
    /// </summary>
    [ DataContract( Namespace="com.ibm.team.filesystem.dto" ) ]
    public class EncodingChangeDetail : com.ibm.team.scm.dto2.ChangeDetail {

		[ DataMember( Name="beforeCharacterEncoding" , Order=1 ) ]
		public String BeforeCharacterEncoding { get; set; }
		[ DataMember( Name="afterCharacterEncoding" , Order=2 ) ]
		public String AfterCharacterEncoding { get; set; }
	}
}

namespace com.ibm.team.filesystem.dto {

    /// <summary>
    /// Unlike its siblings it has one Boolean and no before and after pair, and an omitted element
    /// reads as false.
    /// </summary>
    [ DataContract( Namespace="com.ibm.team.filesystem.dto" ) ]
    public class ExecutableBitChangeDetail : com.ibm.team.scm.dto2.ChangeDetail {

		[ DataMember( Name="executable" , Order=1 ) ]
		public Boolean Executable { get; set; }
	}
}

namespace com.ibm.team.filesystem.dto {


    /// <summary>
    /// Extends BasicChange with an executable flag, properties, optional content and links,
    /// appended after the eleven base members. OptionalContent stays null when the payload leaves
    /// it out.
    /// </summary>
    [ DataContract( Namespace="com.ibm.team.filesystem.dto" ) ]
    public class FileAreaUpdate : BasicChange {

        [ DataMember( Name="executable" , Order=1 ) ]
        public System.Boolean Executable { get; set; }

        [ DataMember( Name="properties" , Order=2 ) ]
        public com.ibm.team.scm.Property[] Properties { get; set; }

        [ DataMember( Name="optionalContent" , Order=3 ) ]
        public FileContent OptionalContent { get; set; }

        [ DataMember( Name="links" , Order=4 ) ]
        public com.ibm.team.scm.dto.VersionableWithExtraInfo Links { get; set; }

    }
}

namespace com.ibm.team.filesystem.dto {


    /// <summary>
    /// Sorts updates into four FileAreaUpdate arrays: adds, moves, deletes and modifies. An absent
    /// array deserializes as null, not empty, so readers need to handle both.
    /// </summary>
    [ DataContract( Namespace="com.ibm.team.filesystem.dto" ) ]
    public class FileAreaUpdateReport : com.ibm.team.repository.dtos.Value {

        [ DataMember( Name="adds" , Order=1 ) ]
        public FileAreaUpdate[] Adds { get; set; }

        [ DataMember( Name="moves" , Order=2 ) ]
        public FileAreaUpdate[] Moves { get; set; }

        [ DataMember( Name="deletes" , Order=3 ) ]
        public FileAreaUpdate[] Deletes { get; set; }

        [ DataMember( Name="modifies" , Order=4 ) ]
        public FileAreaUpdate[] Modifies { get; set; }

        [ DataMember( Name="shareParents" , Order=5 ) ]
        public SharePoint[] ShareParents { get; set; }

        /// <summary>
        /// These are plain strings, unlike the typed SharePoint and OverlapResponse arrays on
        /// either side.
        /// </summary>
        [ DataMember( Name="copyFileAreasWithOverlaps" , Order=6 ) ]
        public System.String[] CopyFileAreasWithOverlaps { get; set; }

        [ DataMember( Name="overlaps" , Order=7 ) ]
        public OverlapResponse[] Overlaps { get; set; }

    }
}
