/*
 * Declares readable and writable string identifiers that item handle types must expose; only
 * StateId and ItemId carry wire names.
 */
using System.Runtime.Serialization;
using System.CodeDom.Compiler;

namespace com.ibm.team.repository
{
	#pragma warning disable 1591
	public interface IItemHandle
	{
		[DataMember(Name = "stateId", Order = 1)]
		string StateId    { get; set; }
		[DataMember(Name = "itemId", Order = 2)]
		string ItemId    { get; set; }
		string TypeName    { get; set; }
	}
}
