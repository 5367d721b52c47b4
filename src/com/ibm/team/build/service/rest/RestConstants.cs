using com.ibm.team.repository.common.transport;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.build.service.rest {
    /// <summary>
    /// Shared pieces for building REST paths, so callers use the same key and separator as the
    /// service routes.
    /// </summary>
    public class RestConstants {
        public const string ItemOidKey = "itemOid";//A constant that contains the name of the URL section containing the openAPI of the item being requested
        public const string Separator = "/";//A constant containing the "/" character to be used whenever a URL path needs to be constructed
    }
}
