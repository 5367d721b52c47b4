/*
 * Supplies the configuration-version header name and value sent by the client, and a feature
 * manager that reports the multi-flow target feature as off.
 */
namespace com.ibm.team.foundation.core.client
{
    public class ClientVersion
    {
        public const string X_Service_Version_Value = "6.0.4";

        public const string X_Service_Version_Header = "X-com-ibm-team-configuration-versions";

        public const string X_Service_Version_String = "com.ibm.team.jazz.foundation={0},com.ibm.team.rtc={1}";

        public static string GetClientVersionHeaderValue()
        {
            // Both placeholders receive the same constant, so the two component versions in the
            // header always match.
            return string.Format(X_Service_Version_String, X_Service_Version_Value, X_Service_Version_Value);
        }
        
    }

    class DefaultFeatureManager : IFeatureManager
    {
        public bool IsMultiFlowTargetEnabled()
        {
            return false;
        }
    }
}
