/*
 * Holds the input for postSaveReportDescriptor: report identity, text and sharing fields, a design
 * file given by location, size, content type, checksum and extension, and resource arrays. Size
 * and checksum fields are nullable longs, so any entry may be null.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsSaveReportDescriptor : IParameterWrapper {
		public String reportUUID;
		public String reportId;
		public String name;
		public String description;
		public String projectAreaUUID;
		public bool shared;
		public bool supportsDataCaching;
		public String processAreaUUID;
		public String designLocation;
		public long? designSize;
		public String designContentType;
		public long? designChecksum;
		public String designFileExtension;
		public String[] resources;
		public String[] oldResources;
		public String[] resourcesLocation;
		public long?[] resourcesSize;
		public String[] resourcesContentType;
		public long?[] resourcesChecksum;
	}
}
