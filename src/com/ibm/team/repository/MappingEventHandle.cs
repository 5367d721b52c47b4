/*
 * Empty handle that shares IMappingEventHandle with the full MappingEvent item.
 */
namespace com.ibm.team.repository
{
    using System.Runtime.Serialization;
    
    
    [DataContractAttribute(Namespace="com.ibm.team.repository")]
    public class MappingEventHandle : SimpleItemHandle, IMappingEventHandle
    {
    }

}
