/*
 * Defines the event category identifiers as dotted strings under one common prefix. They are
 * grouped into stream lifecycle, component addition, removal and replacement, delivery, snapshot
 * add and remove, and lock acquire and release. They are const, so matching on them is exact
 * string equality, and other assemblies embed the values at build time.
 */
using System;

namespace com.ibm.team.scm.common.events {
	
	public class ScmEventConstants {
		
		public const String EVENT_CATEGORY_DELETESTREAM = "com.ibm.team.scm.eventCategory.deleteStream";
		public const String EVENT_CATEGORY_STREAM_PROPERTYCHANGES = "com.ibm.team.scm.eventCategory.stream.propertyChange";
		public const String EVENT_CATEGORY_NEWSTREAM = "com.ibm.team.scm.eventCategory.newStream";
		public const String EVENT_CATEGORY_STREAM_COMPONENTADDITION = "com.ibm.team.scm.eventCategory.stream.component.add";
		public const String EVENT_CATEGORY_STREAM_COMPONENTREMOVAL = "com.ibm.team.scm.eventCategory.stream.component.drop";
		public const String EVENT_CATEGORY_STREAM_COMPONENTREPLACED = "com.ibm.team.scm.eventCategory.stream.component.replace";
		/// <summary>
		/// Unlike the other component categories, this value has no "stream." segment. A prefix
		/// match on "eventCategory.stream." will not include it.
		/// </summary>
		public const String EVENT_CATEGORY_STREAM_NEW_COMPONENT = "com.ibm.team.scm.eventCategory.newComponent";
		
		public const String EVENT_CATEGORY_DELIVERY = "com.ibm.team.scm.eventCategory.delivery";
		public const String EVENT_CATEGORY_BASELINEDELIVERY = "com.ibm.team.scm.eventCategory.baselineDelivery";
		
		/// <summary>
		/// Snapshots are named "baselineset" in these identifiers, which matches SNAPSHOT_CONTEXT
		/// being "BaselineSet".
		/// </summary>
		public const String EVENT_CATEGORY_SNAPSHOT_ADD = "com.ibm.team.scm.eventCategory.stream.baselineset.add";
		public const String EVENT_CATEGORY_SNAPSHOT_REMOVE = "com.ibm.team.scm.eventCategory.stream.baselineset.remove";
		
		public const String EVENT_CATEGORY_LOCK_ACQUIRE = "com.ibm.team.scm.eventCategory.stream.lock.acquire";
		public const String EVENT_CATEGORY_LOCK_RELEASE = "com.ibm.team.scm.eventCategory.stream.lock.release";
	}
}
