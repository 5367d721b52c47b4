/*
 * Describes how to render an item compactly: its about URI, a title and short title, an icon
 * location, and small and large preview locations, each with a width, height and initial height.
 * The sizes are Nullable<int>, so an absent size stays null instead of becoming 0, which lets
 * callers tell "not given" apart from zero. The Error member can hold a ResolutionErrorDTO with a
 * message, an optional code and an authentication flag.
 */
using System;
using System.Runtime.Serialization;

using com.ibm.team.repository;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.vs.@internal.service.dto {
	[DataContract(Namespace="com.ibm.team.vs.internal.service.dto")]
	public class CompactRenderingRepresentationDTO
		: Value
	{
		
		[DataMember(Name=@"about", Order=1)]
		public string About { get; set; } 
		
		[DataMember(Name=@"title", Order=2)]
		public string Title { get; set; } 
		
		[DataMember(Name=@"shortTitle", Order=3)]
		public string ShortTitle { get; set; } 
		
		[DataMember(Name=@"iconLocation", Order=4)]
		public string IconLocation { get; set; } 
		
		[DataMember(Name=@"smallPreviewLocation", Order=5)]
		public string SmallPreviewLocation { get; set; } 
		
		/// <summary>
		/// Width, height and initial height are separate values, so the initial height can differ
		/// from the full height. For example, the sizes could be 400, 300 and 150.
		/// </summary>
		[DataMember(Name=@"smallPreviewWidth", Order=6)]
		public Nullable<int> SmallPreviewWidth { get; set; } 
		
		[DataMember(Name=@"smallPreviewHeight", Order=7)]
		public Nullable<int> SmallPreviewHeight { get; set; } 
		
		[DataMember(Name=@"smallPreviewInitialHeight", Order=8)]
		public Nullable<int> SmallPreviewInitialHeight { get; set; } 
		
		[DataMember(Name=@"largePreviewLocation", Order=9)]
		public string LargePreviewLocation { get; set; } 
		
		[DataMember(Name=@"largePreviewWidth", Order=10)]
		public Nullable<int> LargePreviewWidth { get; set; } 
		
		[DataMember(Name=@"largePreviewHeight", Order=11)]
		public Nullable<int> LargePreviewHeight { get; set; } 
		
		[DataMember(Name=@"largePreviewInitialHeight", Order=12)]
		public Nullable<int> LargePreviewInitialHeight { get; set; } 
		
		/// <summary>
		/// Error is a separate object, so render fields and an error can arrive together. Nothing
		/// here makes them exclusive.
		/// </summary>
		[DataMember(Name=@"error", Order=13)]
		public ResolutionErrorDTO Error { get; set; } 
		
	}
}
